/*
 * Static Windows helpers for a network connectivity check, the WMI product version, a lookup of
 * installed packaged apps, and style changes to a WPF window's native handle. The window methods
 * read the handle through WindowInteropHelper, so they only take effect once the window has been
 * created. Query failures are caught and turned into empty or false results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Windows.ApplicationModel;
using Windows.Management.Deployment;

namespace Evritra.Voice.Common
{
    public class WindowHelper
    {
        [DllImport("user32.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern IntPtr GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        private const int GWL_STYLE = -16;
        private const int WS_MAXMIZEBOX = 0x00010000;
        /// <summary>
        /// This is an extended-style bit, so it is applied through index -20, not GWL_STYLE.
        /// </summary>
        private const int WS_EX_TOOLWINDOW = 0x00000080;

        /// <summary>
        /// The flags written to desc are not used; the result is just the API's connected state.
        /// </summary>
        public static bool IsInternetConnected()
        {
            int desc = 0;
            var isConnect = NativeWrapper.InternetGetConnectedState(ref desc, 0);
            if (isConnect)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the Version property of the first Win32_ComputerSystemProduct instance. On any
        /// failure, including a null property value, it returns "".
        /// </summary>
        public static string GetMachineVersion()
        {
            string version = "";
            try
            {
                string query = string.Empty;
                string queryKey = WindowsAPIType.Win32_ComputerSystemProduct.ToString();
                object queryValue;

                using (ManagementClass mc = new ManagementClass(queryKey))
                {
                    foreach (ManagementObject mo in mc.GetInstances())
                    {
                        queryValue = mo[WindowsAPIKeys.Version.ToString()];
                        version = queryValue.ToString();
                        break;
                    }
                }
            }
            catch (Exception)
            {
                // do nothing
            }

            return version;
        }

        /// <summary>
        /// True when at least one package with this family name is found for the current user; an
        /// exception is logged and gives false.
        /// </summary>
        public static bool IsUWPAppInstalled(string packageFamilyName)
        {
            bool isInstalled = false;
            try
            {
                PackageManager pm = new PackageManager();
                IEnumerable<Package> olist = pm.FindPackages(packageFamilyName);
                if (olist != null && olist.Count() > 0)
                {
                    isInstalled = true;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("WindowHelper", "IsUWPAppInstalled", "Exception=" + ex.Message + ".");
            }

            return isInstalled;
        }

        /// <summary>
        /// The new style is written back only after the optional HideInTaskView call, which changes
        /// the separate extended-style index, so the two writes do not interfere.
        /// </summary>
        public static void DisableMaximize(Window window, bool hideInTaskView = false)
        {
            var hwnd = new WindowInteropHelper(window).Handle;

            // The handle value is narrowed to int, which holds the 32-bit style bits.
            var value = (int)GetWindowLong(hwnd, GWL_STYLE);
            // Disable the maximise button
            value = value & ~WS_MAXMIZEBOX;
            if (hideInTaskView)
            {
                // Hide in task view
                HideInTaskView(window);
            }

            SetWindowLong(hwnd, GWL_STYLE, value & ~WS_MAXMIZEBOX);
        }

        /// <summary>
        /// A tool window is left out of the taskbar and Task View.
        /// </summary>
        public static void HideInTaskView(Window window)
        {
            var hwnd = new WindowInteropHelper(window).Handle;
            // Index -20 selects the extended style, and the tool-window bit is added to the
            // extended styles already set.
            SetWindowLong(hwnd, -20, (int)GetWindowLong(hwnd, -20) | WS_EX_TOOLWINDOW);
        }
    }
}
