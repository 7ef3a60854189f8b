/*
 * Shows a single-instance content card window bound to a Body1.DataModel from the navigation
 * service's combined data, which is kept in a static field shared by all instances. Loaded applies
 * mini window parameters, paints with the Enter reason (blurred background, fades, EEnterPage) and
 * picks the mini or normal layout by width. The minimize and size buttons repaint with Refresh.
 * While subscribed, the window forwards voice panel size updates to the manager. Any close is
 * turned into hiding: the singleton is cleared, the size subscription is removed and ELeavePage is
 * raised. The return button navigates to List2 with List2's data.
 */
namespace Evritra.Voice.LeHomePresenter.Template
{
    using System;
    using System.Windows;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    using System.Windows.Input;
    using System.ComponentModel;
    using Evritra.Voice.DataModels.UI;
    using Evritra.Voice.Common;
    using static Lib.ViewLib;
    using UIHelper = Lib.ViewLib;

    /// <summary>
    /// Body1.xaml 的交互逻辑
    /// </summary>
    public partial class Body1 : Window
    {
        /// <summary>
        /// Static page events pass the voice object, the bean data and typeof(Body1); raised from
        /// PaintUI on Enter and from CloseWindow.
        /// </summary>
        public delegate void EnterPage(Object vcninfo, Object bean, Type pageType);
        public delegate void LeavePage(Object vcninfo, Object bean, Type pageType);
        public static event EnterPage EEnterPage;
        public static event LeavePage ELeavePage;

        private static readonly Object _sLock = new Object();
        private static Body1 Instance;
        /// <summary>
        /// An existing window is returned whatever cData holds, and a null cData never creates one
        /// and may return null. Double-checked locking on _sLock builds at most one window.
        /// </summary>
        public static Body1 GetInstance(Service.NavigationService.CombinedData cData)
        {
            if (null == cData)
                return Body1.Instance;

            if (null == Body1.Instance)
            {
                lock (_sLock)
                {
                    if (null == Body1.Instance)
                        Body1.Instance = new Body1(cData);
                }
            }

            return Body1.Instance;
        }

        // 辅助全局变量
        static private Service.NavigationService.CombinedData cDataLocal = null;

        private static readonly string ClassName = typeof(Body1).Name;

        /// <summary>
        /// Bound as the DataContext; nothing in this class changes its values.
        /// </summary>
        public class DataModel : UIHelper.IDataModel
        {
            // 标识类型: ContentCardV3
            public string type { get; set; }
            // 子标题1
            public string subTitle1 { get; set; }
            // 条目主标题
            public string itemTitle { get; set; }
            // 模板主标题
            public string templateTitle { get; set; }
            // 备注
            public string memo { get; set; }
            // 背景图链接
            public string backGroundUrl { get; set; }
            // 插入图片链接
            public string imgUrl { get; set; }
            // Launch mode, [click, playerClick, auto]
            public string launchMode { get; set; }
            // The value what will be reported when UI event occurs
            public string templateToken { get; set; }
            // 服务ID, 根据服务ID里确定是哪个服务，是选播Lenovo.Foreign.ReadAlong，还是其它(Evritra.Foreign.ReadAloud)
            public string skillId { get; set; }
        }

        /// <summary>
        /// Stores the data and subscribes to panel size updates, removing the handler first so
        /// there is only one subscription.
        /// </summary>
        private Body1(Service.NavigationService.CombinedData cData)
        {
            InitializeComponent();
            cDataLocal = cData;
            this.Closing += Body1_Closing;
            this.MouseMove += Body1_MouseMove;
            this.Loaded += Body1_Loaded;

            LeHomeManager.ELVAClientWindowSizeUpdated -= LeHomeManager_ELVAClientWindowSizeUpdated;
            LeHomeManager.ELVAClientWindowSizeUpdated += LeHomeManager_ELVAClientWindowSizeUpdated;
        }

#pragma warning disable RCS1163, IDE0060
        private void LeHomeManager_ELVAClientWindowSizeUpdated(VoicePanelWindowStatusData voicePanelStatus)
#pragma warning restore RCS1163, IDE0060
        {
            // Forwards every panel size update to the manager while this window is subscribed,
            // until it is closed and hidden.
            LeHomeManager.Instance.UpdateWindowParams(voicePanelStatus);
        }

        /// <summary>
        /// Mini window parameters first, then the Enter paint, then the layout by width; the Enter
        /// effects run on each load.
        /// </summary>
        private void Body1_Loaded(object sender, RoutedEventArgs e)
        {
            // 设定窗口状态参数
            UIHelper.QueryThenSetWindowParams(this, UIHelper.WindowSizeState.MiniSize);
            PaintUI(cDataLocal, UIHelper.PaintReason.Enter);
            AdjustComponentUISize();
        }

        #region adjust ui size

        private void _AdjustComponentUISize_Mini()
        {
            // 窗体会动态切换 "最小", "正常" 两种状态, 每种状态下的组件大小均被锁定, 这样可避免窗口伸缩暴露底部内容. 请调整值以保证各状态下显示效果良好

            // 窗体控制面板
            UIHelper.ChangeCommonUISize(
                UIHelper.WindowSizeState.MiniSize,
                winControlPanel, minButton, sizeButton, closeButton,
                this.titleTB, null);

            // 返回箭头
            this.ReturnButton.Height = 114.99999999999999;
            // The mini layout sets larger sizes than normal: return icon 52.9×92 against 23×40,
            // item title 80 against 50, subtitle 60 against 36, memo 70 against 44.
            this.returnIcon.Width = 52.9;
            this.returnIcon.Height = 92;
            this.itemTitleTB.FontSize = 80;
            this.subtitle1TB.FontSize = 60;
            this.memoTB.FontSize = 70;
        }

        private void _AdjustComponentUISize_Normal()
        {
            // 窗体控制面板
            UIHelper.ChangeCommonUISize(
                UIHelper.WindowSizeState.NormalSize,
                winControlPanel, minButton, sizeButton, closeButton,
                this.titleTB, null);

            // 返回箭头
            this.ReturnButton.Height = 50;
            this.returnIcon.Width = 23;
            this.returnIcon.Height = 40;
            this.itemTitleTB.FontSize = 50;
            this.subtitle1TB.FontSize = 36;
            this.memoTB.FontSize = 44;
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

        /// <summary>
        /// DragMove moves the window while the left button is held.
        /// </summary>
        private void Body1_MouseMove(object sender, MouseEventArgs e)
        {
            //拖动窗口时，拖动语音助手
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Removes the window icon once the native window exists.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            IconHelper.RemoveIcon(this);
        }

        /// <summary>
        /// Every close is cancelled, so the window stays alive but hidden, and Instance is cleared
        /// so that the next GetInstance with data builds a new window. This path passes ByCode, so
        /// the client is not closed.
        /// </summary>
        private void Body1_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;
            Body1.Instance = null;

            CloseWindow(UIHelper.CloseReason.ByCode);
        }

        /// <summary>
        /// Hides instead of closing, clears the singleton and stops forwarding size updates, then
        /// raises ELeavePage with the shared data and calls TextSpeedStop; only ByClick also closes
        /// the client.
        /// </summary>
        private void CloseWindow(UIHelper.CloseReason reason)
        {
            this.Visibility = Visibility.Hidden;
            Body1.Instance = null;
            LeHomeManager.ELVAClientWindowSizeUpdated -= LeHomeManager_ELVAClientWindowSizeUpdated;

            // fire event of Leaving window
            ELeavePage?.Invoke(cDataLocal.vcnObject, cDataLocal.beanData, typeof(Body1));

            LeHomeManager.Instance.TextSpeedStop();

            if (UIHelper.CloseReason.ByClick == reason)
            {
                LeHomeManager.Instance.CloseClient();
            }
        }

        #region paint ui

        /// <summary>
        /// Paint entire UI
        /// </summary>
        private void PaintUI(Service.NavigationService.CombinedData cData, UIHelper.PaintReason reason)
        {
            // Requires dataModel to be a Body1.DataModel; with another type li is null, and an
            // Enter paint throws on li.backGroundUrl.
            Body1.DataModel li = cData.dataModel as Body1.DataModel;

            this.DataContext = li;

            // Only the Enter paint applies the blurred background, the fades and EEnterPage;
            // Refresh only rebinds.
            if (UIHelper.PaintReason.Enter == reason)
            {
                // 显示 backgroundImage
                // 此处显示背静图
                UIHelper.ApplyGaussianFilter(UIHelper.GaussianFilterLevel, backgroundImage, li.backGroundUrl, UIHelper.AppWidth, UIHelper.AppHeight);

                UIHelper.FadeAnimation(backgroundImage, true, UIHelper.LoadFadeInTime);
                UIHelper.FadeAnimation(BlackMaskImage, false, UIHelper.LoadFadeInTime);

                // fire event of Entering window
                EEnterPage?.Invoke(cDataLocal.vcnObject, cDataLocal.beanData, typeof(Body1));
            }
        }

        #endregion

        private void ReturnButton_Click(object sender, RoutedEventArgs e)
        {
            // Navigates to the List2 page with the data held in List2's own cDataLocal; this
            // handler does not hide this window.
            Service.NavigationService.GetInstance().NavigateTo("List2", List2.cDataLocal);
        }

        /// <summary>
        /// Minimizes, then repaints with Refresh and picks the layout again.
        /// </summary>
        private void MinButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
            PaintUI(cDataLocal, UIHelper.PaintReason.Refresh);
            AdjustComponentUISize();
        }

        /// <summary>
        /// The button icon shows the state being switched to: from mini it shows shrink, from
        /// normal it shows enlarge. The reversed window parameters are applied, then the window
        /// repaints and picks the layout by width.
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
            PaintUI(cDataLocal, UIHelper.PaintReason.Refresh);
            AdjustComponentUISize();
        }

        /// <summary>
        /// The close button passes ByClick, the only path here that closes the client.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow(UIHelper.CloseReason.ByClick);
        }
    }
}
