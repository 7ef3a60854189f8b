using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Evritra.Voice.WindowManagement
{
    /// <summary>
    /// One display: its monitor handle and its effective horizontal DPI.
    /// </summary>
    public class DisplayInfo
    {
        public IntPtr MonitorHandle { get; set; }

        public double XDpi { get; set; }
    }

    /// <summary>
    /// The displays attached to the desktop, read from Win32.
    /// </summary>
    public class WindowManager
    {
        private static readonly WindowManager _sInstance = new WindowManager();

        public static WindowManager Instance
        {
            get { return _sInstance; }
        }

        private WindowManager()
        {
        }

        /// <summary>
        /// Every monitor with its DPI; a monitor whose DPI cannot be read counts as 96.
        /// </summary>
        public IEnumerable<DisplayInfo> GetMonitorList()
        {
            var monitors = new List<DisplayInfo>();
            Native.EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero, (IntPtr hMonitor, IntPtr hdc, IntPtr rect, IntPtr data) =>
            {
                uint dpiX, dpiY;
                if (Native.GetDpiForMonitor(hMonitor, Native.MDT_EFFECTIVE_DPI, out dpiX, out dpiY) != 0)
                {
                    dpiX = dpiY = 96;
                }
                monitors.Add(new DisplayInfo { MonitorHandle = hMonitor, XDpi = dpiX });
                return true;
            }, IntPtr.Zero);
            return monitors;
        }
    }

    /// <summary>
    /// The Win32 monitor calls.
    /// </summary>
    public static class Native
    {
        public const uint MONITOR_DEFAULTTONEAREST = 2;
        public const int MDT_EFFECTIVE_DPI = 0;

        public delegate bool MonitorEnumProc(IntPtr hMonitor, IntPtr hdcMonitor, IntPtr lprcMonitor, IntPtr dwData);

        [DllImport("user32.dll")]
        public static extern IntPtr MonitorFromWindow(IntPtr hwnd, uint dwFlags);

        [DllImport("user32.dll")]
        public static extern bool EnumDisplayMonitors(IntPtr hdc, IntPtr lprcClip, MonitorEnumProc lpfnEnum, IntPtr dwData);

        [DllImport("shcore.dll")]
        public static extern int GetDpiForMonitor(IntPtr hmonitor, int dpiType, out uint dpiX, out uint dpiY);
    }
}
