/*
 * Shows a single-instance audio player window that binds a data model carried in the navigation
 * service's combined data and sends its tip query back to the service. GetInstance creates the
 * window once under a lock. Loaded paints with the Enter reason, which blurs and fades in the
 * background and raises EEnterPage. Later data updates from the navigation service, and the
 * minimize and size buttons, repaint with Refresh. Each paint is followed by choosing the mini or
 * normal layout from the window width and raising ERenderFinished. Closing through the close
 * button raises ELeavePage, calls the manager and closes the window, whose Closing handler clears
 * the singleton and unsubscribes from the static events.
 */
namespace Evritra.Voice.LeHomePresenter.Template
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.ComponentModel;
    using System.Windows.Media.Imaging;
    using Evritra.Voice.DataModels.UI;
    using Evritra.Voice.Common;
    using static Lib.ViewLib;
    using UIHelper = Lib.ViewLib;
    using Directive;
    using VoiceViewModel.Common;

    /// <summary>
    /// AudioPlayer2.xaml 的交互逻辑
    /// </summary>
    public partial class AudioPlayer2 : Window
    {
        /// <summary>
        /// Used as the logger source name in TipClick.
        /// </summary>
        private static readonly string ClassName = typeof(AudioPlayer2).Name;
        private static readonly string TAG = "AudioPlayer2";
        /// <summary>
        /// Lock object guarding creation of the singleton in GetInstance.
        /// </summary>
        private static readonly Object _sLock = new Object();
        /// <summary>
        /// The single live window; set by GetInstance and cleared when the window is closing, so a
        /// later call with data builds a new window.
        /// </summary>
        private static AudioPlayer2 Instance;
        /// <summary>
        /// Static page events pass the voice object, the bean data and typeof(AudioPlayer2) to any
        /// subscriber; they are raised from PaintUI on Enter and from CloseWindow.
        /// </summary>
        public delegate void EnterPage(Object vcninfo, Object bean, Type pageType);
        public delegate void LeavePage(Object vcninfo, Object bean, Type pageType);
        public static event EnterPage EEnterPage;
        public static event LeavePage ELeavePage;
        public static event Service.NavigationService.RenderFinished ERenderFinished;
        /// <summary>
        /// An existing window is returned without looking at cData, and a null cData never creates
        /// one and may return null. The double check under _sLock builds at most one window even
        /// when two threads call at once. Data for an already open window arrives through
        /// EAudioPlayer2DataUpdated, not through this call.
        /// </summary>
        public static AudioPlayer2 GetInstance(Service.NavigationService.CombinedData cData)
        {
            if (null == cData)
                return Instance;

            if (null == AudioPlayer2.Instance)
            {
                lock (_sLock)
                {
                    if (null == AudioPlayer2.Instance)
                        AudioPlayer2.Instance = new AudioPlayer2(cData);
                }
            }

            return AudioPlayer2.Instance;
        }

        /// <summary>
        /// Bound as the DataContext; PaintUI overwrites itemIndex and TipClickCommand on every
        /// paint, and the other values come from the navigation data.
        /// </summary>
        public class DataModel : UIHelper.IDataModel
        {
            public string templateTitle { get; set; }
            public string newsTitle { get; set; }
            public string type { get; set; }
            public string tip { get; set; }
            public string query { get; set; }
            public string memo { get; set; }
            public string backGroundUrl { get; set; }
            public string iconUrl { get; set; }
            public string imgUrl { get; set; }
            public string launchMode { get; set; }
            public string templateToken { get; set; }
            public string playBehavior { get; set; }
            public int itemIndex { get; set; }
            public ICommand TipClickCommand { get; set; }
        }

        /// <summary>
        /// Latest combined data; replaced on each data update and reused by the buttons for Refresh
        /// repaints and by CloseWindow for ELeavePage.
        /// </summary>
        private Service.NavigationService.CombinedData cDataLocal;
        public string TemplateToken { get; set; }
        public string TipQuery { get; set; }

        /// <summary>
        /// Private so that windows are made only through GetInstance; handlers are attached before
        /// the window loads, so the first paint happens in Loaded.
        /// </summary>
        private AudioPlayer2(Service.NavigationService.CombinedData cData)
        {
            InitializeComponent();
            this.cDataLocal = cData;
            this.KeyDown += AudioPlayer2_KeyDown;
            this.Closing += AudioPlayer2_Closing;
            this.MouseMove += AudioPlayer2_MouseMove;
            this.Loaded += AudioPlayer2_Loaded;

            // Removing before adding keeps one subscription per handler; the events are static
            // and hold a reference to this window until it unsubscribes when closing.
            Service.NavigationService.EAudioPlayer2DataUpdated -= NavigationService_EAudioPlayer2DataUpdated;
            Service.NavigationService.EAudioPlayer2DataUpdated += NavigationService_EAudioPlayer2DataUpdated;

            LeHomeManager.ELVAClientWindowSizeUpdated -= LeHomeManager_ELVAClientWindowSizeUpdated;
            LeHomeManager.ELVAClientWindowSizeUpdated += LeHomeManager_ELVAClientWindowSizeUpdated;
        }

#pragma warning disable RCS1163, IDE0060
        private void LeHomeManager_ELVAClientWindowSizeUpdated(VoicePanelWindowStatusData voicePanelStatus)
#pragma warning restore RCS1163, IDE0060
        {
        }

        /// <summary>
        /// Order matters: mini window parameters first, then the manager applies the queried voice
        /// panel status, and only then the Enter paint, so the Enter effects and EEnterPage happen
        /// on load.
        /// </summary>
        private void AudioPlayer2_Loaded(object sender, RoutedEventArgs e)
        {
            // 设定窗口状态参数
            UIHelper.QueryThenSetWindowParams(this, UIHelper.WindowSizeState.MiniSize);

            // 从服务获取并设定窗口状态参数
            VoicePanelWindowStatusData voicePanelStatus = LeHomeManager.Instance.QueryVoicePanelStatusResult();
            LeHomeManager.Instance.UpdateWindowParams(voicePanelStatus);

            this.InitUI(cDataLocal, UIHelper.PaintReason.Enter);
        }

        #region adjust ui size

        private void _AdjustComponentUISize_Mini()
        {
            // 窗体会动态切换 "最小", "正常" 两种状态, 每种状态下的组件大小均被锁定, 这样可避免窗口伸缩暴露底部内容. 请调整值以保证各状态下显示效果良好

            // 窗体控制面板
            UIHelper.ChangeCommonUISize(
                UIHelper.WindowSizeState.MiniSize,
                winControlPanel, minButton, sizeButton, closeButton,
                titleTB, titleTB2);

            // The icon image is hidden in mini layout and shown again in normal layout.
            iconUrlImage.Visibility = Visibility.Hidden;
        }

        private void _AdjustComponentUISize_Normal()
        {
            // 窗体控制面板
            UIHelper.ChangeCommonUISize(
                UIHelper.WindowSizeState.NormalSize,
                winControlPanel, minButton, sizeButton, closeButton,
                titleTB, titleTB2);

            iconUrlImage.Visibility = Visibility.Visible;

            // Only the normal layout sets these two font sizes; after a switch back to mini they
            // keep 28 and 41.
            memoTB.FontSize = 28;
            newsTitleTB.FontSize = 41;
        }

        /// <summary>
        /// Below the ViewLib width threshold the mini layout is used; at or above it, the normal
        /// one.
        /// </summary>
        private void AdjustComponentUISize()
        {
            if (this.ActualWidth < UIHelper.GetThresholdOfWindowSize())
            {
                _AdjustComponentUISize_Mini();
            }
            else
            {
                _AdjustComponentUISize_Normal();
            }
        }
        #endregion

#pragma warning disable RCS1163, IDE0060
        /// <summary>
        /// Keeps the new data for later repaints and repaints with Refresh, so the fades and
        /// EEnterPage are not repeated.
        /// </summary>
        private void NavigationService_EAudioPlayer2DataUpdated(Service.NavigationService.CombinedData cData)
#pragma warning restore RCS1163, IDE0060
        {
            cDataLocal = cData;
            InitUI(cData, UIHelper.PaintReason.Refresh);
        }

        /// <summary>
        /// Shared repaint path: bind the data, then lay out components by width, then raise
        /// ERenderFinished with a null argument so listeners know rendering ended.
        /// </summary>
        private void InitUI(Service.NavigationService.CombinedData cData, UIHelper.PaintReason reason)
        {
            this.PaintUI(cData, reason);
            AdjustComponentUISize();

            // raise rendering finished signal
            ERenderFinished?.Invoke(null);
        }

        #region key press handling

        private void AudioPlayer2_KeyDown(object sender, KeyEventArgs e)
        {
            // Only D5 acts; the Right/R and Left/L branches do nothing.
            if (e.Key.Equals(Key.Right) || e.Key.Equals(Key.R))
            {
            }
            else if (e.Key.Equals(Key.Left) || e.Key.Equals(Key.L))
            {
            }
            else if(e.Key.Equals(Key.D5))
            {
                TipClick();
            }
        }

        #endregion

        private void PaintUI(Service.NavigationService.CombinedData cData, UIHelper.PaintReason reason)
        {
            // Requires cData.dataModel to be an AudioPlayer2.DataModel; with any other type li is
            // null and the next line throws.
            DataModel li = cData.dataModel as DataModel;
            li.itemIndex = 0;
            // A new command on each paint that can always execute, so the bound tip button reaches
            // ClickTipButton.
            li.TipClickCommand = new RelayCommand<object>(ClickTipButton, (object o) => { return true; });

            // Cached so that TipClick sends the token and query of the most recently painted data.
            TemplateToken = li.templateToken;
            TipQuery = li.query;
            UIHelper.GetWindowSizeState(this);

            // Set after the command is filled in, so bindings see it.
            this.DataContext = li;

            // Only the Enter paint applies the blurred background, the fades and EEnterPage;
            // Refresh paints only rebind.
            if (UIHelper.PaintReason.Enter == reason)
            {
                UIHelper.ApplyGaussianFilter(UIHelper.GaussianFilterLevel, backgroundImage, li.backGroundUrl, UIHelper.AppWidth, UIHelper.AppHeight);

                UIHelper.FadeAnimation(backgroundImage, true, UIHelper.LoadFadeInTime);
                UIHelper.FadeAnimation(BlackMaskImage, false, UIHelper.LoadFadeInTime);

                // fire event of Entering window
                EEnterPage?.Invoke(cData.vcnObject, cData.beanData, typeof(AudioPlayer2));
            }
        }

        // RelayCommand related
        private void ClickTipButton(object param)
        {
            TipClick();
        }

        /// <summary>
        /// Builds an element-select request from the cached token and query and sends it through
        /// the manager; shared by the tip command and the D5 key.
        /// </summary>
        private void TipClick()
        {
            Logger.Instance.Info(ClassName, "ClickItemButton", "Tip was clicked via RelayCommand(), TemplateToken: {0}, TipQuery: {1}", TemplateToken, TipQuery);
            QueryElementSelectRequestData payload = new QueryElementSelectRequestData();
            payload.TemplateToken = TemplateToken;
            payload.Query = TipQuery;
            LeHomeManager.Instance.SendMessageToService_QueryElementSelect(payload);
        }

        private void AudioPlayer2_MouseMove(object sender, MouseEventArgs e)
        {
            //拖动窗口时，拖动语音助手
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove moves the window while the left button is held.
                this.DragMove();
            }
        }

        /// <summary>
        /// Once the native window exists, removes its icon and disables maximize, which leaves size
        /// changes to the size button.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            IconHelper.RemoveIcon(this);
            WindowHelper.DisableMaximize(this);
        }

        /// <summary>
        /// Runs on every close; clearing Instance lets GetInstance build a new window, and removing
        /// both static handlers drops their references to this window.
        /// </summary>
        private void AudioPlayer2_Closing(object sender, CancelEventArgs e)
        {
            AudioPlayer2.Instance = null;

            Service.NavigationService.EAudioPlayer2DataUpdated -= NavigationService_EAudioPlayer2DataUpdated;
            LeHomeManager.ELVAClientWindowSizeUpdated -= LeHomeManager_ELVAClientWindowSizeUpdated;
        }

        /// <summary>
        /// For every reason, raises ELeavePage with the last data and calls TextSpeedStop; only
        /// ByClick also closes the client and calls DirMgr's OnAudioStopPlayer. Close then runs the
        /// Closing handler.
        /// </summary>
        private void CloseWindow(UIHelper.CloseReason reason)
        {
            // fire event of Leaving window
            ELeavePage?.Invoke(cDataLocal.vcnObject, cDataLocal.beanData, typeof(AudioPlayer2));

            LeHomeManager.Instance.TextSpeedStop();

            if (UIHelper.CloseReason.ByClick == reason)
            {
                LeHomeManager.Instance.CloseClient();

                DirMgr.Instance.OnAudioStopPlayer(null, null);
            }

            //CLOSE the window
            this.Close();
        }

        /// <summary>
        /// Minimizes, then repaints with Refresh.
        /// </summary>
        private void MinButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
            InitUI(cDataLocal, UIHelper.PaintReason.Refresh);
        }

        /// <summary>
        /// The button icon shows the state being switched to: from mini it shows shrink, from
        /// normal it shows enlarge. The reversed state's window parameters are then applied and the
        /// repaint picks the layout again by width.
        /// </summary>
        private void SizeNutton_Click(object sender, RoutedEventArgs e)
        {
            // 检查当前窗口状态
            UIHelper.WindowSizeState preStatus = UIHelper.GetWindowSizeState(this);
            if (UIHelper.WindowSizeState.MiniSize == preStatus)
            {
                // 图片内容反转: 最小化 --> 最大化
                this.sizeButtonImage.Source = new BitmapImage(new Uri(@"../Assets/windowControl/shrink.png", UriKind.Relative));
            }
            else if (UIHelper.WindowSizeState.NormalSize == preStatus)
            {
                // 图片内容反转: 最大化 --> 最小化
                this.sizeButtonImage.Source = new BitmapImage(new Uri(@"../Assets/windowControl/enlarge.png", UriKind.Relative));
            }

            UIHelper.WindowSizeState switchStatus = UIHelper.GetReversedWindowSizeState(preStatus);
            UIHelper.QueryThenSetWindowParams(this, switchStatus);

            InitUI(cDataLocal, UIHelper.PaintReason.Refresh);
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow(UIHelper.CloseReason.ByClick);
        }

        /// <summary>
        /// Previous and next only post a fixed code through the manager's VSIPost_Helper and differ
        /// only in that code.
        /// </summary>
        private void ButtonPrevious_Click(object sender, RoutedEventArgs e)
        {
            LeHomeManager.Instance.VSIPost_Helper(3019);
        }

        private void ButtonNext_Click(object sender, RoutedEventArgs e)
        {
            LeHomeManager.Instance.VSIPost_Helper(3018);
        }
    }
}
