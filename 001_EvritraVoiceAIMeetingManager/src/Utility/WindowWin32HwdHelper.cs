using System.Windows;
using Evritra.Voice.Common;

namespace Evritra.Voice.AIMeetingManager.Utility
{
    /// <summary>
    /// Win32 window-handle helpers for the translator windows.
    /// </summary>
    public static class WindowWin32HwdHelper
    {
        private const string ClassName = "WindowWin32HwdHelper";

        /// <summary>
        /// Stops Windows from maximizing the window when it is dragged to the top edge of the
        /// screen. Windows snaps only windows with a maximize box, so the box is taken off the
        /// window's style; the handle must exist, so call it after the window is shown.
        /// </summary>
        public static void DisableAutoTopMaximize(Window window)
        {
            Logger.Instance.Info(ClassName, "DisableAutoTopMaximize", "Begin");
            WindowHelper.DisableMaximize(window);
            Logger.Instance.Info(ClassName, "DisableAutoTopMaximize", "End");
        }
    }
}
