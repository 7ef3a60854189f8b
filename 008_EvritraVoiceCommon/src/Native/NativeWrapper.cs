using System;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;

namespace Evritra.Voice.Common
{
    /// <summary>
    /// Device information and the native calls the parts share. The device values are read once
    /// and are empty where the source can't be read.
    /// </summary>
    public static class NativeWrapper
    {
        private static readonly string ClassName = "NativeWrapper";

        #region native

        private const uint MAXIMUM_ALLOWED = 0x02000000;
        private const int SecurityImpersonation = 2;
        private const int TokenPrimary = 1;
        private const uint CREATE_UNICODE_ENVIRONMENT = 0x00000400;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct STARTUPINFO
        {
            public int cb;
            public string lpReserved;
            public string lpDesktop;
            public string lpTitle;
            public int dwX;
            public int dwY;
            public int dwXSize;
            public int dwYSize;
            public int dwXCountChars;
            public int dwYCountChars;
            public int dwFillAttribute;
            public int dwFlags;
            public short wShowWindow;
            public short cbReserved2;
            public IntPtr lpReserved2;
            public IntPtr hStdInput;
            public IntPtr hStdOutput;
            public IntPtr hStdError;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PROCESS_INFORMATION
        {
            public IntPtr hProcess;
            public IntPtr hThread;
            public int dwProcessId;
            public int dwThreadId;
        }

        /// <summary>
        /// Fills the connection flags (modem, LAN, proxy, offline...) and tells whether the machine
        /// has a connection.
        /// </summary>
        [DllImport("wininet.dll", EntryPoint = "InternetGetConnectedState")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern bool InternetGetConnectedState(ref int description, int reservedValue);

        [DllImport("kernel32.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern uint WTSGetActiveConsoleSessionId();

        [DllImport("wtsapi32.dll", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern bool WTSQueryUserToken(uint sessionId, out IntPtr token);

        [DllImport("advapi32.dll", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern bool DuplicateTokenEx(IntPtr existingToken, uint desiredAccess, IntPtr tokenAttributes, int impersonationLevel, int tokenType, out IntPtr newToken);

        [DllImport("userenv.dll", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern bool CreateEnvironmentBlock(out IntPtr environment, IntPtr token, bool inherit);

        [DllImport("userenv.dll", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern bool DestroyEnvironmentBlock(IntPtr environment);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern bool CreateProcessAsUser(IntPtr token, string applicationName, StringBuilder commandLine, IntPtr processAttributes, IntPtr threadAttributes, bool inheritHandles, uint creationFlags, IntPtr environment, string currentDirectory, ref STARTUPINFO startupInfo, out PROCESS_INFORMATION processInformation);

        [DllImport("kernel32.dll", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern bool CloseHandle(IntPtr handle);

        #endregion

        #region device information

        private static readonly Lazy<string> _deviceVendor = new Lazy<string>(() => QueryWmi("Win32_ComputerSystem", "Manufacturer"));
        private static readonly Lazy<string> _modelName = new Lazy<string>(() => QueryWmi("Win32_ComputerSystemProduct", "Name"));
        private static readonly Lazy<string> _deviceSN = new Lazy<string>(() => QueryWmi("Win32_BIOS", "SerialNumber"));
        private static readonly Lazy<string> _deviceUUID = new Lazy<string>(() => QueryWmi("Win32_ComputerSystemProduct", "UUID"));
        private static readonly Lazy<string> _macAddress = new Lazy<string>(GetMacAddress);

        public static string DeviceVendor { get { return _deviceVendor.Value; } }
        public static string MacAddress { get { return _macAddress.Value; } }
        public static string DeviceSN { get { return _deviceSN.Value; } }
        public static string ModelName { get { return _modelName.Value; } }
        public static string DeviceUUID { get { return _deviceUUID.Value; } }

        public static string GetProductSN()
        {
            return DeviceSN;
        }

        /// <summary>
        /// The property of the first instance of the WMI class, or "" when there is none or WMI
        /// can't be read.
        /// </summary>
        private static string QueryWmi(string className, string propertyName)
        {
            try
            {
                using (ManagementClass mc = new ManagementClass(className))
                {
                    foreach (ManagementObject mo in mc.GetInstances())
                    {
                        return mo[propertyName]?.ToString().Trim() ?? string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "QueryWmi", "{0}.{1} failed for {2}", className, propertyName, ex.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// The address of the first network interface that is up and is not the loopback.
        /// </summary>
        private static string GetMacAddress()
        {
            try
            {
                NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n =>
                    n.OperationalStatus == OperationalStatus.Up
                    && n.NetworkInterfaceType != NetworkInterfaceType.Loopback
                    && n.GetPhysicalAddress().GetAddressBytes().Length > 0);
                return nic?.GetPhysicalAddress().ToString() ?? string.Empty;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "GetMacAddress", "Failed for {0}", ex.Message);
            }
            return string.Empty;
        }

        #endregion

        /// <summary>
        /// Starts appName in the session of the user at the console, from a service that runs as
        /// LocalSystem, on that user's desktop and with that user's environment. cmdLine (may be
        /// null) follows the program name. The call returns once the program has started; its one
        /// caller passes isWait false.
        /// </summary>
        public static bool LaunchAppInUser(string appName, string cmdLine, bool isWait)
        {
            Logger.Instance.Info(ClassName, "LaunchAppInUser", "Begin, appName={0}", appName);
            bool result = false;
            IntPtr userToken = IntPtr.Zero;
            IntPtr primaryToken = IntPtr.Zero;
            IntPtr environment = IntPtr.Zero;
            PROCESS_INFORMATION processInfo = new PROCESS_INFORMATION();
            try
            {
                uint sessionId = WTSGetActiveConsoleSessionId();
                if (!WTSQueryUserToken(sessionId, out userToken))
                {
                    Logger.Instance.Error(ClassName, "LaunchAppInUser", "WTSQueryUserToken failed, session={0}, error={1}", sessionId, Marshal.GetLastWin32Error());
                    return false;
                }
                if (!DuplicateTokenEx(userToken, MAXIMUM_ALLOWED, IntPtr.Zero, SecurityImpersonation, TokenPrimary, out primaryToken))
                {
                    Logger.Instance.Error(ClassName, "LaunchAppInUser", "DuplicateTokenEx failed, error={0}", Marshal.GetLastWin32Error());
                    return false;
                }
                if (!CreateEnvironmentBlock(out environment, primaryToken, false))
                {
                    Logger.Instance.Error(ClassName, "LaunchAppInUser", "CreateEnvironmentBlock failed, error={0}", Marshal.GetLastWin32Error());
                    return false;
                }

                STARTUPINFO startupInfo = new STARTUPINFO();
                startupInfo.cb = Marshal.SizeOf(typeof(STARTUPINFO));
                startupInfo.lpDesktop = @"winsta0\default";
                StringBuilder commandLine = new StringBuilder("\"" + appName + "\"");
                if (!string.IsNullOrEmpty(cmdLine))
                {
                    commandLine.Append(' ').Append(cmdLine);
                }

                result = CreateProcessAsUser(primaryToken, appName, commandLine, IntPtr.Zero, IntPtr.Zero, false, CREATE_UNICODE_ENVIRONMENT,
                                             environment, Path.GetDirectoryName(appName), ref startupInfo, out processInfo);
                if (!result)
                {
                    Logger.Instance.Error(ClassName, "LaunchAppInUser", "CreateProcessAsUser failed, error={0}", Marshal.GetLastWin32Error());
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "LaunchAppInUser", "Exception={0}", ex.Message);
                result = false;
            }
            finally
            {
                if (processInfo.hThread != IntPtr.Zero)
                {
                    CloseHandle(processInfo.hThread);
                }
                if (processInfo.hProcess != IntPtr.Zero)
                {
                    CloseHandle(processInfo.hProcess);
                }
                if (environment != IntPtr.Zero)
                {
                    DestroyEnvironmentBlock(environment);
                }
                if (primaryToken != IntPtr.Zero)
                {
                    CloseHandle(primaryToken);
                }
                if (userToken != IntPtr.Zero)
                {
                    CloseHandle(userToken);
                }
            }

            Logger.Instance.Info(ClassName, "LaunchAppInUser", "End, result={0}", result);
            return result;
        }

        /// <summary>
        /// Makes sure the product's data folder exists before the setup window writes its settings
        /// there. False when it can't be created.
        /// </summary>
        public static bool InitAppdata(string folder, string product, string version, string channel)
        {
            Logger.Instance.Info(ClassName, "InitAppdata", "Begin, folder={0}, product={1}, version={2}, channel={3}", folder, product, version, channel);
            bool result = false;
            try
            {
                Directory.CreateDirectory(folder);
                result = true;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "InitAppdata", "Failed for {0}", ex.Message);
            }

            Logger.Instance.Info(ClassName, "InitAppdata", "End, result={0}", result);
            return result;
        }

        /// <summary>
        /// The beamforming mode of the microphone array as the audio driver reports it (1, 3 or
        /// 13), or null when the driver reports none.
        /// </summary>
        public static uint? GetMicBeamforming()
        {
            return VendorAudio.MicBeamforming.GetMode();
        }

        public static bool SetMicBeamforming(uint mode)
        {
            Logger.Instance.Info(ClassName, "SetMicBeamforming", "mode={0}", mode);
            return VendorAudio.MicBeamforming.SetMode(mode);
        }
    }
}
