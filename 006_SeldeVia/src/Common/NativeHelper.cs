/*
 * Win32 interop helpers for the update client. They read and write key/value pairs in a fixed
 * .conf file under the local application data folder through the profile-string API, and read the
 * installed version from the local-machine registry. They check connectivity through wininet and
 * change window styles to remove the maximize box or hide a window from task view. Strings pass
 * between processes as WM_COPYDATA messages: SendMessage packs them on the sending side and
 * PraseMessage unpacks them in the receiver's window procedure. Command-line arguments are scanned
 * for one of three mode keywords.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using SeldeVia.Common;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Interop;
using System.Collections.Generic;
using Evritra.Voice.Common;


namespace SeldeVia.Common
{
    public class NativeHelper
    {
        public const int WM_COPYDATA = 74;
        /// <summary>
        /// A custom message number one above WM_COPYDATA, which gives 75.
        /// </summary>
        public const int WM_UPDATEMODE = WM_COPYDATA + 1;
        public const int WM_INSTALLED = 11034;
        private const int GWL_STYLE = -16;
        private const int WS_MAXMIZEBOX = 0X10000; // Maximize button
        private const int WS_EX_TOOLWINDOW = 0x80;


        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern Int32 SendMessage(Int32 hWnd, int Msg, Int32 wParam, ref COPYDATASTRUCT lParam);

        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        public static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("wininet.dll", EntryPoint = "InternetGetConnectedState")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.SafeDirectories)]
        private extern static bool InternetGetConnectedState(out int description, int reservedValue);

        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern IntPtr GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);


        public static string ReadConfValue(string Section, string key)
        {
            // The buffer holds 1024 characters, and longer values are cut to fit. The empty
            // default means a missing section, key or file comes back as an empty string, not
            // null.
            StringBuilder sb = new StringBuilder(1024);
            GetPrivateProfileString(Section, key, "", sb, 1024,
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
                @"\Evritra\LVAD\QUATAVIKClient.conf");
            return sb.ToString();
        }

        public static long WriteConfValue(string Section, string key, string val)
        {
            // Returns the raw API result, which is nonzero on success.
            return WritePrivateProfileString(Section, key, val,
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
                @"\Evritra\LVAD\QUATAVIKClient.conf");
        }

        public static String GetAppBuildVersion()
        {
            String version = String.Empty;

            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"Software\\Evritra\\lvad\\");
            if (regKey != null)
            {
                // A missing key gives an empty string. If the key exists but has no "version"
                // value, the null-conditional calls return null instead.
                version = regKey?.GetValue("version")?.ToString();
                regKey.Close();
                return version;
            }
            return version;
        }

        public static bool IsInternetAvailable()
        {
            try
            {
                int Description;
                // wininet exists on Windows only. Elsewhere nothing can tell beforehand, so the
                // request is tried and its own failure handling decides.
                if (!OperatingSystem.IsWindows())
                {
                    return true;
                }
                return InternetGetConnectedState(out Description, 0);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("", "", "Failed for " + ex.Message);
                // Any interop failure is logged and reported as offline.
                return false;
            }  
        }

        public static void DisableMaximize(Window window, bool hideInTaskView = false)
        {
            // The handle is zero until the window's source has been created, so call this after
            // that point.
            var hWind = new WindowInteropHelper(window).Handle;
            int currentStyle = (int)GetWindowLong(hWind, GWL_STYLE);
            currentStyle &= ~WS_MAXMIZEBOX;
            if (hideInTaskView)
            {
                // Hiding in task view changes only the extended style, so the order against the
                // plain-style write below does not matter.
                HideInTaskView(window);
            }
            SetWindowLong(hWind, GWL_STYLE, (currentStyle & ~WS_MAXMIZEBOX));
        }

        /// <summary>
        /// Index -20 selects the extended style, and the tool-window bit is added to the extended
        /// styles already set.
        /// </summary>
        public static void HideInTaskView(Window window)
        {
            var hWind = new WindowInteropHelper(window).Handle;
            SetWindowLong(hWind, -20, (int)GetWindowLong(hWind, -20) | WS_EX_TOOLWINDOW);
        }

        public static int SendMessage(int hWnd, string message)
        {
            try
            {
                if (message == null)
                {
                    return 0;
                }

                // cbData counts UTF-8 bytes plus one for a terminator; for example "abc" gives 3 +
                // 1 = 4, and "é" gives 2 + 1 = 3.
                int strBufSize = Encoding.UTF8.GetBytes(message).Length;
                COPYDATASTRUCT cds;

                cds.dwData = (IntPtr)0;
                cds.cbData = strBufSize + 1;
                cds.lpData = message;

                // The result is whatever the receiving window procedure returns. It is 0 for a
                // null message or when an exception is caught and logged.
                return SendMessage(hWnd, WM_COPYDATA, 0, ref cds);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("NativeHelper", "SendMessage", "Failed for {0}", ex.Message);

                return 0;
            }
        }

        public static string PraseMessage(IntPtr lParam)
        {
            COPYDATASTRUCT copyData = new COPYDATASTRUCT();

            // lParam must point to a COPYDATASTRUCT, as it does for WM_COPYDATA. The method
            // returns null when cbData is 0, but a string from SendMessage, even an empty one,
            // always has cbData of at least 1.
            copyData = (COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));
            if (copyData.cbData > 0)
            {
                return copyData.lpData;
            }
            return null;
        }

        public static string GetCommandLineArgs(string[] args)
        {
            if (args == null)
            {
                return null;
            }
            // The first matching argument wins and is returned in its original casing; null means
            // no mode keyword was found or args was null.
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i].Equals("checkonly", StringComparison.OrdinalIgnoreCase) ||
                    args[i].Equals("checkandprompt", StringComparison.OrdinalIgnoreCase) ||
                    args[i].Equals("promptonly", StringComparison.OrdinalIgnoreCase))
                {
                    return args[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Same scan as the array overload, for list-based argument collections.
        /// </summary>
        public static string GetCommandLineArgs(IList<string> args)
        {
            if (args == null)
            {
                return null;
            }
            for (int i = 0; i < args.Count; i++)
            {
                if (args[i].Equals("checkonly", StringComparison.OrdinalIgnoreCase) ||
                    args[i].Equals("checkandprompt", StringComparison.OrdinalIgnoreCase) ||
                    args[i].Equals("promptonly", StringComparison.OrdinalIgnoreCase))
                {
                    return args[i];
                }
            }
            return null;
        }
    }
}
