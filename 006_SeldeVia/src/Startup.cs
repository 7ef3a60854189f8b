/*
 * Main reads one command from its arguments and either exits, runs a silent update check, or
 * starts the single-instance WPF updater. With "checkonly" it only reports the result to the
 * client window. Otherwise, the first launch builds SeldeViaApp, which shows UpdateWindow and
 * makes it the MainWindow. A later launch does not start a second app: the framework hands its
 * command line to the running instance. OnSecondInstanceRun then forwards that command to
 * UpdateWindow by window title. The process lives until UpdateWindow closes and calls Shutdown.
 */
using System;
using System.Windows;
using Microsoft.VisualBasic.ApplicationServices;
using System.Collections.ObjectModel;
using System.Windows.Interop;
using System.Windows.Threading;
using SeldeVia.Views;
using SeldeVia.Common;
using SeldeVia.ViewModel;
using Evritra.Voice.Common;

namespace SeldeVia
{
    public class Startup
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Logger.Instance.LoadConfig("LVAD","EvritraVoiceUpgrade","EvritraVoiceUpgrade", "OFF");
            string cmd = NativeHelper.GetCommandLineArgs(args);
            // NativeHelper.GetCommandLineArgs reduces the raw arguments to one command string; an
            // empty result ends the process before any UI or single-instance setup.
            if (string.IsNullOrEmpty(cmd))
            {
                return;
            }

            // With "checkonly" the check runs synchronously here, its result is sent to the client
            // window as one of two fixed strings, and no window opens.
            if (cmd.Equals("checkonly", StringComparison.OrdinalIgnoreCase))
            {
                var (hasUpdate, updateInfo) = UpdateCore.Instance.CheckPackageUpdates();
                string retCmd = hasUpdate ? "newversiondetected" : "newversionnotdetected";
                MessageController.Instance.SendMessageToClient(retCmd);
                return;
            }

            // Every other command goes through the single-instance wrapper, so a later launch is
            // redirected to the one already running.
            var application = new SingleInstanceApplicationWrapper();
            application.Run(args);
        }
    }

    public class SingleInstanceApplicationWrapper : WindowsFormsApplicationBase
    {
        private SeldeViaApp _updateApp = null;

        public SingleInstanceApplicationWrapper()
        {
            this.IsSingleInstance = true;
        }

        /// <summary>
        /// _updateApp.Run blocks until Shutdown, so by the time false is returned the WPF loop has
        /// ended; false tells the Visual Basic framework not to continue into its own main form.
        /// </summary>
        protected override bool OnStartup(Microsoft.VisualBasic.ApplicationServices.StartupEventArgs e)
        {
            _updateApp = new SeldeViaApp();
            _updateApp.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(App_DispatcherUnhandledException);

            var mergedDictionaries = new ResourceDictionary();
            // Merged before Run so the theme resources exist when SeldeViaApp.OnStartup creates
            // UpdateWindow.
            mergedDictionaries.Source = new Uri(@"pack://application:,,,/SeldeVia;component/Themes/ResourceDictionaries.xaml");
            _updateApp.Resources.MergedDictionaries.Add(mergedDictionaries);

            try
            {
                 // With explicit shutdown the app stays alive until Shutdown is called, which
                 // UpdateWindow.OnClosed does, as does OnStartup when there are no arguments.
                 _updateApp.ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;
                _updateApp.Run();
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("SingleInstanceApplicationWrapper", "OnStartup", ex.Message);
            }
            return false;
        }

        private void App_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            Logger.Instance.Error("SingleInstanceApplicationWrapper",
                "App_DispatcherUnhandledException", e.Exception.ToString());
        }

        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs eventArgs)
        {
            // Runs in the first process with the later launch's command line; _updateApp is set by
            // OnStartup of this first run.
            _updateApp.OnSecondInstanceRun(eventArgs.CommandLine);
            return;
        }
    }
    public class SeldeViaApp : Application
    {
        private static readonly string ClassName = "SeldeViaApp";
        protected override void OnStartup(System.Windows.StartupEventArgs e)
        {
            Logger.Instance.Info(ClassName, "OnStartup", "Begin");
            try
            {
                string[] args = e.Args;
                // Without arguments no window is created and the app shuts down at once.
                if (args == null || args.Length < 1)
                {
                    Shutdown();
                    return;
                }

                var mainWindow = new UpdateWindow();
                mainWindow.Show();
                // Setting MainWindow lets UpdateWindow's static message hook find this window
                // through Application.Current.
                Current.MainWindow = mainWindow;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "OnStartup", "End", $"Failed for {ex.Message}");
            }
            base.OnStartup(e);
            Logger.Instance.Info(ClassName, "OnStartup", "End");
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // Each exit reports code 1 to the process, whatever the update outcome.
            e.ApplicationExitCode = 1;
            base.OnExit(e);
        }

        public void OnSecondInstanceRun(ReadOnlyCollection<string> args)
        {
            string cmd = NativeHelper.GetCommandLineArgs(args);
            if (string.IsNullOrEmpty(cmd))
            {
                Shutdown();
                return;
            }

            // FindWindow with a null class name matches by title, so this reaches the running
            // UpdateWindow, whose hook acts on a "checkandprompt" message.
            IntPtr ptr = NativeHelper.FindWindow(null, "UpdateWindow");
            NativeHelper.SendMessage(ptr.ToInt32(), cmd);

        }
    }
}
