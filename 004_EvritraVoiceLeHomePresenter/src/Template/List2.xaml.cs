/*
 * Shows a horizontally scrolling row of item cards in one window, built from a CombinedData whose
 * dataModel is a List2.DataModel. GetInstance creates the window. On Loaded and on each
 * EList2DataUpdated, InitUI runs PaintUI, which rebuilds one card per image URL and stores the
 * template, item and refresh tokens. AdjustComponentUISize then shows or hides the replace-all
 * button by window width. Item clicks, tip clicks and replace-all send select requests to
 * LeHomeManager using those stored tokens. The horizontal offset is saved per skillId in a static
 * Hashtable when the window is hidden, and restored on the next paint.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using Evritra.Voice.Common;
using Evritra.Voice.DataModels;
using Evritra.Voice.DataModels.UI;
using Evritra.Voice.VoiceViewModel.Common;
using Evritra.Voice.LeHomePresenter.Lib;
using Evritra.Voice.LeHomePresenter.Service;
using static Evritra.Voice.LeHomePresenter.Lib.ViewLib;
using static Evritra.Voice.LeHomePresenter.Service.NavigationService;

namespace Evritra.Voice.LeHomePresenter.Template
{
    public partial class List2 : Window
    {
        /// <summary>
        /// Incoming card data. imgUrl, itemTitle, memo and itemToken are parallel arrays read with
        /// the same index. PaintUI sizes its loop by imgUrl.Length, so the other three must be at
        /// least that long or the indexing throws inside PaintUI's try.
        /// </summary>
        public class DataModel : IDataModel
        {
            public String type { get; set; }
            public String backGroundUrl { get; set; }
            public String[] imgUrl { get; set; }
            public String[] itemTitle { get; set; }
            public String[] memo { get; set; }
            public String templateTitle { get; set; }
            public String list2_token { get; set; }
            public String btnRefreshToken { get; set; }
            public String tip { get; set; }
            public String query { get; set; }
            public String launchMode { get; set; }
            public String templateToken { get; set; }
            public String skillId { get; set; }
            public String[] itemToken { get; set; }
            public ICommand TipClickCommand { get; set; }
            public int tipIndex { get; set; }
        }

        /// <summary>
        /// Per-card view data for the "singleUnit" template. InitUnitData fills the text, font
        /// sizes, gap and click command, and InitUnitDataSync adds the image URL.
        /// </summary>
        public class UnitDataModel
        {
            public String backGroundUrl { get; set; }
            public String imgUrl { get; set; }
            public String title { get; set; }
            public int titleFontSize { get; set; }
            public String memo { get; set; }
            public int memoFontSize { get; set; }
            public Thickness gap { get; set; }
            public String btnRefresh_token { get; set; }
            public String tip { get; set; }
            public String launchMode { get; set; }
            public int itemIndex { get; set; }
            public ICommand ClickCommand { get; set; }
        }

        /// <summary>
        /// These tokens are copied from the latest data by PaintUI and read later by the click and
        /// replace-all handlers.
        /// </summary>
        private string TemplateToken;
        private string skillId;
        /// <summary>
        /// Indexed by card position, so ElementToken[i] belongs to the card whose itemIndex is i.
        /// </summary>
        private string[] ElementToken;
        private string btnRefreshToken;
        public string TipQuery;

        private static readonly string ClassName = typeof(List2).Name;
        /// <summary>
        /// Latest data shown. It is replaced by the constructor and by InitUI, and the minimize and
        /// resize buttons repaint from it.
        /// </summary>
        public static CombinedData cDataLocal = null;
        private static readonly object _sLock = new object();
        /// <summary>
        /// When true, PaintUI skips the background blur and fades, then clears the flag. InitUI
        /// resets it to false before painting, so only PaintUI calls made outside InitUI (minimize
        /// and resize) can see it set.
        /// </summary>
        private static bool isReplaceAllBtnPressed = false;

        /// <summary>
        /// Maps skillId to the last horizontal scroll offset as a boxed double. It is static, so
        /// offsets outlive a window instance.
        /// </summary>
        private static Hashtable biasHT;

        /// <summary>
        /// Shared scratch offset used by the paging, restore and close paths.
        /// </summary>
        private static double xp;

        // Singleton instance of List2
        private static List2 Instance = null;

        /// <summary>
        /// Raised with the data's vcnObject and beanData and this window's type. Both events start
        /// with an empty delegate, so raising them without subscribers does not throw.
        /// </summary>
        public delegate void EnterPage(object vcninfo, object bean, Type pageType);
        public static event EnterPage EEnterPage = delegate { };

        public delegate void LeavePage(object vcninfo, object bean, Type pageType);
        public static event LeavePage ELeavePage = delegate { };

        /// <summary>
        /// A null cData returns the current instance, which may be null, without creating one. Once
        /// an instance exists, cData is ignored here; new data reaches the window through
        /// EList2DataUpdated instead.
        /// </summary>
        public static List2 GetInstance(CombinedData cData)
        {
            if (null == cData)
            {
                return Instance;
            }

            if (null == Instance)
            {
                lock (_sLock)
                {
                    if (null == Instance)
                    {
                        Instance = new List2(cData);
                    }
                }

            }

            return Instance;
        }

        private List2(CombinedData cData)
        {
            InitializeComponent();

            cDataLocal = cData;

            if (biasHT == null)
            {
                biasHT = new Hashtable();
            }

            KeyDown += new KeyEventHandler(List2_KeyDown);
            Closing += new CancelEventHandler(List2_Closing);
            MouseMove += new MouseEventHandler(List2_MouseMove);
            Loaded += new RoutedEventHandler(List2_Loaded);

            // Removing before adding keeps this handler from being attached twice to the static
            // event.
            NavigationService.EList2DataUpdated -= this.NavigationService_EList2DataUpdated;
            NavigationService.EList2DataUpdated += this.NavigationService_EList2DataUpdated;

            LeHomeManager.ELVAClientWindowSizeUpdated -= LeHomeManager_ELVAClientWindowSizeUpdated;
            LeHomeManager.ELVAClientWindowSizeUpdated += LeHomeManager_ELVAClientWindowSizeUpdated;
        }

        private void LeHomeManager_ELVAClientWindowSizeUpdated(VoicePanelWindowStatusData voicePanelStatus)
        {
            LeHomeManager.Instance.UpdateWindowParams(voicePanelStatus);
        }

        /// <summary>
        /// Sets the mini size before the first paint, so InitUnitData picks the numbered,
        /// small-font layout. Painting with Enter is what raises EEnterPage.
        /// </summary>
        private void List2_Loaded(object sender, RoutedEventArgs e)
        {
            ViewLib.QueryThenSetWindowParams(this, ViewLib.WindowSizeState.MiniSize);

            InitUI(cDataLocal, ViewLib.PaintReason.Enter);
        }

        /// <summary>
        /// Paints first, then sizes the controls, because AdjustComponentUISize may re-enable a
        /// button that PaintUI only fades by opacity.
        /// </summary>
        private void InitUI(CombinedData cData, ViewLib.PaintReason reason)
        {
            isReplaceAllBtnPressed = false;
            cDataLocal = cData;

            PaintUI(cDataLocal, reason);
            AdjustComponentUISize();
        }

        private void _AdjustComponentUISize_Mini()
        {
            ViewLib.ChangeCommonUISize(ViewLib.WindowSizeState.MiniSize, this.winControlPanel, this.minButton, this.sizeButton, this.closeButton, this.titleTB);
            ReplaceAllButton.Visibility = Visibility.Collapsed;
            ReplaceAllButton.IsEnabled = false;
        }

        private void _AdjustComponentUISize_Normal()
        {
            ViewLib.ChangeCommonUISize(ViewLib.WindowSizeState.NormalSize, this.winControlPanel, this.minButton, this.sizeButton, this.closeButton, this.titleTB);
            ReplaceAllButton.Visibility = Visibility.Visible;
            ReplaceAllButton.IsEnabled = true;
        }

        /// <summary>
        /// Below the width threshold, the replace-all button is collapsed and disabled. Otherwise
        /// it is shown and enabled, and its opacity is still set separately by PaintUI from the
        /// refresh token.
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

        private void List2_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            IconHelper.RemoveIcon(this);
        }

        /// <summary>
        /// Right or R pages forward, Left or L pages back, and the top-row 5 key triggers
        /// replace-all. The keyboard path does not set isReplaceAllBtnPressed.
        /// </summary>
        private void List2_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key.Equals(Key.Right) || e.Key.Equals(Key.R))
            {
                List2_NextPage();
                return;
            }
            else if (e.Key.Equals(Key.Left) || e.Key.Equals(Key.L))
            {
                List2_PreviousPage();
                return;
            }
            else if (e.Key.Equals(Key.D5))
            {
                ReplaceAll();
                return;
            }
        }

        /// <summary>
        /// The first time a skillId is seen, it records 0.0 and scrolls to the start. Later it
        /// restores the saved offset. The vertical offset is always reset to 0.
        /// </summary>
        private void ScrollToOffset()
        {
            if (biasHT.Contains(skillId) == false)
            {
                double value = 0.0;

                biasHT.Add(skillId, value);

                scrollViewer.ScrollToHorizontalOffset(0);
                scrollViewer.ScrollToVerticalOffset(0);
            }
            else
            {
                xp = (double)(biasHT[skillId]);
                scrollViewer.ScrollToHorizontalOffset(xp);
                scrollViewer.ScrollToVerticalOffset(0);
            }
        }


        /// <summary>
        /// Steps forward 800 px, but reverts the step when it would pass ScrollableWidth. For
        /// example, with offset 1000 and ScrollableWidth 1500, 1800 exceeds the limit, so the view
        /// stays at 1000 rather than moving to the end.
        /// </summary>
        private void List2_NextPage()
        {
            xp = scrollViewer.HorizontalOffset;

            xp += 800.0;
            if (xp > scrollViewer.ScrollableWidth)
            {
                xp -= 800.0;
            }

            scrollViewer.ScrollToHorizontalOffset(xp);
            scrollViewer.ScrollToVerticalOffset(0);

        }

        /// <summary>
        /// Steps back 800 px and clamps at 0. For example, an offset of 500 gives -300, which
        /// becomes 0.
        /// </summary>
        private void List2_PreviousPage()
        {
            xp = scrollViewer.HorizontalOffset;

            xp -= 800.0;
            if (xp <= 0.0)
            {
                xp = 0.0;
            }

            scrollViewer.ScrollToHorizontalOffset(xp);
            scrollViewer.ScrollToVerticalOffset(0);
        }

        /// <summary>
        /// Repaints with Refresh, so EEnterPage is not raised again for updates.
        /// </summary>
        private void NavigationService_EList2DataUpdated(CombinedData cData)
        {
            InitUI(cData, ViewLib.PaintReason.Refresh);
        }

        /// <summary>
        /// Cancelling keeps the Window object alive; it is only hidden by CloseWindow. Clearing
        /// Instance and unsubscribing the static events means the next GetInstance call with data
        /// builds a fresh window.
        /// </summary>
        private void List2_Closing(object sender, CancelEventArgs e)
        {
            e.Cancel = true;

            Instance = null;
            NavigationService.EList2DataUpdated -= this.NavigationService_EList2DataUpdated;
            LeHomeManager.ELVAClientWindowSizeUpdated -= LeHomeManager_ELVAClientWindowSizeUpdated;
            CloseWindow(ViewLib.CloseReason.ByCode);
        }

        /// <summary>
        /// Hides first, then stores the current offset under skillId so ScrollToOffset can restore
        /// it, then raises ELeavePage with the last painted data.
        /// </summary>
        private void CloseWindow(ViewLib.CloseReason reason)
        {
            Visibility = Visibility.Hidden;

            xp = scrollViewer.HorizontalOffset;
            biasHT[skillId] = xp;
            ELeavePage(cDataLocal.vcnObject, cDataLocal.beanData, this.GetType());

            if (ViewLib.CloseReason.ByClick == reason)
            {
                // As on every other card, the close button closes the client as well; a close made
                // by code (navigation to another card) only hides this window.
                LeHomeManager.Instance.CloseClient();
            }
        }

        private void InitUnitDataSync(DataModel data, ContentControl cc, int i)
        {
            UnitDataModel udm = new UnitDataModel();
            InitUnitData(udm, data, i);
            udm.imgUrl = data.imgUrl[i];
            cc.Content = udm;
        }

        /// <summary>
        /// In mini size, the title is numbered from 1: for i = 0, "Rain" becomes "1. Rain", with
        /// fonts 38 and 22 and a top gap of 25. Normal size keeps the bare title with fonts 64 and
        /// 54 and a gap of 5. The command can always execute and forwards its parameter to
        /// ClickItemButton.
        /// </summary>
        private void InitUnitData(UnitDataModel udm, DataModel data, int i)
        {
            udm.title = data.itemTitle[i];

            if (ViewLib.GetWindowSizeState(this) == ViewLib.WindowSizeState.MiniSize)
            {
                udm.title = (i + 1) + ". " + udm.title;
                udm.titleFontSize = 38;
                udm.memoFontSize = 22;
                udm.gap = new Thickness(0, 25, 0, 0);
            }
            else
            {
                udm.titleFontSize = 64;
                udm.memoFontSize = 54;
                udm.gap = new Thickness(0, 5, 0, 0);
            }

            udm.memo = data.memo[i];
            udm.itemIndex = i;
            udm.ClickCommand = new RelayCommand<object>((param) =>
            {
                ClickItemButton(param);
            }, (o) =>
            {
                return true;
            });
        }

        /// <summary>
        /// Expects param to be a boxed int index into ElementToken. Any other type throws on the
        /// cast.
        /// </summary>
        private void ClickItemButton(object param)
        {
            int index = (int)param;
            Logger.Instance.Info(ClassName, "ClickItemButton", "Button was clicked via RelayCommand(), item index: {0}", index);

            var data = new ElementSelectRequestData();
            data.TemplateToken = TemplateToken;
            data.ElementToken = ElementToken[index];
            LeHomeManager.Instance.SendMessageToService_ElementSelect(data);
        }

        private void PaintUI(CombinedData cData, ViewLib.PaintReason reason)
        {
            // The "as" cast yields null for any other data model type, and then nothing is
            // painted.
            DataModel dm = cData.dataModel as DataModel;

            try
            {
                if (dm != null)
                {
                    if (!isReplaceAllBtnPressed)
                    {
                        ViewLib.ApplyGaussianFilter(ViewLib.GaussianFilterLevel, backgroundImage, dm.backGroundUrl, ViewLib.AppWidth, ViewLib.AppHeight);
                        ViewLib.FadeAnimation(backgroundImage, true, ViewLib.LoadFadeInTime);
                        ViewLib.FadeAnimation(BlackMaskImage, false, ViewLib.LoadFadeInTime);
                    }
                    else
                    {
                        isReplaceAllBtnPressed = false;
                    }

                    int size = dm.imgUrl.Length;
                    ElementToken = new string[size];

                    // Clears the old cards so a repaint replaces rather than appends. An exception
                    // later in the loop leaves the cards built so far.
                    stackPanel.Children.Clear();
                    for (int i = 0; i < size; i++)
                    {
                        ContentControl cc = new ContentControl();
                        cc.ContentTemplate = Resources["singleUnit"] as DataTemplate;
                        InitUnitDataSync(dm, cc, i);
                        // Each card takes 430 px of row width: 400 plus a 30 px right margin.
                        cc.Width = 400;
                        cc.Height = 556;
                        cc.Margin = new Thickness(0, 0, 30, 0);
                        stackPanel.Children.Add(cc);
                        ElementToken[i] = dm.itemToken[i];
                    }
                    TemplateToken = dm.templateToken;
                    skillId = dm.skillId;
                    TipQuery = dm.query;

                    btnRefreshToken = dm.btnRefreshToken;
                    // An empty token only makes the button transparent, but it can still be
                    // clicked. ReplaceAll then does nothing because the token is empty.
                    if (btnRefreshToken.Equals(string.Empty))
                    {
                        ReplaceAllButton.Opacity = 0;
                    }
                    else
                    {
                        ReplaceAllButton.Opacity = 1;
                    }

                    // The window's DataContext gets a separate DataModel carrying only the title,
                    // tip, tip index 0 and tip command. Card data lives in each ContentControl's
                    // Content.
                    DataModel dmSub = new DataModel();
                    dmSub.templateTitle = dm.templateTitle;
                    dmSub.tip = dm.tip;
                    dmSub.tipIndex = 0;
                    dmSub.TipClickCommand = new RelayCommand<object>((param) =>
                    {
                        ClickTipButton(param);
                    }, (o) =>
                    {
                        return true;
                    });
                    DataContext = dmSub;

                    // Runs after the cards are added, so the restored offset applies to the new
                    // row.
                    ScrollToOffset();


                    if (ViewLib.PaintReason.Enter == reason)
                    {
                        EEnterPage(cDataLocal.vcnObject, cDataLocal.beanData, this.GetType());
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is logged with its HResult in hex and then swallowed, so the
                // window keeps whatever state was reached.
                Logger.Instance.Error(ClassName, "PaintUI", "Error: " + e.HResult.ToString("X") + " Message: " + e.Message);
                Logger.Instance.Error(ClassName, "PaintUI", "StackTrace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// The index is only logged. The request carries the current TemplateToken and TipQuery.
        /// </summary>
        private void ClickTipButton(object param)
        {
            int index = (int)param;
            Logger.Instance.Info(ClassName, "List2", "Tip was clicked via RelayCommand(), item index: {0}, TemplateToken: {1}, TipQuery: {2}", index, TemplateToken, TipQuery);

            var data = new QueryElementSelectRequestData();
            data.TemplateToken = TemplateToken;
            data.Query = TipQuery;
            LeHomeManager.Instance.SendMessageToService_QueryElementSelect(data);
        }

        private void ReplaceAll_Click(object sender, RoutedEventArgs e)
        {
            isReplaceAllBtnPressed = true;
            ReplaceAll();
        }

        /// <summary>
        /// Does nothing while btnRefreshToken is null or empty. Otherwise it sends the refresh
        /// token as an element selection.
        /// </summary>
        private void ReplaceAll()
        {
            if (!string.IsNullOrEmpty(btnRefreshToken))
            {
                Logger.Instance.Info(ClassName, "ReplaceAll", "ReplaceAll_Click() invoked. TemplateToken = {0}, btnRefreshToken = {1}", TemplateToken, btnRefreshToken);

                var data = new ElementSelectRequestData();
                data.TemplateToken = TemplateToken;
                data.ElementToken = btnRefreshToken;
                LeHomeManager.Instance.SendMessageToService_ElementSelect(data);
            }
        }

        /// <summary>
        /// Wheel delta moves the row sideways: a Delta of 120 shifts the offset 120 px left.
        /// Marking the event handled stops the default vertical scroll.
        /// </summary>
        private void scrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer scr = (ScrollViewer)sender;
            scr.ScrollToHorizontalOffset(scr.HorizontalOffset - e.Delta);
            e.Handled = true;
        }

        /// <summary>
        /// Minimizes, then repaints from cDataLocal with Refresh and re-checks the width-based
        /// button state.
        /// </summary>
        private void MinButton_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
            PaintUI(cDataLocal, ViewLib.PaintReason.Refresh);
            AdjustComponentUISize();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow(ViewLib.CloseReason.ByClick);
        }

        /// <summary>
        /// The icon is chosen from the state before switching: mini shows the shrink image because
        /// the window is about to become normal. The repaint afterwards re-applies the numbering
        /// and fonts for the new size.
        /// </summary>
        private void SizeNutton_Click(object sender, RoutedEventArgs e)
        {
            ViewLib.WindowSizeState state = ViewLib.GetWindowSizeState(this);
            if (ViewLib.WindowSizeState.MiniSize == state)
            {
                sizeButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"../Assets/windowControl/shrink.png", UriKind.Relative));
            }
            else if (ViewLib.WindowSizeState.NormalSize == state)
            {
                sizeButtonImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"../Assets/windowControl/enlarge.png", UriKind.Relative));
            }

            ViewLib.QueryThenSetWindowParams(this, ViewLib.GetReversedWindowSizeState(state));

            PaintUI(cDataLocal, ViewLib.PaintReason.Refresh);
            AdjustComponentUISize();
        }
    }
}
