using System;
using System.Windows;
using System.Windows.Interop;
using Evritra.Voice.Common;

namespace ZalsaBex
{
    /// <summary>
    /// The start: ZalsaBex.exe [Foreground|AskforUpdate|AutoUpdate] [test] [zh-CN|en-US], in any
    /// order and letter case; the defaults are Foreground, the live feed and zh-CN.
    /// </summary>
    public class App : Application
    {
        private static readonly string ClassName = nameof(App);

        [STAThread]
        public static void Main(string[] args)
        {
            Logger.Instance.LoadConfig("LVAD", "ZalsaBex", "ZalsaBex", "OFF");
            new App().Run();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            Logger.Instance.Info(ClassName, "OnStartup", "Begin");
            base.OnStartup(e);
            RUNMODE mode = RUNMODE.Foreground;
            bool isTest = false;
            string languageName = "zh-CN";
            foreach (string arg in e.Args)
            {
                RUNMODE argMode;
                if (Enum.TryParse(arg, true, out argMode))
                {
                    mode = argMode;
                }
                else if (arg.Equals("test", StringComparison.OrdinalIgnoreCase))
                {
                    isTest = true;
                }
                else if (arg.Equals("en-US", StringComparison.OrdinalIgnoreCase) || arg.Equals("zh-CN", StringComparison.OrdinalIgnoreCase))
                {
                    languageName = arg;
                }
            }

            MainWindow window = new MainWindow(mode, isTest, languageName);
            // In AskforUpdate the window closes in its constructor, before it has a handle, when
            // the user asked not to be reminded; nothing is checked then.
            if (new WindowInteropHelper(window).Handle == IntPtr.Zero)
            {
                Shutdown();
                return;
            }
            // The other modes stay hidden until a status message shows the window.
            if (mode == RUNMODE.Foreground)
            {
                window.Show();
            }
            Logger.Instance.Info(ClassName, "OnStartup", "End");
        }
    }
}
