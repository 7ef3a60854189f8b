/*
 * Code-behind for a WPF translation window whose data context is the translate view model held by
 * the view-model manager. The constructor applies a saved size and centres the window, and on load
 * the window defers data loading and its scroll subscription through the dispatcher. Most toolbar
 * handlers report the click through the LUDP singleton before acting: they toggle popups, step the
 * content font size within bounds, or ask the view model before the microphone is stopped. Closing
 * shows a mask while the view model may veto ending the session; if allowed, size and state are
 * saved to the window state manager and the data context is cleared.
 */
using Evritra.Voice.AIMeetingManager.Controls;
using Evritra.Voice.AIMeetingManager.Utility;
using Evritra.Voice.Common;
using Evritra.Voice.Common.LUDP;
using Evritra.Voice.VoiceViewModel;
using Evritra.Voice.VoiceViewModel.Model;
using Evritra.Voice.VoiceViewModel.ViewModel;
using Evritra.Voice.VoiceViewModel.ViewModel.Translator;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using Clipboard = System.Windows.Clipboard;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using Orientation = System.Windows.Controls.Orientation;
using RadioButton = System.Windows.Controls.RadioButton;
using Size = System.Windows.Size;

namespace Evritra.Voice.AIMeetingManager.Views.Translator
{
    /// <summary>
    /// TranslatorWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TranslatorWindow : Window
    {
        /// <summary>
        /// Source name passed to the logger by most methods here.
        /// </summary>
        private const string ClassName = "TranslatorWindow";
        /// <summary>
        /// Obtained from ViewModelManager rather than constructed here; also used after the
        /// window's DataContext is cleared on close.
        /// </summary>
        private TranslateViewModel _viewmodel;
        private DateTimeOffset _loadedTime;
        /// <summary>
        /// Cached ScrollViewers found inside each TextBox template under the part name
        /// PART_ContentHost, so new text can be kept scrolled to the end.
        /// </summary>
        private ScrollViewer _sourceTextScrollViewer;
        private ScrollViewer _targetTextScrollViewer;

        public TranslatorWindow()
        {
            InitializeComponent();
            _viewmodel = ViewModelManager.Instance.TranslateViewModelInstance;
            DataContext = _viewmodel;

            // Size and startup location are set in the constructor because WindowStartupLocation
            // only takes effect before the window is first shown.
            SetWindowSize();
            SetWindowPosition();
        }


        private void SetWindowSize()
        {
            try
            {
                Logger.Instance.Info(ClassName, "SetWindowSize", "Begin");

                Size size = WindowStateManager.Instance.WindowSize;
                double width = size.Width;
                double height = size.Height;

                // The saved size is applied only when both sides exceed the minimums, so a zero or
                // too-small stored size leaves the XAML size in place.
                if (width > MinWidth && height > MinHeight)
                {
                    Width = width;
                    Height = height;
                }
            }
            catch (Exception ex)
            {
                // Failures are logged at Info level and swallowed, leaving the XAML size.
                Logger.Instance.Info(ClassName, "SetWindowSize", "Failed for {0}", ex.Message);
            }

            Logger.Instance.Info(ClassName, "SetWindowSize", "End and Width={0}, Height={1}", Width, Height);
        }

        private void SetWindowPosition()
        {
            try
            {
                Logger.Instance.Info(ClassName, "SetWindowPosition", "Begin");

                Screen[] allScreens = Screen.AllScreens;


                // The window is always centred; the Left and Top values stored by
                // UpdateWindowstateValue are not applied here.
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            catch (Exception ex)
            {
                Logger.Instance.Info(ClassName, "SetWindowPosition", "Failed for {0}", ex.Message);
            }

            // Before the window is shown, Left and Top may still be unset, so the logged values
            // can be NaN.
            Logger.Instance.Info(ClassName, "SetWindowPosition", "End and Left={0}, Top={1}", Left, Top);
        }

        /// <summary>
        /// DragMove throws unless the left button is down, hence the pressed check.
        /// </summary>
        private void TopControlBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void NavigateToSettingWindow(Object sender, RoutedEventArgs e)
        {
            try
            {
                Logger.Instance.Info("TranslatorNormalWindow", "NavigateToSettingWindow", "Begin ");
                WELVOROLudp.Instance.Ludp_Translator_SettingClick();
                // Records both the view being left and the settings view to show.
                ViewModelManager.Instance.ActivateSetting(ViewType.TranslateNormalWindow, ViewType.SettingInTranslate);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("TranslatorNormalWindow", "NavigateToSettingWindow", "Failed for {0}", ex.Message);
            }
            Logger.Instance.Info("TranslatorNormalWindow", "NavigateToSettingWindow", "End");
        }

        private void OnCloseWindowBtnClick(Object sender, RoutedEventArgs e)
        {
            WELVOROLudp.Instance.Ludp_Translator_CloseClick();
            // Close runs OnClosing, which can still cancel the close.
            this.Close();
        }

        private void OnStickChanged(object sender, RoutedEventArgs e)
        {
            // A sender that is not a ToggleButton, or one that is unchecked or indeterminate, is
            // reported as stick off.
            if (sender is ToggleButton && (sender as ToggleButton).IsChecked == true)
            {
                WELVOROLudp.Instance.Ludp_Translator_StickOnClick();
            }
            else
            {
                WELVOROLudp.Instance.Ludp_Translator_StickOffClick();
            }
        }
        protected override void OnClosing(CancelEventArgs e)
        {
            // Position is captured before the prompt, and only in the Normal state.
            UpdateWindowstateValue();
            // The mask covers the window while the view model's prompt is up; it is removed only
            // if the close is cancelled.
            ShowMask();
            // A false return vetoes the close, so nothing is saved and the window stays open.
            if (!_viewmodel.EndCurrentTranslateSessionPrompt(this, true))
            {
                e.Cancel = true;
                ReleaseMask();
                return;
            }

            // Only Minimized counts as not normal; a maximized window is saved with the flag
            // false, and SaveTranslatorStateToLocal receives the negation.
            bool isWindowNormalState = true;
            if (WindowState == WindowState.Minimized)
            {
                isWindowNormalState = false;
            }

            {
                WindowStateManager.Instance.WindowSize = new Size
                {
                    Width = this.ActualWidth,
                    Height = this.ActualHeight
                };
                WindowStateManager.Instance.SaveTranslatorStateToLocal(!isWindowNormalState);
            }
            // Clearing DataContext detaches this window's bindings from the shared view model
            // before the base close runs.
            DataContext = null;
            base.OnClosing(e);
        }

        /// <summary>
        /// Maximized or minimized coordinates are not recorded, so the last normal position is
        /// kept.
        /// </summary>
        private void UpdateWindowstateValue()
        {
            if (WindowState == WindowState.Normal)
            {
                WindowStateManager.Instance.PositionLeft = Left;
                WindowStateManager.Instance.PositionTop = Top;
            }
        }

        #region Mask

        public void ShowMask()
        {
            // Mask is an overlay element that blocks the window's content while visible.
            Mask.Visibility = Visibility.Visible;
        }

        public void ReleaseMask()
        {
            Mask.Visibility = Visibility.Collapsed;
        }

        #endregion

        private void DockPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void FontsizeBtn_Click(object sender, RoutedEventArgs e)
        {
            if (FontsizePopup.IsOpen)
            {
                FontsizePopup.IsOpen = false;
            }
            else
            {
                FontsizePopup.IsOpen = true;
            }
        }

        private void DisplaymodeBtn_Click(object sender, RoutedEventArgs e)
        {
            if (DisplayModePopup.IsOpen)
            {
                DisplayModePopup.IsOpen = false;
            }
            else
            {
                DisplayModePopup.IsOpen = true;
            }
        }

        /// <summary>
        /// Popups are separate windows, so they are closed here to avoid leaving them open after
        /// the window loses activation.
        /// </summary>
        private void TranslateMainWindow_Deactivated(object sender, EventArgs e)
        {
            DisplayModePopup.IsOpen = false;
            FontsizePopup.IsOpen = false;
        }

        /// <summary>
        /// check the clicked element is popup or not
        /// </summary>
        /// <param name="child"></param>
        /// <returns></returns>
        private FrameworkElement GetClickedPopupElement(FrameworkElement child)
        {
            // Walks up the logical Parent chain until an element's name matches the font-size
            // popup, the display-mode popup or the language selector, and returns it; it returns
            // null when the chain ends, or if an exception occurs.
            try
            {
                //Get the popup
                while (child != null)
                {
                    Logger.Instance.Info(ClassName, "GetClickedPopupElement", "Element name is " + child.Name);
                    if (child.Name == FontsizePopup.Name || child.Name == DisplayModePopup.Name || child.Name == languageSelector.Name)
                        break;

                    //child.Parent not only return object of Popup, for example, it may return object of ContentPresenter
                    child = child.Parent as FrameworkElement;
                }

                return child;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "GetClickedPopupElement", "Failed for {0}",ex.Message);
            }

            return null;
        }

        private void SUBFontSize(object sender,RoutedEventArgs e)
        {
            // The click is reported even when the size does not change.
            WELVOROLudp.Instance.Ludp_Translator_ReduceClick();
            // Lower bound is 6 in steps of 2: 8 goes to 6, 6 stays 6, and an odd 7 stays 7 because
            // 5 is below the floor.
            if (_viewmodel.ConfigInstance.ContentFontSize - 2 >= 6)
            {
                _viewmodel.ConfigInstance.ContentFontSize -= 2;
            }
        }

        private void AddFontSize(object sender, RoutedEventArgs e)
        {
            WELVOROLudp.Instance.Ludp_Translator_EnlargeClick();
            // Upper bound is 72: 70 goes to 72, while 71 stays because 73 exceeds it.
            if (_viewmodel.ConfigInstance.ContentFontSize + 2 <= 72)
            {
                _viewmodel.ConfigInstance.ContentFontSize += 2;
            }
        }

        /// <summary>
        /// A preview handler runs before the ToggleButton toggles itself, so returning with Handled
        /// set stops the toggle.
        /// </summary>
        private void VoiceSourceBtn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (VoiceSourceBtn.IsChecked.Value)
            {
                WELVOROLudp.Instance.Ludp_Translator_MicStopClick();

                // The view model may refuse the stop; the event is then handled and
                // VoiceInputChangeCommand is not run.
                if (!_viewmodel.RequestCloseMicrophoneInput(this))
                {
                    e.Handled = true;
                    return;
                }

                VoiceSourceBtn.IsChecked = VoiceSourceBtn.IsChecked != null ? !VoiceSourceBtn.IsChecked : null;
            }
            else
            {
                WELVOROLudp.Instance.Ludp_Translator_MicStartClick();
            }
            // Runs for both start and stop once any stop request has been allowed.
            _viewmodel.VoiceInputChangeCommand.Execute(null);
        }

        private void CurrentSourceTB_TextChanged(object sender, TextChangedEventArgs e)
        {
            // TextChanged can arrive before Loaded has resolved the viewer, so it is looked up
            // lazily; if the part is not found, no scrolling is done.
            if (_sourceTextScrollViewer == null)
            {
                _sourceTextScrollViewer = GetVisualElement(CurrentSourceTB, "PART_ContentHost") as ScrollViewer;
            }
            _sourceTextScrollViewer?.ScrollToEnd();

        }

        private void CurrentTargetTB_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_targetTextScrollViewer == null)
            {
                _targetTextScrollViewer = GetVisualElement(CurrentTargetTB, "PART_ContentHost") as ScrollViewer;
            }
            _targetTextScrollViewer?.ScrollToEnd();
        }

        private void CurrentSourceTB_Loaded(object sender, RoutedEventArgs e)
        {
            // Each Loaded event looks the viewer up again and replaces the cached one.
            _sourceTextScrollViewer = GetVisualElement(CurrentSourceTB, "PART_ContentHost") as ScrollViewer;
        }

        private void CurrentTargetTB_Loaded(object sender, RoutedEventArgs e)
        {
            _targetTextScrollViewer = GetVisualElement(CurrentTargetTB, "PART_ContentHost") as ScrollViewer;
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first FrameworkElement with the
        /// given name, or null. Children that are not FrameworkElements are skipped along with
        /// their descendants.
        /// </summary>
        private FrameworkElement GetVisualElement(FrameworkElement parent, string elementName)
        {
            FrameworkElement resultElement = null;
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                if (System.Windows.Media.VisualTreeHelper.GetChild(parent, i) is FrameworkElement child)
                {
                    if (child.Name != null && child.Name.Equals(elementName))
                    {
                        resultElement = child;
                        break;
                    }
                    else
                    {
                        resultElement = GetVisualElement(child, elementName);
                        if (resultElement != null)
                        {
                            break;
                        }
                    }
                }
            }

            return resultElement;
        }

        private void RadioButton_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var checkRadioButton = sender as RadioButton;
            // The Tag text is sent as the chosen output; it is null if the sender is not a
            // RadioButton or has no Tag.
            WELVOROLudp.Instance.Ludp_Translator_OutputClick(checkRadioButton?.Tag?.ToString());
        }

        private void TranslateContentBorder_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            WELVOROLudp.Instance.Ludp_Translator_ScreenClick();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // BeginInvoke defers this work until after the Loaded handler has returned.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                WELVOROLudp.Instance.Ludp_Translator_Display();
                WindowWin32HwdHelper.DisableAutoTopMaximize(this);
                _viewmodel.LoadData();
                // Subscribed after LoadData, so scroll requests raised during loading are not
                // handled here.
                _viewmodel.ScrollToEndEvent += ScrollToEnd;
            }));
        }

        private void ScrollToEnd(TranslateDisplayMode dispalyMode)
        {
            // Looks up the ScrollViewer named scrollviewer in TextContainer's template; does
            // nothing if it is absent.
            if (TextContainer.Template.FindName("scrollviewer", TextContainer) is ScrollViewer scrollViewer)
            {
                // Auto-scroll happens only when the view is already at the bottom: offset 300,
                // viewport 200 and extent 500 give 500 >= 500, so it scrolls, while offset 100
                // gives 300 and leaves the user's position alone.
                bool needScroll = scrollViewer.VerticalOffset + scrollViewer.ViewportHeight >= scrollViewer.ExtentHeight;
                if (needScroll)
                    scrollViewer.ScrollToEnd();
            }
        }

        private void SoundSetting_Click(object sender, RoutedEventArgs e)
        {
            // Unlike most handlers, this one sends no LUDP report.
            _viewmodel.ChangedUsedOutputDevice();
        }

        private void Feedback_Click(object sender, RoutedEventArgs e)
        {
            WELVOROLudp.Instance.Ludp_Setting_FeedbackClick();
            // With no subscriber, the null-conditional call does nothing.
            ViewModelManager.Instance.ChangeViewEvent?.Invoke(new ChangeViewEventArgs()
            {
                FromView = ViewType.TranslateNormalWindow,
                ToView = ViewType.FeedbackInMainWindow,
                Placement = EM_Placement.Center
            });

        }
    }
}
