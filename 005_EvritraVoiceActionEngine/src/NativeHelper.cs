using Evritra.Voice.Common;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using Windows.Management.Deployment;

namespace Evritra.Voice.ActionEngine
{
    /// <summary>
    /// Show states passed to ShellExecute.
    /// </summary>
    internal enum ShowCommands
    {
        SW_NORMAL = 1,
    }

    /// <summary>
    /// Shell calls of the app and file actions: starting a program, uninstalling a desktop or
    /// Store app, and resolving the indirect strings ("@{...}") of Store app names.
    /// </summary>
    internal static class NativeHelper
    {
        private static readonly string ClassName = nameof(NativeHelper);

        /// <summary>
        /// Returns a value greater than 32 on success, or an error code of 32 or less.
        /// </summary>
        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, ShowCommands nShowCmd);

        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        private static extern int SHLoadIndirectString(string pszSource, StringBuilder pszOutBuf, int cchOutBuf, IntPtr ppvReserved);

        /// <summary>
        /// Runs an uninstall command line from the registry, e.g. "\"C:\App\uninst.exe\" /S" or
        /// "MsiExec.exe /X{...}". True when the uninstaller started.
        /// </summary>
        public static bool UninstallDesktopApp(string uninstallString)
        {
            Logger.Instance.Info(ClassName, "UninstallDesktopApp", "Begin, uninstallString={0}", uninstallString);
            try
            {
                string command = uninstallString.Trim();
                string file;
                string arguments;
                if (command.StartsWith("\""))
                {
                    int end = command.IndexOf('"', 1);
                    file = command.Substring(1, end - 1);
                    arguments = command.Substring(end + 1).Trim();
                }
                else
                {
                    int exe = command.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);
                    int split = exe >= 0 ? exe + 4 : command.IndexOf(' ');
                    file = split > 0 && split < command.Length ? command.Substring(0, split) : command;
                    arguments = split > 0 && split < command.Length ? command.Substring(split).Trim() : string.Empty;
                }

                // Through the shell, so that an uninstaller that needs elevation can ask for it.
                using (Process process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = true }))
                {
                    Logger.Instance.Info(ClassName, "UninstallDesktopApp", "End");
                    return process != null;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "UninstallDesktopApp", "Failed for {0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Removes a Store app package for the current user; true when removal completed.
        /// </summary>
        public static bool UninstallUWP(string packageFullName)
        {
            Logger.Instance.Info(ClassName, "UninstallUWP", "Begin, packageFullName={0}", packageFullName);
            try
            {
                DeploymentResult result = new PackageManager().RemovePackageAsync(packageFullName).AsTask().GetAwaiter().GetResult();
                bool removed = result.ExtendedErrorCode == null || result.ExtendedErrorCode.HResult == 0;
                Logger.Instance.Info(ClassName, "UninstallUWP", "End, removed={0}, error={1}", removed, result.ErrorText);
                return removed;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "UninstallUWP", "Failed for {0}", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Resolves an indirect string such as "@{PackageFullName?ms-resource://...}" or
        /// "@shell32.dll,-123". On failure result is null and false is returned.
        /// </summary>
        public static bool TryLoadIndirectString(string source, out string result)
        {
            result = null;
            try
            {
                var buffer = new StringBuilder(1024);
                if (SHLoadIndirectString(source, buffer, buffer.Capacity, IntPtr.Zero) == 0)
                {
                    result = buffer.ToString();
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "TryLoadIndirectString", "Failed for {0}", ex.Message);
            }
            return false;
        }
    }
}
