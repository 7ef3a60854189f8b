using System;
using System.Diagnostics;
using Microsoft.Win32;

namespace Evritra.Voice.Common
{
    /// <summary>
    /// The registry values of the client (its auto-start entry) and of the WELVOROService service.
    /// </summary>
    public static class RegistryManager
    {
        private static readonly string ClassName = "RegistryManager";

        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private const string ServiceKey = @"SYSTEM\CurrentControlSet\Services\WELVOROService";

        /// <summary>
        /// The current user's auto-start command stored under key, or defaultVal when there is none.
        /// </summary>
        public static string GetAutoStartup(string key, string defaultVal)
        {
            try
            {
                using (RegistryKey run = Registry.CurrentUser.OpenSubKey(RunKey, false))
                {
                    return run?.GetValue(key) as string ?? defaultVal;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "GetAutoStartup", "Failed for {0}", ex.Message);
            }
            return defaultVal;
        }

        /// <summary>
        /// Stores the auto-start command under key; a null or empty value removes the entry.
        /// </summary>
        public static void SetAutoStartup(string key, string value)
        {
            try
            {
                using (RegistryKey run = Registry.CurrentUser.CreateSubKey(RunKey, true))
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        run.DeleteValue(key, false);
                    }
                    else
                    {
                        run.SetValue(key, value, RegistryValueKind.String);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "SetAutoStartup", "Failed for {0}", ex.Message);
            }
        }

        public static bool IsServiceInstalled()
        {
            try
            {
                using (RegistryKey service = Registry.LocalMachine.OpenSubKey(ServiceKey, false))
                {
                    return service != null;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "IsServiceInstalled", "Failed for {0}", ex.Message);
            }
            return false;
        }

        /// <summary>
        /// The product version of the installed service's program, read from the ImagePath the
        /// service is registered with; null when the service or its program isn't there.
        /// </summary>
        public static Version GetServiceVersion()
        {
            try
            {
                using (RegistryKey service = Registry.LocalMachine.OpenSubKey(ServiceKey, false))
                {
                    string imagePath = service?.GetValue("ImagePath") as string;
                    if (string.IsNullOrWhiteSpace(imagePath))
                    {
                        return null;
                    }

                    // The path may be quoted and followed by arguments, e.g. "C:\x y\s.exe" -k.
                    imagePath = Environment.ExpandEnvironmentVariables(imagePath.Trim());
                    if (imagePath.StartsWith("\""))
                    {
                        imagePath = imagePath.Substring(1, imagePath.IndexOf('"', 1) - 1);
                    }
                    else if (imagePath.IndexOf(".exe ", StringComparison.OrdinalIgnoreCase) > 0)
                    {
                        imagePath = imagePath.Substring(0, imagePath.IndexOf(".exe ", StringComparison.OrdinalIgnoreCase) + 4);
                    }

                    FileVersionInfo info = FileVersionInfo.GetVersionInfo(imagePath);
                    return new Version(info.ProductMajorPart, info.ProductMinorPart, info.ProductBuildPart, info.ProductPrivatePart);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "GetServiceVersion", "Failed for {0}", ex.Message);
            }
            return null;
        }
    }
}
