/*
 * Displays UpdateWindowViewModel's state and lets the user drag, close or start the update. After
 * loading, it runs the package check on a background task. A message hook attached once the native
 * window exists listens for WM_COPYDATA. A "checkandprompt" text from a second launch re-runs the
 * check and brings the window forward. Closing is refused while installing. Otherwise closing
 * removes the hook and shuts the application down, which the explicit shutdown mode set at startup
 * requires.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using SeldeVia.Common;
using SeldeVia.ViewModel;
using Evritra.Voice.Common;

namespace SeldeVia.Views
{
    public partial class UpdateWindow : Window
    {
        private static readonly string ClassName = nameof(UpdateWindow);

        private UpdateWindowViewModel _viewModel = null;

        public UpdateWindow()
        {
            InitializeComponent();

            // The field starts null, so each window creates its own view model, which also takes
            // over the UpdateCore subscription from any earlier one.
            if (_viewModel == null)
            {
                _viewModel = new UpdateWindowViewModel();
            }
            DataContext = _viewModel;
        }

        public void TryToCheckPackageAgain()
        {
            // A re-check starts only from Completed, so a check, download or install in progress
            // is never restarted; Task.Run keeps the blocking check off the UI thread.
            if (_viewModel != null && _viewModel.CurrentMode == UpdateWindowMode.Completed)
            {
                Task.Run(() =>
                {
                    return _viewModel.CheckPackageUpdates();
                });
            }
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // remove maximize button
            NativeHelper.DisableMaximize(this, false);

            //append hook
            try
            {
                // The native handle exists only from OnSourceInitialized onward, so the hook
                // cannot be added earlier.
                HwndSource hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
                hwndSource?.AddHook(new HwndSourceHook(WindowProc));
            }
            catch
            {
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            Logger.Instance.Info(ClassName, "OnClosing", "Begin");
            // Closing while installing is cancelled.
            if (_viewModel != null && _viewModel.CurrentMode == SeldeVia.Common.UpdateWindowMode.Installing)
            {
                e.Cancel = true;
                return;
            }
            try
            {
                HwndSource hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
                hwndSource?.RemoveHook(new HwndSourceHook(WindowProc));
            }
            catch
            {
            }
            base.OnClosing(e);
            Logger.Instance.Info(ClassName, "OnClosing", "End");
        }

        protected override void OnClosed(EventArgs e)
        {
            Logger.Instance.Info(ClassName, "OnClosed", "Invoke");
            base.OnClosed(e);
            Logger.Instance.Info(ClassName, "OnClosed", "Begin, Shutdown(Actual execution)");
            // Needed because the app runs with OnExplicitShutdown; without it the process would
            // stay alive after the window closes.
            Application.Current.Shutdown();
            Logger.Instance.Info(ClassName, "OnClosed", "End, Shutdown(Actual execution)");
        }

        private void RootGrid_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Dragging starts only with the left button held and not on a Thumb, so thumbs
                // keep their own drag behaviour; DragMove throws if the button is not down, which
                // the catch logs.
                if (e.LeftButton == MouseButtonState.Pressed &&
                    !(e.OriginalSource is System.Windows.Controls.Primitives.Thumb))
                {
                    DragMove();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "RootGrid_MouseMove", "Exception=" + ex.Message);             
            }
        }

        /// <summary>
        /// handled is never set and Zero is returned, so every message, including WM_COPYDATA,
        /// still reaches the window's normal processing.
        /// </summary>
        private static IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == NativeHelper.WM_COPYDATA)
            {
                string message = NativeHelper.PraseMessage(lParam);
                Logger.Instance.Info(ClassName, "WindowProc", "Receive WM_COPYDATA={0}", message);
                if (!string.IsNullOrEmpty(message) &&
                    message.Equals("checkandprompt", StringComparison.OrdinalIgnoreCase))
                {
                    // The method is static, so it reaches the window through MainWindow, which
                    // SeldeViaApp.OnStartup sets.
                    UpdateWindow window = Application.Current.MainWindow as UpdateWindow;
                    if (window != null)
                    {
                        window.TryToCheckPackageAgain();
                        window.Activate();
                    }
                }
            }

            return IntPtr.Zero;
        }

        private void OnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (_viewModel != null)
            {
                // The check blocks on UpdateCore, so it runs on a worker thread and reports back
                // only through the view model's property changes.
                Task.Run(() =>
                {
                    return _viewModel.CheckPackageUpdates();
                });
            }
        }
    }
}
