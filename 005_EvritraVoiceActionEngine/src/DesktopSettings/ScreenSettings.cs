using Evritra.Voice.Common;
using System;
using System.Management;

namespace Evritra.Voice.ActionEngine.DesktopSettings
{
    /// <summary>
    /// Brightness of the built-in display, in percent, through the WMI monitor brightness classes
    /// (root\WMI). A display that WMI cannot reach, such as an external monitor, reads as null.
    /// </summary>
    public static class ScreenSettings
    {
        private static readonly string ClassName = nameof(ScreenSettings);

        public static byte? GetBrightness()
        {
            Logger.Instance.Info(ClassName, "GetBrightness", "Begin");
            try
            {
                using (var searcher = new ManagementObjectSearcher("root\\WMI", "SELECT CurrentBrightness FROM WmiMonitorBrightness"))
                {
                    foreach (ManagementObject monitor in searcher.Get())
                    {
                        return (byte)monitor["CurrentBrightness"];
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "GetBrightness", "Exception={0}", ex.Message);
            }
            Logger.Instance.Info(ClassName, "GetBrightness", "End, no brightness");
            return null;
        }

        public static void SetBrightness(byte brightness)
        {
            Logger.Instance.Info(ClassName, "SetBrightness", "Begin, brightness={0}", brightness);
            try
            {
                using (var searcher = new ManagementObjectSearcher("root\\WMI", "SELECT * FROM WmiMonitorBrightnessMethods"))
                {
                    foreach (ManagementObject monitor in searcher.Get())
                    {
                        // Timeout 0: the level is kept until it is changed again.
                        monitor.InvokeMethod("WmiSetBrightness", new object[] { (uint)0, brightness });
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "SetBrightness", "Exception={0}", ex.Message);
            }
            Logger.Instance.Info(ClassName, "SetBrightness", "End");
        }
    }
}
