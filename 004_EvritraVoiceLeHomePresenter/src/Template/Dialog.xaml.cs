/*
 * Shows a two-person chat dialog in a WPF window that exists once at a time, created by
 * GetInstance from a CombinedData. On Loaded it switches to mini size, paints a blurred background
 * and two speech bubbles from the data's DataModel, and raises EEnterPage. The minimise and size
 * buttons repaint the same stored data with the Refresh reason, which rebuilds the bubbles only
 * when actionType is "Replace". Closing is cancelled and turned into hiding plus ELeavePage, and
 * Instance is cleared so the next GetInstance with data builds a new window.
 */
using Evritra.Voice.Common;
using Evritra.Voice.DataModels.UI;
using Evritra.Voice.LeHomePresenter.Lib;
using static Evritra.Voice.LeHomePresenter.Service.NavigationService;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evritra.Voice.LeHomePresenter.Template
{
    /// <summary>
    /// Dialog.xaml 的交互逻辑
    /// </summary>
    public partial class Dialog : Window
    {
        /// <summary>
        /// Data for one dialog. PaintUI reads the two-entry arrays, where index 0 and 1 are the two
        /// bubbles and site holds "R" or "L". It fills the _R and _L properties on a copy for the
        /// bubble templates.
        /// </summary>
        public class DataModel : ViewLib.IDataModel
        {
            public string type { get; set; }
            public string backGroundUrl { get; set; }
            public string actionType { get; set; }

            public string[] headImgUrl { get; set; }

            public string headImgUrl_R { get; set; }

            public string headImgUrl_L { get; set; }

            public string[] dialogText { get; set; }

            public string dialogText_R { get; set; }

            public string dialogText_L { get; set; }

            public string[] site { get; set; }

            public string site_R { get; set; }

            public string site_L { get; set; }

            public string skillId { get; set; }

            public string[] title { get; set; }

            public string templateTitle { get; set; }

            public string launchMode { get; set; }

            public string templateToken { get; set; }
        }

        private static readonly string TAG = "Dialog";
        private static readonly string ClassName = typeof(Dialog).Name;

        /// <summary>
        /// The single shared window. Dialog_Closing sets it back to null.
        /// </summary>
        private static Dialog Instance = null;
        /// <summary>
        /// The data given at construction. Every repaint uses it, and so do the enter and leave
        /// events.
        /// </summary>
        private CombinedData cDataLocal;

        #region [ notify page status changed ]
        public delegate void EnterPage(object vcninfo, object bean, Type pageType);
        public delegate void LeavePage(object vcninfo, object bean, Type pageType);
        /// <summary>
        /// Both events are static, so subscribers stay attached across instances. They receive the
        /// stored vcnObject, beanData and typeof(Dialog).
        /// </summary>
        public static event EnterPage EEnterPage;
        public static event LeavePage ELeavePage;
        #endregion
        private static readonly object _sLock = new object();
        /// <summary>
        /// A null cData returns the current instance, which may be null, and never creates one.
        /// Otherwise a double-checked lock builds the window once. A later call with different data
        /// returns the existing window still holding its first data.
        /// </summary>
        public static Dialog GetInstance(CombinedData cData)
        {
            if (cData is null)
            {
                return Instance;
            }

            if (Instance is null)
            {
                lock (_sLock)
                {
                    if (Instance is null)
                    {
                        Instance = new Dialog(cData);
                    }
                }
            }
            return Instance;
        }




        DataModel dataModel = new DataModel();


        /// <summary>
        /// Private, so windows are only made through GetInstance.
        /// </summary>
        private Dialog(CombinedData cData)
        {
            InitializeComponent();
            cDataLocal = cData;
            Closing += Dialog_Closing;
            MouseMove += Dialog_MouseMove;
            Loaded += Dialog_Loaded;

            // Removing before adding keeps this instance's handler from being attached twice.
            // Closing removes it again.
            LeHomeManager.ELVAClientWindowSizeUpdated -= LeHomeManager_ELVAClientWindowSizeUpdated;
            LeHomeManager.ELVAClientWindowSizeUpdated += LeHomeManager_ELVAClientWindowSizeUpdated;
        }

        /// <summary>
        /// Forwards the voice panel's size status to the manager.
        /// </summary>
        private void LeHomeManager_ELVAClientWindowSizeUpdated(VoicePanelWindowStatusData voicePanelStatus)
        {
            LeHomeManager.Instance.UpdateWindowParams(voicePanelStatus);
        }

        /// <summary>
        /// The mini size is applied before painting, so the component sizing afterwards reads the
        /// new ActualWidth.
        /// </summary>
        private void Dialog_Loaded(object sender, RoutedEventArgs e)
        {
            ViewLib.QueryThenSetWindowParams(this, ViewLib.WindowSizeState.MiniSize);
            PaintUI(cDataLocal, ViewLib.PaintReason.Enter);
            AdjustComponentUISize();
        }

        private void _AdjustComponentUISize_Mini()
        {
            ViewLib.ChangeCommonUISize(ViewLib.WindowSizeState.MiniSize, winControlPanel, minButton, sizeButton, closeButton);
        }
        private void _AdjustComponentUISize_Normal()
        {
            ViewLib.ChangeCommonUISize(ViewLib.WindowSizeState.NormalSize, winControlPanel, minButton, sizeButton, closeButton);
        }

        /// <summary>
        /// Widths below the ViewLib threshold get the mini control sizes. The threshold itself and
        /// larger widths get the normal sizes.
        /// </summary>
        private void AdjustComponentUISize()
        {
            if (ActualWidth < ViewLib.GetThresholdOfWindowSize())
            {
                _AdjustComponentUISize_Mini();
            }
            else
            {
                _AdjustComponentUISize_Normal();
            }
        }

        /// <summary>
        /// Lets the user drag the window by holding the left button anywhere on it.
        /// </summary>
        private void Dialog_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            // 去除窗口图标
            ViewLib.IconHelper.RemoveIcon(this);
        }

        private void Dialog_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

            // Cancelling keeps the window object alive, and CloseWindow hides it instead.
            e.Cancel = true;
            Instance = null;
            LeHomeManager.ELVAClientWindowSizeUpdated -= LeHomeManager_ELVAClientWindowSizeUpdated;
            CloseWindow(ViewLib.CloseReason.ByCode);
        }

        /// <summary>
        /// Hides the window, raises ELeavePage and stops text speech. Only a click also closes the
        /// client.
        /// </summary>
        private void CloseWindow(ViewLib.CloseReason reason)
        {
            Visibility = Visibility.Hidden;
            ELeavePage?.Invoke(cDataLocal.vcnObject, cDataLocal.beanData, typeof(Dialog));
            LeHomeManager.Instance.TextSpeedStop();
            if (reason == ViewLib.CloseReason.ByClick)
            {
                LeHomeManager.Instance.CloseClient();
            }
        }

        #region windows controls
        /// <summary>
        /// Builds the bubbles and binds the window. An Enter paint also loads the background and
        /// raises EEnterPage at the end. Any exception is logged, and bubbles already added stay on
        /// the panel.
        /// </summary>
        private void PaintUI(CombinedData cData, ViewLib.PaintReason reason)
        {
            // If the data is not a DataModel, nothing is painted and no event fires.
            DataModel _dataModel = cData.dataModel as DataModel;
            try
            {
                if (_dataModel != null)
                {
                    if (reason == ViewLib.PaintReason.Enter)
                    {
                        ViewLib.ApplyGaussianFilter(ViewLib.GaussianFilterLevel, backgroundImage, _dataModel.backGroundUrl, ViewLib.AppWidth, ViewLib.AppHeight);
                        ViewLib.FadeAnimation(backgroundImage, true, ViewLib.LoadFadeInTime);
                        ViewLib.FadeAnimation(BlackMaskImage, false, ViewLib.LoadFadeInTime);
                    }
                    // Each array needs at least two entries, and actionType must not be null.
                    // Otherwise the exception is caught below and logged.
                    DataModel _dataModel1 = new DataModel();
                    _dataModel1.site = new string[2];
                    _dataModel1.dialogText = new string[2];
                    _dataModel1.headImgUrl = new string[2];
                    _dataModel1.site[0] = _dataModel.site[0];
                    _dataModel1.site[1] = _dataModel.site[1];
                    _dataModel1.dialogText[0] = _dataModel.dialogText[0];
                    _dataModel1.dialogText[1] = _dataModel.dialogText[1];
                    _dataModel1.headImgUrl[0] = _dataModel.headImgUrl[0];
                    _dataModel1.headImgUrl[1] = _dataModel.headImgUrl[1];
                    _dataModel1.backGroundUrl = _dataModel.backGroundUrl;
                    _dataModel1.actionType = _dataModel.actionType;
                    // add Clear 信息
                    if (_dataModel1.actionType.Equals("Replace"))
                    {
                        stackPanel.Children.Clear();
                    }
                    // Two bubbles are added on entering, and again on a refresh only when Replace
                    // has cleared the panel. Entries past index 1 are ignored.
                    for (int i = 0; i < 2 && (reason == ViewLib.PaintReason.Enter || _dataModel1.actionType.Equals("Replace")); i++)
                    {

                        // Each bubble gets its own ContentControl.
                        ContentControl contentControl = new ContentControl();

                        // A site that is neither "R" nor "L" leaves the template unset, but the
                        // control is still added.
                        if (_dataModel1.site[i].Equals("R"))
                        {
                            // set model to right listview's item
                            _dataModel1.headImgUrl_R = _dataModel1.headImgUrl[i];
                            _dataModel1.dialogText_R = _dataModel1.dialogText[i];

                            contentControl.ContentTemplate = this.Resources["singleUnitRight"] as DataTemplate;

                        }
                        else if (_dataModel1.site[i].Equals("L"))
                        {
                            // set model to left listview's item
                            _dataModel1.headImgUrl_L = _dataModel1.headImgUrl[i];
                            _dataModel1.dialogText_L = _dataModel1.dialogText[i];

                            contentControl.ContentTemplate = this.Resources["singleUnitLeft"] as DataTemplate;

                        }
                        // Both bubbles share this one copy as content. With one "R" and one "L"
                        // entry, the right and left properties each hold one bubble's values.
                        contentControl.Content = _dataModel1;

                        // add to unitStackPanel
                        stackPanel.Children.Add(contentControl);
                    }
                    Logger.Instance.Info(ClassName, "PaintUI", "dataModel.templatTitle: {0}", _dataModel.templateTitle);
                    ViewLib.GetWindowSizeState(this);
                    // The window binds to the original model, not to the copy.
                    this.DataContext = _dataModel;
                    // The layout is updated first so the scroll extent includes the new bubbles.
                    // MaxValue then scrolls to the bottom.
                    scrollViewer.UpdateLayout();
                    scrollViewer.ScrollToVerticalOffset(Double.MaxValue);
                    if (reason == ViewLib.PaintReason.Enter)
                    {
                        // Raised only on the first paint, not on refreshes.
                        EEnterPage?.Invoke(cDataLocal.vcnObject, cDataLocal.beanData, typeof(Dialog));
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error(ClassName, "LaunchTemplate", "Error: " + e.HResult.ToString("X") + " Message: " + e.Message);
                Logger.Instance.Error(ClassName, "LaunchTemplate", "StackTrace: " + e.StackTrace);
            }
        }



        /// <summary>
        /// Minimises, then repaints with Refresh. The repaint rebuilds bubbles only when actionType
        /// is "Replace".
        /// </summary>
        private void MinButton_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
            PaintUI(cDataLocal, ViewLib.PaintReason.Refresh);
            AdjustComponentUISize();
        }

        private void SizeNutton_Click(object sender, RoutedEventArgs e)
        {
            // The icon shows the action that follows. Going from mini to normal shows shrink, and
            // the reverse shows enlarge.
            ViewLib.WindowSizeState sizeState = ViewLib.GetWindowSizeState(this);
            if (sizeState == ViewLib.WindowSizeState.MiniSize)
            {
                sizeButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../Assets/windowControl/shrink.png", UriKind.Relative));
            }
            else if (sizeState == ViewLib.WindowSizeState.NormalSize)
            {
                sizeButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("../Assets/windowControl/enlarge.png", UriKind.Relative));
            }
            // Switches to the opposite size. The repaint and component sizing then match the new
            // width.
            ViewLib.QueryThenSetWindowParams(this, ViewLib.GetReversedWindowSizeState(sizeState));

            PaintUI(cDataLocal, ViewLib.PaintReason.Refresh);
            AdjustComponentUISize();
        }

        /// <summary>
        /// Calls CloseWindow directly without going through Closing, so Instance and the size
        /// handler are left in place.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow(ViewLib.CloseReason.ByClick);
        }
        #endregion
    }
}
