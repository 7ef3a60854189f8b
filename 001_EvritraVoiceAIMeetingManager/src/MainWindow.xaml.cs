using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Evritra.Voice.VoiceViewModel;

namespace Evritra.Voice.AIMeetingManager
{
    /// <summary>
    /// The client's main window, "mainWindow", that the history-record control places its arrow
    /// against. The client runs without showing it. SeldeVia finds it by its title and sends it
    /// its result as WM_COPYDATA text; the system sends it the power events.
    /// </summary>
    public partial class MainWindow : Window
    {
        private const int WM_COPYDATA = 0x004A;
        private const int WM_POWERBROADCAST = 0x0218;

        [StructLayout(LayoutKind.Sequential)]
        private struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }

        public MainWindow()
        {
            InitializeComponent();
            // The window handle is made without showing the window, so it can receive messages.
            IntPtr handle = new WindowInteropHelper(this).EnsureHandle();
            HwndSource.FromHwnd(handle)?.AddHook(WndProc);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_COPYDATA)
            {
                // SeldeVia's text: newversiondetected or newversionnotdetected.
                COPYDATASTRUCT copyData = Marshal.PtrToStructure<COPYDATASTRUCT>(lParam);
                ViewModelManager.Instance.ParseCommandLineArg(Marshal.PtrToStringUTF8(copyData.lpData));
                handled = true;
                return new IntPtr(1);
            }
            if (msg == WM_POWERBROADCAST)
            {
                ViewModelManager.Instance.OnPowerEvent(wParam.ToInt32(), lParam);
            }
            return IntPtr.Zero;
        }
    }
}
