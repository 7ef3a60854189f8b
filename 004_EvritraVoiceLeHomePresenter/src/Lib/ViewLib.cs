/*
 * Static helpers for the presenter's WPF windows: JSON parsing with logged failures, time-string
 * parsing, opacity fade storyboards, and window sizing. Window geometry is derived from the
 * primary screen: the normal window takes a fixed fraction of the screen width at a 16:9 ratio and
 * is centred. The normal-or-mini decision compares a window's actual width with a threshold scaled
 * from LeHomeManager's current client geometry. ChangeCommonUISize then sizes the caption controls
 * for the chosen state, and IconHelper changes the native window style through user32.
 */
using Evritra.Voice.Common;
using Evritra.Voice.LeHomePresenter.Service;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using Image = System.Windows.Controls.Image;

namespace Evritra.Voice.LeHomePresenter.Lib
{
    public class ViewLib
    {

        /// <summary>
        /// The log tag is taken from the type name.
        /// </summary>
        private static readonly string ClassName = typeof(ViewLib).Name;
        /// <summary>
        /// Relative path that PathToImage uses when a binding yields null or an empty string.
        /// </summary>
        public static readonly string defaultImage = "../Assets/default.png";
        public static readonly int LoadFadeInTime = 1000;

        public static readonly int GaussianFilterLevel = 2;
        public static readonly int AppHeight = 900;
        public static readonly int AppWidth = 1600;
        /// <summary>
        /// Fraction of the primary screen width given to the normal window.
        /// </summary>
        public static readonly double ratioOfWindowSize = 0.6;
        /// <summary>
        /// Together with BaseScreenHeight this fixes the 16:9 aspect of the normal window; 1920 is
        /// also the divisor in the size threshold.
        /// </summary>
        public static readonly int BaseScreenWidth = 1920;
        public static readonly int BaseScreenHeight = 1080;

        #region Common
        /// <summary>
        /// Returns default(T), which is null for reference types and zero values for structs, both
        /// for null input and for any exception. On an exception the error code, message, stack
        /// trace and raw JSON are logged, so failures never reach the caller.
        /// </summary>
        public static T JsonData<T>(string jsonStr)
        {
            if (jsonStr!=null)
            {
                try
                {
                    // JsonSerializer.Create uses default settings, so unknown JSON members are
                    // ignored and missing ones keep the type's defaults.
                    return JsonSerializer.Create().Deserialize<T>(new Newtonsoft.Json.JsonTextReader(new StringReader(jsonStr)));
                }
                catch (Exception e)
                {
                    Logger.Instance.Error(ClassName, "JsonData", "Error: " + e.HResult.ToString("X") + " Message: " + e.Message);
                    Logger.Instance.Error(ClassName, "JsonData", "StackTrace: " + e.StackTrace);
                    Logger.Instance.Error(ClassName, "JsonData", "Json= " + jsonStr);
                }
            }
            return default(T);
        }

        public static void PrintException(string tag, Exception ex)
        {
            Logger.Instance.Error(tag, "Exception: " + ex.HResult.ToString("X") + " Message: " + ex.Message);
            Logger.Instance.Error(tag, "StackTrace: " + ex.StackTrace);
        }

        /// <summary>
        /// Accepts "mm:ss" or "hh:mm:ss" and returns whole seconds as a string, e.g. "3:05" gives
        /// "185" and "1:02:03" gives "3723". Except for two fields, TimeSpan.Parse reads the whole
        /// text first and throws on text it cannot parse.
        /// </summary>
        public static string GetTotalSecond(string time)
        {
            var t = time?.Split(':');
            // Two fields skip TimeSpan.Parse, because it would read "3:05" as 3 hours 5 minutes.
            // For other field counts its result is kept unless the three-field branch recomputes
            // it, so "5" parses as 5 days and gives "432000".
            var totalSecond = t?.Length == 2 ? 0 : TimeSpan.Parse(time).TotalSeconds;
            int min = 0;
            if (t.Length == 2)
            {
                min = Convert.ToInt32(t[0]);
                totalSecond = min * 60 + Convert.ToInt32(t[1]);
            }
            else if (t.Length == 3)
            {
                int hour = Convert.ToInt32(t[0]);
                min = Convert.ToInt32(t[1]);
                totalSecond = hour * 3600 + min * 60 + Convert.ToInt32(t[2]);
            }
            return totalSecond.ToString();
        }

        /// <summary>
        /// duration is in milliseconds. From is set explicitly, so the fade first jumps to 0 or 1
        /// whatever the current opacity is. Only the handler that matches the direction is
        /// attached; the other one is ignored.
        /// </summary>
        public static void FadeAnimation(DependencyObject target, bool isFadeIn, double duration,
            EventHandler showSbCompleted = null, EventHandler hideSbCompleted = null)
        {
            var animationDuration = new Duration(TimeSpan.FromMilliseconds(duration));
            if (isFadeIn)
            {
                #region Fade In
                var showDa = new DoubleAnimation()
                {
                    From = 0,
                    To = 1,
                    AutoReverse = false,
                    Duration = animationDuration
                };
                var showSb = new Storyboard();
                showSb.Children.Add(showDa);
                // The Opacity path is resolved on the target set next, so the target must expose
                // an Opacity property.
                Storyboard.SetTargetProperty(showSb, new PropertyPath("Opacity"));
                Storyboard.SetTarget(showSb, target);
                // The handler is attached before Begin, because the clock takes its Completed
                // handlers when Begin creates it.
                if (showSbCompleted != null)
                    showSb.Completed += showSbCompleted;
                showSb.Begin();
                #endregion
            }
            else
            {
                #region Fade out
                var hideDa = new DoubleAnimation()
                {
                    From = 1,
                    To = 0,
                    AutoReverse = false,
                    Duration = animationDuration
                };
                var hideSb = new Storyboard();
                hideSb.Children.Add(hideDa);
                Storyboard.SetTargetProperty(hideSb, new PropertyPath("Opacity"));
                Storyboard.SetTarget(hideSb, target);
                if (hideSbCompleted != null)
                    hideSb.Completed += hideSbCompleted;
                hideSb.Begin();
                #endregion
            }
        }

        /// <summary>
        /// imgUrlStr must be an absolute URI, because new Uri(string) rejects relative text with
        /// UriFormatException.
        /// </summary>
        public static void ApplyGaussianFilter(float level, Image showImg, string imgUrlStr, int width, int height)
        {
            showImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(imgUrlStr));
        }
        #endregion


        #region Window Params
        /// <summary>
        /// Returns the primary screen size in device-independent units, as SystemParameters reports
        /// it, not in raw pixels.
        /// </summary>
        private static Size GetScreenSize()
        {
            var screenWidth = SystemParameters.PrimaryScreenWidth;
            var screenHeight = SystemParameters.PrimaryScreenHeight;
            return new Size
            {
                width = screenWidth,
                height = screenHeight
            };
        }

        /// <summary>
        /// Position and size together, in the form applied to a Window's Left, Top, Width and
        /// Height.
        /// </summary>
        public class Geometry
        {
            public double left;
            public double top;
            public double width;
            public double height;
        }
        /// <summary>
        /// Width is 60% of the screen width and height keeps 16:9: a 1920-wide screen gives 1152 by
        /// 648, and a 2560-wide screen gives 1536 by 864. Screen height plays no part.
        /// </summary>
        public static Size GetAppWindowNormalSize()
        {
            var screenSize = GetScreenSize();
            var width = screenSize.width * ratioOfWindowSize;
            var height = (width) * BaseScreenHeight / BaseScreenWidth;
            return new Size
            {
                width = width,
                height = height
            };
        }

        /// <summary>
        /// Centres the normal size: on a 1920 by 1080 screen the 1152 by 648 window sits at left
        /// 384 and top 216. A screen taller than 16:9 simply gets a larger top margin.
        /// </summary>
        public static Geometry GetAppWindowNormalParams()
        {
            var screenSize = GetScreenSize();
            var normalSize = GetAppWindowNormalSize();
            var left = (screenSize.width - normalSize.width) / 2; // center
            var top = (screenSize.height - normalSize.height) / 2; // center
            return new Geometry
            {
                left = left,
                top = top,
                width = normalSize.width,
                height = normalSize.height
            };
        }

        /// <summary>
        /// MiniSize hands the window to LeHomeManager and asks for the voice panel status instead
        /// of sizing it here; NormalSize applies the centred geometry at once; NullSize changes
        /// nothing. In every case the current window type is then copied to PreWindowType.
        /// </summary>
        public static void QueryThenSetWindowParams(Window win, WindowSizeState state)
        {
            if (state == WindowSizeState.MiniSize)
            {
                LeHomeManager.Instance.XUICurWin = win;
                LeHomeManager.Instance.QueryVoicePanelStatus();
            }
            else if (state == WindowSizeState.NormalSize)
            {
                var geo = GetAppWindowNormalParams();
                win.Left = geo.left;
                win.Top = geo.top;
                win.Width = geo.width;
                win.Height = geo.height;
            }
            NavigationService.PreWindowType = NavigationService.CurWindowType;
        }

        public static int GetThresholdOfWindowSize()
        {
            var screenSize= GetScreenSize();
            // The threshold is 1.6 times the client width, scaled from the 1920 base to the actual
            // screen width and truncated to int: a client width of 600 gives 960 on a 1920 screen
            // and 1280 on a 2560 screen.
            return (int)((1.6 * LeHomeManager.Instance.QUATAVIKClientCurGeo.width / (BaseScreenWidth))*screenSize.width);
        }

        public static WindowSizeState GetWindowSizeState(object winRef)
        {
            // winRef must be a Window. Only NormalSize or MiniSize is returned, and a width
            // exactly equal to the threshold counts as NormalSize.
            if ((winRef as Window).ActualWidth >= GetThresholdOfWindowSize())
            {
                return WindowSizeState.NormalSize;
            }
            else
            {
                return WindowSizeState.MiniSize;
            }
        }

        /// <summary>
        /// Reverse the given state(normalSize->miniSize, miniSize->normalSize)
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public static WindowSizeState GetReversedWindowSizeState(WindowSizeState state)
        {
            // Anything other than NormalSize, NullSize included, maps to NormalSize.
            if (state == WindowSizeState.NormalSize)
            {
                return WindowSizeState.MiniSize;
            }
            else
            {
                return WindowSizeState.NormalSize;
            }
        }

        public static void ChangeCommonUISize(WindowSizeState state,
            StackPanel winControlPanel, Button minButton, Button sizeButton, Button closeButton,
            TextBlock titleTB = null, TextBlock titleTB2 = null
            )
        {
            // NormalSize gets the compact layout. MiniSize and NullSize both get the large layout,
            // in which button and panel sizes and the right-hand gaps triple (34 to 102, 15 to 45)
            // and title fonts double (46 to 92). The title blocks are optional and are skipped
            // when null.
            if (state == WindowSizeState.NormalSize)
            {
                winControlPanel.Width = 110;
                winControlPanel.Height = 34;
                winControlPanel.Margin = new Thickness(0, 20, 10, 0);
                minButton.Width = 34;
                minButton.Height = 34;
                minButton.Margin = new Thickness(0, 0, 15, 0);
                sizeButton.Width = 34;
                sizeButton.Height = 34;
                sizeButton.Margin = new Thickness(0, 0, 15, 0);
                closeButton.Width = 34;
                closeButton.Height = 34;

                if (titleTB != null)
                {
                    titleTB.FontSize = 46;
                }

                if (titleTB2 != null)
                {
                    titleTB2.FontSize = 46;
                }
            }
            else
            {
                winControlPanel.Width = 330;
                winControlPanel.Height = 102;
                winControlPanel.Margin = new Thickness(0, 30, 30, 0);
                minButton.Width = 102;
                minButton.Height = 102;
                minButton.Margin = new Thickness(0, 0, 45, 0);
                sizeButton.Width = 102;
                sizeButton.Height = 102;
                sizeButton.Margin = new Thickness(0, 0, 45, 0);
                closeButton.Width = 102;
                closeButton.Height = 102;
                if (titleTB != null)
                {
                    titleTB.FontSize = 92;
                }

                if (titleTB2 != null)
                {
                    titleTB2.FontSize = 92;
                }
            }
        }

        /// <summary>
        /// Calls user32 functions on the native handle of a WPF window.
        /// </summary>
        public static class IconHelper
        {
            // 获取当前窗体句柄中的扩展窗体样式
            [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
            private static extern int GetWindowLong(IntPtr hwnd, int index);

            // 设置当前窗体句柄中的扩展窗体样式
            [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
            private static extern int SetWindowLong(IntPtr hwnd, int index, int newStyle);

            // 设置窗体的位置
            [DllImport("user32.dll", EntryPoint = "SetWindowPos")]
            private static extern bool SetWindowPos(IntPtr hwnd, IntPtr hwndInsertAfter, int x, int y, int width, int height, uint flags);

            // 发送消息
            [DllImport("user32.dll", EntryPoint = "SendMessage")]
            private static extern IntPtr SendMessage(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam);

            private const int GWL_EXSTYLE = -20;
            private const int WS_EX_DLGMODALFRAME = 0x1;
            private const int SWP_NOSIZE = 0x1;
            private const int SWP_NOMOVE = 0x2;
            private const int SWP_NOZORDER = 0x4;
            private const int SWP_FRAMECHANGED = 0x20;
            private const uint WM_SETICON = 0x0080;

            /// <summary>
            /// Adds the dialog-modal-frame extended style, which is commonly used to remove the
            /// caption icon. SetWindowPos with SWP_FRAMECHANGED then applies the new frame, while
            /// the NOMOVE, NOSIZE and NOZORDER flags keep the window's position, size and z-order.
            /// The handle is zero until the native window exists, so call this after creation, for
            /// example from SourceInitialized.
            /// </summary>
            public static void RemoveIcon(Window window)
            {
                IntPtr hwnd = new WindowInteropHelper(window).Handle;
                int FrameStyle = GetWindowLong(hwnd, GWL_EXSTYLE);
                SetWindowLong(hwnd, GWL_EXSTYLE, FrameStyle | WS_EX_DLGMODALFRAME);
                SetWindowPos(hwnd, IntPtr.Zero, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_NOZORDER | SWP_FRAMECHANGED);
            }
        }
        #endregion
        /// <summary>
        /// Tells a close made by the user apart from one made by code.
        /// </summary>
        public enum CloseReason
        {
            /// <summary>
            /// By Click
            /// </summary>
            ByClick,

            /// <summary>
            /// By Code
            /// </summary>
            ByCode,
        }

        public interface IDataModel
        {
            string type { get; set; }
            string launchMode { get; set; }
            string templateToken { get; set; }
        }

        public enum PaintReason
        {
            Enter,
            Refresh
        }

        /// <summary>
        /// GetWindowSizeState never produces NullSize. ChangeCommonUISize treats it like MiniSize,
        /// GetReversedWindowSizeState maps it to NormalSize, and QueryThenSetWindowParams does
        /// nothing for it.
        /// </summary>
        public enum WindowSizeState
        {
            NormalSize,
            MiniSize,
            NullSize
        }

        public struct Location
        {
            public double left;
            public double top;
        }

        /// <summary>
        /// Shadows System.Windows.Size inside ViewLib; its fields are lowercase and settable, and
        /// the screen and window size helpers fill them.
        /// </summary>
        public struct Size
        {
            public double width;
            public double height;
        }


    }
}
