/*
 * Runs as a Windows service that watches for USB devices arriving and, when a matching device
 * appears, launches a companion executable in the user's session. OnStart prepares the shared log
 * folder and starts logging. It then registers OnServiceCtrlEvent as the service's control handler
 * and registers for USB device-interface notifications against that handler's handle. OnStop
 * removes the notification. The control handler is the only path to a launch: it does nothing if a
 * named global event already exists, and it starts only a file that FileValidator reports as
 * trusted.
 */
using Evritra.CertificateValidation;
using Evritra.Voice.Common;
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;
using System.IO;

namespace Evritra.Voice.WelvoroService
{
    /// <summary>
    /// Control codes as the native handler receives them; the handler acts only on STOP, SHUTDOWN
    /// and DEVICEEVENT.
    /// </summary>
    public enum ServiceCtrlCode
    {
        SERVICE_CONTROL_START = 0x0,
        SERVICE_CONTROL_STOP = 0x00000001,
        SERVICE_CONTROL_PAUSE = 0x00000002,
        SERVICE_CONTROL_CONTINUE = 0x00000003,
        SERVICE_CONTROL_INTERROGATE = 0x00000004,
        SERVICE_CONTROL_SHUTDOWN = 0x00000005,
        SERVICE_CONTROL_DEVICEEVENT = 0x0000000B,
        SERVICE_CONTROL_POWEREVENT = 0x0000000D,
        SERVICE_CONTROL_SESSIONCHANGE = 0x0000000E
    }

    /// <summary>
    /// Three ints laid out like the common header at the start of every device broadcast structure.
    /// </summary>
    public struct DEV_BROADCAST_HDR
    {
        public int dbcc_size;
        public int dbcc_devicetype;
        public int dbcc_reserved;
    }

    public class WelvoroService : ServiceBase
    {
        /// <summary>
        /// A device matches only when its interface name contains both the POCKET VID and PID
        /// substrings; the handler checks only the POCKET pair.
        /// </summary>
        private const string POCKET_VID = "VID_17EF";
        private const string POCKET_PID = "PID_A03B";
        private const string LITE_VID = "VID_17EF";
        private const string LITE_PID = "PID_A03C";

        private System.ComponentModel.IContainer components;

        public WelvoroService()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Stays zero if RegisterServiceCtrlHandlerEx fails, and then no device notification is
        /// registered.
        /// </summary>
        private IntPtr _serviceCtrlHandler = IntPtr.Zero;
        /// <summary>
        /// Nonzero only after RegisterDeviceNotification succeeds; OnStop unregisters only in that
        /// case.
        /// </summary>
        private IntPtr _deviceNotifyHandle = IntPtr.Zero;
        /// <summary>
        /// Kept in a field so the delegate handed to native code stays referenced while callbacks
        /// can still arrive.
        /// </summary>
        private Win32.ServiceCtrlEventCallback _serviceCtrlCallback;

        #region ServiceBase Method
        protected override void OnStart(string[] args)
        {
            // start logging
            string rootPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Evritra\WELVORO\");
            // A new folder is created with user access; an existing folder has Everyone
            // permissions applied again.
            if (!Directory.Exists(rootPath))
            {
                DirPrivilege.CreateUsersFolder(rootPath);
            }
            else
            {
                // in case rootpath exists but some ACEs are lost, e.g. as reported that local admin doesn't have all access to this folder.
                DirPrivilege.SetDirEveryonePermission(rootPath);
            }

            // The log file sits in a srv subfolder under the shared root.
            Logger.Instance.LoadConfig2(rootPath + @"\srv\welvoroService.log", "welvoroService", "OFF");
            var version = Assembly.GetEntryAssembly().GetName().Version.ToString();
            Logger.Instance.Info(GetType().Name, "OnStart", string.Format("Start service version {0}", version));

            // The field is assigned before registration so native code calls a delegate the
            // service keeps referenced.
            _serviceCtrlCallback = OnServiceCtrlEvent;
            _serviceCtrlHandler = Win32.RegisterServiceCtrlHandlerEx(
                    ServiceName, _serviceCtrlCallback, IntPtr.Zero);
            // Device notifications are addressed to the service status handle, so they can be
            // registered only once the handler is registered.
            if (_serviceCtrlHandler != IntPtr.Zero)
            {
                DEV_BROADCAST_DEVICEINTERFACE devBroadcastDeviceInterface =
                    new DEV_BROADCAST_DEVICEINTERFACE();
                // dbcc_size must hold the marshaled size so the system knows which broadcast
                // layout it is given.
                int size = Marshal.SizeOf(devBroadcastDeviceInterface);
                devBroadcastDeviceInterface.dbcc_size = size;
                devBroadcastDeviceInterface.dbcc_devicetype =
                    (int)DevType.DBT_DEVTYP_DEVICEINTERFACE;
                devBroadcastDeviceInterface.dbcc_reserved = 0;
                devBroadcastDeviceInterface.dbcc_classguid =
                    Win32.GUID_DEVINTERFACE_USB_DEVICE;

                // The filter is copied to unmanaged memory for the native call, and the buffer is
                // freed right after registration.
                IntPtr devBroadcastDeviceInterfaceBuffer = Marshal.AllocHGlobal(size);
                Marshal.StructureToPtr(
                    devBroadcastDeviceInterface, devBroadcastDeviceInterfaceBuffer, true);

                _deviceNotifyHandle = Win32.RegisterDeviceNotification(
                    _serviceCtrlHandler, devBroadcastDeviceInterfaceBuffer,
                    (int)Win32.DeviceNotification.DEVICE_NOTIFY_SERVICE_HANDLE);

                Marshal.FreeHGlobal(devBroadcastDeviceInterfaceBuffer);
            }
        }

        protected override void OnStop()
        {
            if (_deviceNotifyHandle != IntPtr.Zero)
            {
                Win32.UnregisterDeviceNotification(_deviceNotifyHandle);
            }
        }
        #endregion

        private int OnServiceCtrlEvent(
                int control, int eventType, IntPtr eventData, IntPtr context)
        {
            int ret = 0;
            // Codes the switch does not list skip every case and fall through to the return.
            ServiceCtrlCode ctrl = (ServiceCtrlCode)control;

            switch (ctrl)
            {
                case ServiceCtrlCode.SERVICE_CONTROL_STOP:
                case ServiceCtrlCode.SERVICE_CONTROL_SHUTDOWN:
                    // Stop and shutdown requests reach this handler, so they are passed to Stop,
                    // which in turn runs OnStop.
                    this.Stop();
                    break;
                case ServiceCtrlCode.SERVICE_CONTROL_DEVICEEVENT:
                    // https://docs.microsoft.com/en-us/windows-hardware/drivers/install/general-environment-support-for-device-change-notification--windows-xp-and-later-versions-of-windows
                    if ((DBTEvent)eventType == DBTEvent.DBT_DEVICEARRIVAL)
                    {
                        // eventData points to a device broadcast; it is read again below as the
                        // device-interface layout to get dbcc_name.
                        var devHdr = (DEV_BROADCAST_HDR)Marshal.PtrToStructure(eventData, typeof(DEV_BROADCAST_HDR));
                        DEV_BROADCAST_DEVICEINTERFACE devInterface = new DEV_BROADCAST_DEVICEINTERFACE();
                        int size = Marshal.SizeOf(devInterface);
                        devInterface.dbcc_size = size;

                        devInterface = (DEV_BROADCAST_DEVICEINTERFACE)
                            Marshal.PtrToStructure(eventData, typeof(DEV_BROADCAST_DEVICEINTERFACE));
                        // For example, a name containing both "VID_17EF" and "PID_A03B" leads to a
                        // launch attempt, while a name with only the VID does not.
                        if (devInterface.dbcc_name != null &&
                            (devInterface.dbcc_name.Contains(POCKET_PID) &&
                                devInterface.dbcc_name.Contains(POCKET_VID)))
                        {
                            // check WELVORO working status
                            EventWaitHandle syncEW = null;
                            // If the global event already exists, the client is treated as
                            // running. The handle is disposed and no second launch happens.
                            EventWaitHandle.TryOpenExisting(@"Global\WELVORO_client_sign", out syncEW);
                            if (syncEW != null)
                            {
                                syncEW.Dispose();
                                break;
                            }

                            // The executable is looked up in the service's own base directory; if
                            // that directory is empty, handling stops here.
                            string appName = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                            string cmdLine = null;

                            if (string.IsNullOrEmpty(appName))
                            {
                                break;
                            }
                            appName = Path.Combine(appName, "AIMeetingmanager.exe");
                            try
                            {
                                TrustStatus ftrust = TrustStatus.FILE_NOT_EXIST;
                                // Only TRUSTED leads to a launch and any other status is just
                                // logged. Exceptions from validation or launch are logged as
                                // errors rather than propagated into the native callback.
                                ftrust = FileValidator.GetTrustStatus(appName);

                                if (ftrust == TrustStatus.TRUSTED)
                                {
                                    Logger.Instance.Info(GetType().Name, "OnServiceCtrlEvent", "TrustStatus={0}, filaName={1}", new[] { ftrust.ToString(), appName });
                                    // cmdLine is still null, so the app starts without arguments.
                                    if (NativeWrapper.LaunchAppInUser(appName, cmdLine, false))
                                    {
                                        Logger.Instance.Info(GetType().Name, "OnServiceCtrlEvent", "Launch " + appName + " success.");
                                    }
                                    else
                                    {
                                        Logger.Instance.Info(GetType().Name, "OnServiceCtrlEvent", "Launch " + appName + " failed.");

                                    }
                                }
                                else
                                {
                                    Logger.Instance.Info(GetType().Name, "OnServiceCtrlEvent", "[{0}] NOT be trusted.", appName);

                                }
                            }
                            catch (Exception e)
                            {
                                Logger.Instance.Error(GetType().Name, "OnServiceCtrlEvent", e.Message);

                            }

                        }
                    }
                    break;
            }
            // ret never changes, so every control code returns 0.
            return ret;
        }

        /// <summary>
        /// Disposes the component container when managed resources are being released, then lets
        /// the base class clean up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The ServiceName set here is the name OnStart passes when it registers the control
        /// handler.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.ServiceName = "WELVOROService";
        }
    }
}
