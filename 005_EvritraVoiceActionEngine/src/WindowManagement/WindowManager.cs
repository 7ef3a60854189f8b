using Evritra.Voice.Common;
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace Evritra.Voice.ActionEngine.WindowManagement
{
    /// <summary>
    /// Reports desktop windows that come to the foreground or newly appear. The WinEvent hooks run
    /// on a thread of their own with its own message loop, because the callers subscribe and then
    /// block their own thread until the window they wait for is reported.
    /// </summary>
    public class WindowManager
    {
        #region Constants
        private static readonly string ClassName = nameof(WindowManager);

        private const uint EVENT_SYSTEM_FOREGROUND = 0x0003;
        private const uint EVENT_OBJECT_SHOW = 0x8002;
        private const uint WINEVENT_OUTOFCONTEXT = 0x0000;
        private const uint WINEVENT_SKIPOWNPROCESS = 0x0002;
        private const int OBJID_WINDOW = 0;
        private const int CHILDID_SELF = 0;
        private const uint GA_ROOT = 2;
        #endregion

        #region Native
        private delegate void WinEventProc(IntPtr hWinEventHook, uint eventType, IntPtr hwnd, int idObject, int idChild, uint idEventThread, uint dwmsEventTime);

        [StructLayout(LayoutKind.Sequential)]
        private struct MSG
        {
            public IntPtr hwnd;
            public uint message;
            public IntPtr wParam;
            public IntPtr lParam;
            public uint time;
            public int ptX;
            public int ptY;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr SetWinEventHook(uint eventMin, uint eventMax, IntPtr hmodWinEventProc, WinEventProc lpfnWinEventProc, uint idProcess, uint idThread, uint dwFlags);

        [DllImport("user32.dll")]
        private static extern int GetMessage(out MSG lpMsg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax);

        [DllImport("user32.dll")]
        private static extern bool TranslateMessage(ref MSG lpMsg);

        [DllImport("user32.dll")]
        private static extern IntPtr DispatchMessage(ref MSG lpMsg);

        [DllImport("user32.dll")]
        private static extern bool IsWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern IntPtr GetAncestor(IntPtr hwnd, uint gaFlags);
        #endregion

        private static WindowManager _instance;
        private static readonly object _sLock = new object();

        /// <summary>
        /// Held in a field so that the delegate the hooks call is not collected.
        /// </summary>
        private readonly WinEventProc _winEventProc;

        /// <summary>
        /// Raised with the window handle each time a window comes to the foreground.
        /// </summary>
        public event EventHandler<IntPtr> ForegroundWindowChanged;

        /// <summary>
        /// Raised with the window handle each time a top-level window is shown.
        /// </summary>
        public event EventHandler<IntPtr> NewWindowOpened;

        private WindowManager()
        {
            _winEventProc = OnWinEvent;
            var hookThread = new Thread(RunHooks) { IsBackground = true, Name = ClassName };
            hookThread.Start();
        }

        public static WindowManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_sLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new WindowManager();
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// A wrapper for the window, or null when the handle names no window.
        /// </summary>
        public WindowWrapper GetWindow(IntPtr hwnd)
        {
            if (hwnd == IntPtr.Zero || !IsWindow(hwnd))
            {
                return null;
            }
            return new WindowWrapper(hwnd);
        }

        private void RunHooks()
        {
            Logger.Instance.Info(ClassName, "RunHooks", "Begin");
            IntPtr foregroundHook = SetWinEventHook(EVENT_SYSTEM_FOREGROUND, EVENT_SYSTEM_FOREGROUND, IntPtr.Zero, _winEventProc, 0, 0, WINEVENT_OUTOFCONTEXT | WINEVENT_SKIPOWNPROCESS);
            IntPtr showHook = SetWinEventHook(EVENT_OBJECT_SHOW, EVENT_OBJECT_SHOW, IntPtr.Zero, _winEventProc, 0, 0, WINEVENT_OUTOFCONTEXT | WINEVENT_SKIPOWNPROCESS);
            if (foregroundHook == IntPtr.Zero || showHook == IntPtr.Zero)
            {
                Logger.Instance.Error(ClassName, "RunHooks", "SetWinEventHook failed: foreground={0}, show={1}", foregroundHook, showHook);
            }

            // Out-of-context hooks are delivered through this thread's message queue.
            while (GetMessage(out MSG msg, IntPtr.Zero, 0, 0) > 0)
            {
                TranslateMessage(ref msg);
                DispatchMessage(ref msg);
            }
        }

        private void OnWinEvent(IntPtr hWinEventHook, uint eventType, IntPtr hwnd, int idObject, int idChild, uint idEventThread, uint dwmsEventTime)
        {
            if (hwnd == IntPtr.Zero || idObject != OBJID_WINDOW || idChild != CHILDID_SELF)
            {
                return;
            }

            try
            {
                if (eventType == EVENT_SYSTEM_FOREGROUND)
                {
                    ForegroundWindowChanged?.Invoke(this, hwnd);
                }
                else if (eventType == EVENT_OBJECT_SHOW && GetAncestor(hwnd, GA_ROOT) == hwnd)
                {
                    NewWindowOpened?.Invoke(this, hwnd);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "OnWinEvent", "Exception={0}", ex.Message);
            }
        }
    }
}
