/*
 * Declares the Win32 calls a service needs to hear of USB device arrival and removal.
 * RegisterServiceCtrlHandlerEx installs the control callback and returns the handle that
 * RegisterDeviceNotification takes as recipient. The filter is a DEV_BROADCAST_DEVICEINTERFACE
 * marshalled into unmanaged memory. UnregisterDeviceNotification ends the subscription.
 */
using System;
using System.Runtime.InteropServices;

namespace Evritra.Voice.WelvoroService
{
    /// <summary>
    /// The device-interface filter and arrival header of a device notification (dbt.h).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct DEV_BROADCAST_DEVICEINTERFACE
    {
        /// <summary>
        /// Must hold the struct's marshalled size (Marshal.SizeOf) before the struct is used as a
        /// filter.
        /// </summary>
        public int dbcc_size;
        public int dbcc_devicetype;
        public int dbcc_reserved;
        /// <summary>
        /// The interface class to filter on, such as GUID_DEVINTERFACE_USB_DEVICE.
        /// </summary>
        public Guid dbcc_classguid;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public string dbcc_name;
    }

    public enum DevType
    {
        DBT_DEVTYP_DEVICEINTERFACE = 0x00000005,
    }

    public enum DBTEvent
    {
        DBT_DEVICEARRIVAL = 0x8000,
        DBT_DEVICEREMOVECOMPLETE = 0x8004,
    }

    /// <summary>
    /// The service-control and device-notification calls of advapi32 and user32.
    /// </summary>
    public static class Win32
    {
        /// <summary>
        /// Native code keeps this delegate's pointer, so the delegate must stay referenced while
        /// the handler is registered.
        /// </summary>
        public delegate int ServiceCtrlEventCallback(int control, int eventType, IntPtr eventData, IntPtr context);

        public enum DeviceNotification
        {
            DEVICE_NOTIFY_WINDOW_HANDLE = 0x00000000,
            /// <summary>
            /// Set this when the recipient is the service handle rather than a window handle.
            /// </summary>
            DEVICE_NOTIFY_SERVICE_HANDLE = 0x00000001,
        }

        public static readonly Guid GUID_DEVINTERFACE_USB_DEVICE = new Guid("A5DCBF10-6530-11D2-901F-00C04FB951ED");

        [DllImport("advapi32.dll", EntryPoint = "RegisterServiceCtrlHandlerExW", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr RegisterServiceCtrlHandlerEx(string serviceName, ServiceCtrlEventCallback callback, IntPtr context);

        /// <summary>
        /// Returns zero on failure; Marshal.GetLastWin32Error then reads the cause.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "RegisterDeviceNotificationW", SetLastError = true)]
        public static extern IntPtr RegisterDeviceNotification(IntPtr recipient, IntPtr notificationFilter, int flags);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool UnregisterDeviceNotification(IntPtr handle);
    }
}
