/*
 * Scales layout values for the display in one of three ways: by screen DPI relative to 96, by the
 * primary screen's size relative to a 1920 by 1080 reference, or by the DPI of the monitor a
 * window sits on. The DPI helpers each open a screen Graphics, read DpiX and dispose it, so every
 * call reads the current setting. GetValueToResolutionAndDPI divides by the X ratio and
 * ResetValueFromResolutionAndDPI multiplies by it, so they undo each other. The methods that catch
 * errors log them and return the input unchanged.
 */
using Evritra.Voice.Common;
using Evritra.Voice.WindowManagement;
using System;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

namespace Evritra.Voice.VoiceViewModel
{
    public class MonitorScaleManager
    {
        private static string ClassName = "MonitorScaleManager";
        /// <summary>
        /// Get value adapted to the current DPI scaling
        /// </summary>
        /// <returns>Value adapted to the current DPI scaling</returns>
        public static double GetAdaptToDPIValue(double originalValue)
        {
            double validValue;

            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                float scale;
                scale = graphics.DpiX / 96f;

                validValue = originalValue * scale;
            }

            return validValue;
        }
        public static double GetDPIValue(double originalValue)
        {
            double validValue;

            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                float scale;
                scale = graphics.DpiX / 96f;

                validValue = originalValue / scale;
            }

            return validValue;
        }

        /// <summary>
        /// Returns the raw ratio that the two helpers above apply, for example 1.25 at 120 DPI.
        /// </summary>
        public static float GetDPIScale()
        {
            float scale;

            using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
            {
                scale = graphics.DpiX / 96f;
            }

            return scale;
        }

        /// <summary>
        /// WPF reports FullPrimaryScreenWidth in device-independent units, so a reading of 1536
        /// gives a ratio of 1920 / 1536 = 1.25.
        /// </summary>
        public static float GetResolutionScaleX()
        {
            return 1920f / (float)SystemParameters.FullPrimaryScreenWidth;
        }

        /// <summary>
        /// Get Value with current resolution and scaling
        /// </summary>
        /// <param name="originValue">original value</param>
        /// <returns>value after convert</returns>
        public static double GetValueToResolutionAndDPI(double originValue)
        {
            // Dividing by the ratio maps a value laid out for a 1920 width to this screen: a ratio
            // of 1.25 turns 500 into 400.
            try
            {
                var execuScale = GetResolutionScaleX();
                Logger.Instance.Info("MonitorScaleManager", "GetValueToResolutionAndDPI", "scale is {0}", execuScale);
                return originValue / execuScale;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("MonitorScaleManager", "GetValueToResolutionAndDPI", "Failed for {0}", ex.Message);
            }

            return originValue;
        }

        /// <summary>
        /// Reset value from the resolution and DPI
        /// </summary>
        public static double ResetValueFromResolutionAndDPI(double originValue)
        {
            var execuScale = GetResolutionScaleX();
            return originValue * execuScale;
        }

        /// <summary>
        /// Same kind of ratio as GetResolutionScaleX, but taken against 1080 and the full-screen
        /// height.
        /// </summary>
        public static double GetResolutionScaleY()
        {
            return 1080f / (float)SystemParameters.FullPrimaryScreenHeight;
        }
        /// <summary>
        ///  get adaptor width and height
        /// </summary>
        public static double GetAdaptorValue(double originValue, IntPtr hwnd)
        {
            Logger.Instance.Info(ClassName, "GetAdaptorValue", string.Format("Begin and originValue is {0}", originValue));

            // Starts as the input, so every failure path returns the value unscaled.
            double validValue = originValue;

            try
            {
                // Stays zero if the monitor lookup fails or throws, and the search below then
                // matches against a zero handle.
                var hMonitor = IntPtr.Zero;
                try
                {
                    hMonitor = Native.MonitorFromWindow(hwnd, Native.MONITOR_DEFAULTTONEAREST);
                    if (hMonitor == IntPtr.Zero)
                    {
                        Logger.Instance.Error(ClassName, "GetAdaptorValue", "Unable to determine Monitor from Window. What to do?");
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error(ClassName, "GetAdaptorValue", $"Error at WindowWrapper.MonitorRect: {ex.Message}");
                }

                // Finds the window's monitor in the window manager's list; a null manager or list
                // yields null and skips the scaling.
                DisplayInfo monitorInfo = WindowManager.Instance?.GetMonitorList()?.Where(m => m.MonitorHandle == hMonitor).FirstOrDefault();

                if (monitorInfo != null)
                {
                    Console.WriteLine($" GetAdaptorValue DisplayInfo is {monitorInfo.XDpi}");
                    // Divides by the monitor's own DPI ratio: at 192 DPI a value of 300 becomes
                    // 150.
                    validValue = originValue / (monitorInfo.XDpi / 96);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "GetAdaptorValue", $"failed for {ex.Message}");
            }

            Logger.Instance.Info(ClassName, "GetAdaptorValue", $"End and return value is {validValue}");
            return validValue;
        }
    }

}
