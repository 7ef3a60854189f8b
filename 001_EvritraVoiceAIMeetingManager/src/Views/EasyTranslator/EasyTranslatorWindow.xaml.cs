/*
 * Code-behind for a translator window whose data context is the shared EasyTranslatorViewModel
 * from ViewModelManager. Window_Loaded loads the view model's data, subscribes ScrollToEnd to its
 * ScrollToEndEvent and runs StartStopCommand. OnClosing asks the view model to end the session,
 * and only detaches the event and data context when it agrees. The other handlers change the font
 * size in steps of 2 within 6 to 72, keep the live source and target text boxes scrolled to the
 * bottom through their inner ScrollViewer, and pass setting, feedback and microphone actions to
 * the view model.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shell;
using Evritra.Voice.AIMeetingManager.Controls;
using Evritra.Voice.AIMeetingManager.Utility;
using Evritra.Voice.Common;
using Evritra.Voice.Common.LUDP;
using Evritra.Voice.VoiceViewModel;
using Evritra.Voice.VoiceViewModel.Model;
using Evritra.Voice.VoiceViewModel.ViewModel;
using Evritra.Voice.VoiceViewModel.ViewModel.EasyTranslator;

namespace Evritra.Voice.AIMeetingManager.Views.EasyTranslator
{
    /// <summary>
    /// EasyTranslatorWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EasyTranslatorWindow : Window
    {
        private const string ClassName = "EasyTranslatorWindow";
        /// <summary>
        /// Obtained from ViewModelManager rather than created here, so the instance can outlive
        /// this window; OnClosing therefore removes this window's handler from it.
        /// </summary>
        private EasyTranslatorViewModel _viewmodel;
        /// <summary>
        /// Cached inner ScrollViewers of the two text boxes; set on Loaded, and looked up again on
        /// TextChanged if the template was not ready then.
        /// </summary>
        private ScrollViewer _sourceTextScrollViewer;
        private ScrollViewer _targetTextScrollViewer;
        public EasyTranslatorWindow()
        {
            InitializeComponent();
            this._viewmodel = ViewModelManager.Instance.EasyTranslatorViewModelInstance;
            DataContext = this._viewmodel;
        }

        /// <summary>
        /// DragMove is only called while the left button is down, because WPF throws
        /// InvalidOperationException otherwise.
        /// </summary>
        private void TopControlBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
        #region UI Handle
        /// <summary>
        /// 设置按钮
        /// </summary>
        private void NavigateToSettingWindow(object sender, RoutedEventArgs e)
        {
            try
            {
                // Failures are logged and swallowed, so the click never raises an exception; "End"
                // is logged in either case.
                Logger.Instance.Info(ClassName, "NavigateToSettingWindow", "Begin ");
                VoiceViewModel.ViewModelManager.Instance.ActivateSetting(ViewType.EasyTranslatorWindow, ViewType.MainPageMainPanel);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "NavigateToSettingWindow", "Failed for {0}", ex.Message);
            }
            Logger.Instance.Info(ClassName, "NavigateToSettingWindow", "End");
        }

        private void OnCloseWindowBtnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The mask covers the window while the view model's end-session prompt is open. If the
        /// prompt returns true, the data context and event handler are detached so the view model
        /// holds no reference to this window. Otherwise the close is cancelled and the mask is
        /// removed.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            this.ShowMask();
            if (_viewmodel.EndCurrentTranslateSessionPrompt(this, true))
            {
                this.DataContext = null;
                this._viewmodel.ScrollToEndEvent -= ScrollToEnd;
                base.OnClosing(e);
            }
            else
            {
                e.Cancel = true;
                this.ReleaseMask();
            }
            // Runs whether the close goes ahead or is cancelled.
            WindowStateManager.Instance.SaveEasyTranslatorStateToLocal();
        }

        public void ShowMask()
        {
            Mask.Visibility = Visibility.Visible;
        }

        public void ReleaseMask()
        {
            Mask.Visibility = Visibility.Collapsed;
        }

        private void FontsizeBtn_Click(object sender, RoutedEventArgs e)
        {
            if(FontsizePopup.IsOpen)
            {
                FontsizePopup.IsOpen = false;
            }
            else
            {
                FontsizePopup.IsOpen = true;
            }
        }

        /// <summary>
        /// Lowers the size by 2 with a floor of 6. For example, 8 becomes 6, while 6 stays 6; an
        /// odd 7 also stays 7, because 5 would be below the floor.
        /// </summary>
        private void SUBFontSize(object sender, RoutedEventArgs e)
        {
            if (_viewmodel.ConfigInstance.ContentFontSize - 2 >= 6)
            {
                _viewmodel.ConfigInstance.ContentFontSize -= 2;
            }
        }
        /// <summary>
        /// Raises the size by 2 with a cap of 72. For example, 70 becomes 72, while 72 and 71 stay
        /// unchanged.
        /// </summary>
        private void AddFontSize(object sender, RoutedEventArgs e)
        {
            if (_viewmodel.ConfigInstance.ContentFontSize + 2 <= 72)
            {
                _viewmodel.ConfigInstance.ContentFontSize += 2;
            }
        }
        
        private void CurrentSourceTB_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_sourceTextScrollViewer == null)
            {
                // PART_ContentHost is the named template part of a TextBox that hosts its text;
                // the lookup returns null until the template has been applied.
                _sourceTextScrollViewer = this.GetVisualElement(CurrentSourceTB, "PART_ContentHost") as ScrollViewer;
            }
            if (_sourceTextScrollViewer != null)
            {
                _sourceTextScrollViewer.ScrollToEnd();
            }
        }
        private void CurrentTargetTB_TextChanged(object sender, TextChangedEventArgs e)
        {
            if(_targetTextScrollViewer == null)
            {
                _targetTextScrollViewer = this.GetVisualElement(CurrentTargetTB, "PART_ContentHost") as ScrollViewer;
            }
            if(_targetTextScrollViewer != null)
            {
                _targetTextScrollViewer.ScrollToEnd();
            }
        }

        private void CurrentSourceTB_Loaded(object sender, RoutedEventArgs e)
        {
            this._sourceTextScrollViewer = this.GetVisualElement(CurrentSourceTB, "PART_ContentHost") as ScrollViewer;
        }

        private void CurrentTargetTB_Loaded(object sender, RoutedEventArgs e)
        {
            this._targetTextScrollViewer = this.GetVisualElement(CurrentTargetTB, "PART_ContentHost") as ScrollViewer;
        }

        /// <summary>
        /// Depth-first, pre-order search by Name below parent, where parent itself is not tested.
        /// It returns the first match found, or null if no descendant has that name.
        /// </summary>
        private FrameworkElement GetVisualElement(FrameworkElement parent, string elementName)
        {
            FrameworkElement result = null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                if (VisualTreeHelper.GetChild(parent, i) is FrameworkElement fel)
                {
                    if (fel.Name != null && fel.Name.Equals(elementName))
                    {
                        result = fel;
                        break;
                    }
                    // Searches this child's subtree; if that finds nothing, the loop moves on to
                    // the next sibling.
                    result = GetVisualElement(fel, elementName);
                    if (result != null)
                    {
                        break;
                    }
                }
            }
            return result;
        }
        #endregion
        #region Viewmodel Handle
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            WindowWin32HwdHelper.DisableAutoTopMaximize(this);
            // Data is loaded before the scroll handler is attached and the session is started.
            // StartStopCommand is skipped if it is null.
            this._viewmodel.LoadData();
            this._viewmodel.ScrollToEndEvent += ScrollToEnd;
            this._viewmodel.StartStopCommand?.Execute(this);
        }

        private void SoundSetting_Click(object sender, RoutedEventArgs e)
        {
            this._viewmodel.ChangedUsedOutputDevice();
        }

        /// <summary>
        /// Auto-scrolls only when the view is already at the bottom. With offset 300, viewport 200
        /// and extent 500, 300 + 200 &gt;= 500, so it follows new text. If the user has scrolled up
        /// to offset 100, 300 &lt; 500, so the view stays put.
        /// </summary>
        private void ScrollToEnd(TranslateDisplayMode dispalyMode)
        {
            // The ScrollViewer is found by the name "scrollviewer" inside TextContainer's
            // template; if none is found, nothing happens.
            var scrollViewer = TextContainer.Template.FindName("scrollviewer", TextContainer) as ScrollViewer;
            if (scrollViewer != null && scrollViewer.VerticalOffset + scrollViewer.ViewportHeight >= scrollViewer.ExtentHeight)
            {
                scrollViewer.ScrollToEnd();
            }
        }

        /// <summary>
        /// As a Preview handler, this runs before the toggle button processes the click. When the
        /// microphone input is checked, the view model may refuse to close it; setting Handled then
        /// stops the toggle. If it accepts, the check state is flipped here and the input-change
        /// command runs. When unchecked, the command runs and the click continues normally.
        /// </summary>
        private void VoiceSourceBtn_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (VoiceSourceBtn.IsChecked == true)
            {
                if (!_viewmodel.RequestCloseMicrophoneInput(this))
                {
                    e.Handled = true;
                    return;
                }
                VoiceSourceBtn.IsChecked = !VoiceSourceBtn.IsChecked;
                _viewmodel.VoiceInputChangeCommand.Execute(null);
            }
            else
            {
                _viewmodel.VoiceInputChangeCommand.Execute(null);
            }
        }
        private void Feedback_Click(object sender, RoutedEventArgs e)
        {
            // Records the feedback click, then raises ChangeViewEvent to open the feedback view
            // from this window at LeftTop; nothing happens if the event has no subscribers.
            WELVOROLudp.Instance.Ludp_Setting_FeedbackClick();
            ViewModelManager.Instance.ChangeViewEvent?.Invoke(new ChangeViewEventArgs() { FromView = ViewType.EasyTranslatorWindow, ToView = ViewType.FeedbackSuggestWindow, Placement = EM_Placement.LeftTop });
        }
        #endregion
    }
}
