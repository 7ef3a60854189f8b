/*
 * Shows a window with a scrollable list of tip items built from a CombinedData payload, and
 * forwards the query of a clicked item to the service. GetInstance lazily creates one shared
 * window. Its Loaded handler sizes the window, calls PaintUI and fits the title-bar controls.
 * PaintUI builds one ContentControl per tip from the "singleUnit" template and restores a
 * per-skillId scroll offset kept in static state. Closing is cancelled and the window is hidden
 * instead, and the shared instance is cleared so the next GetInstance call builds a fresh window.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Windows.Foundation;
using System.Windows.Threading;
using Evritra.Voice.Common;
using Evritra.Voice.VoiceViewModel.Common;
using Evritra.Voice.LeHomePresenter.Lib;
using static Evritra.Voice.LeHomePresenter.Service.NavigationService;
using Evritra.Voice.DataModels.UI;

namespace Evritra.Voice.LeHomePresenter.Template
{
    /// <summary>
    /// List3.xaml 的交互逻辑
    /// </summary>
    public partial class List3 : Window
    {
        private static readonly string ClassName = typeof(List3).Name;

        /// <summary>
        /// Shared window. It is set to null in List3_Closing, so after a close GetInstance with
        /// non-null data builds a new one.
        /// </summary>
        private static List3 Instance;
        private static readonly object _sLock = new object();
        /// <summary>
        /// Payload that was last painted. It is static, and TipItemClickButton and CloseWindow read
        /// it, so it must be set by the constructor or PaintUI before they run.
        /// </summary>
        private static CombinedData cDataLocal;

        private string skillId;

        /// <summary>
        /// Last target vertical offset computed by paging or restored by ScrollToOffset. It is
        /// shared across instances.
        /// </summary>
        private static double yp;
        private global::Windows.Foundation.Size ss;

        /// <summary>
        /// Maps skillId to a boxed double vertical offset. It is created once and outlives window
        /// instances; in this class entries are only ever added with 0.
        /// </summary>
        private static Hashtable biasHT;

        // -------------------- 模版列表页面数据模型 --------------------
        public class DataModel : ViewLib.IDataModel
        {
            public string type { get; set; }
            public string backGroundUrl { get; set; }
            public string iconUrl { get; set; }
            public string skillId { get; set; }
            public string[] title { get; set; }
            public string templateTitle { get; set; }
            public int tipCount { get; set; }
            public int itemIndex { get; set; }
            public string[] query { get; set; }
            public string launchMode { get; set; }
            public string templateToken { get; set; }
            public ICommand ClickCommand { get; set; }
        }
        /// <summary>
        /// One list row. PaintUI fills only title, itemIndex and ClickCommand.
        /// </summary>
        public class UnitDataModel : ViewLib.IDataModel
        {
            public string type { get; set; }
            public string backGroundUrl { get; set; }
            public string iconUrl { get; set; }
            public string skillId { get; set; }
            public string title { get; set; }
            public string templateTitle { get; set; }
            public int tipCount { get; set; }
            public int itemIndex { get; set; }
            public string query { get; set; }
            public string launchMode { get; set; }
            public string templateToken { get; set; }
            public ICommand ClickCommand { get; set; }
        }

        public delegate void EnterPage(object vcninfo, object bean, Type pageType);
        public static event EnterPage EEnterPage;

        public delegate void LeavePage(object vcninfo, object bean, Type pageType);
        public static event LeavePage ELeavePage;

        /// <summary>
        /// A null cData returns the current instance, which may be null, without creating one.
        /// Otherwise a double-checked lock creates the window once. An existing window ignores the
        /// new cData here.
        /// </summary>
        public static List3 GetInstance(CombinedData cData)
        {
            if (cData == null)
            {
                return Instance;
            }
            if (Instance == null)
            {
                lock (_sLock)
                {
                    if (Instance == null)
                    {
                        Instance = new List3(cData);
                    }
                }
            }
            return Instance;
        }

        /// <summary>
        /// Removing the size-update handler before adding it stops this instance from being
        /// subscribed twice. List3_Closing removes it again.
        /// </summary>
        private List3(CombinedData cData)
        {
            InitializeComponent();
            cDataLocal = cData;
            if (biasHT == null)
            {
                biasHT = new Hashtable();
            }
            this.Closing += List3_Closing;
            this.MouseMove += List3_MouseMove;
            this.KeyDown += List3_KeyDown;
            this.Loaded += List3_Loaded;

            LeHomeManager.ELVAClientWindowSizeUpdated -= LeHomeManager_ELVAClientWindowSizeUpdated;
            LeHomeManager.ELVAClientWindowSizeUpdated += LeHomeManager_ELVAClientWindowSizeUpdated;
        }

        private void LeHomeManager_ELVAClientWindowSizeUpdated(VoicePanelWindowStatusData voicePanelStatus)
        {
            LeHomeManager.Instance.UpdateWindowParams(voicePanelStatus);
        }

        /// <summary>
        /// Painting with PaintReason.Enter is what raises EEnterPage for this window.
        /// </summary>
        private void List3_Loaded(object sender, RoutedEventArgs e)
        {
            ViewLib.QueryThenSetWindowParams(this, ViewLib.WindowSizeState.MiniSize);
            PaintUI(cDataLocal, ViewLib.PaintReason.Enter);
            AdjustComponentUISize();
        }

        private void List3_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key.Equals(Key.Down) || e.Key.Equals(Key.D))
            {
                List3_NextPage();
            }
            else if (e.Key.Equals(Key.Up) || e.Key.Equals(Key.U))
            {
                List3_PreviousPage();
            }
        }

        /// <summary>
        /// Moves down 100 units unless that would pass ScrollableHeight, and in that case stays
        /// put. For example, offset 250 with ScrollableHeight 300 gives 350, which falls back to
        /// 250, so the last partial step is never taken.
        /// </summary>
        private void List3_NextPage()
        {
            yp = scrollViewer.VerticalOffset + 100;
            if (yp > scrollViewer.ScrollableHeight)
            {
                yp -= 100;
            }
            scrollViewer.ScrollToHorizontalOffset(0);
            scrollViewer.ScrollToVerticalOffset(yp);
        }

        /// <summary>
        /// Moves up 100 units, clamped at the top: offset 60 gives -40, which becomes 0.
        /// </summary>
        private void List3_PreviousPage()
        {
            yp = scrollViewer.VerticalOffset - 100;
            if (yp <= 0)
            {
                yp = 0;
            }
            scrollViewer.ScrollToHorizontalOffset(0);
            scrollViewer.ScrollToVerticalOffset(yp);
        }

        /// <summary>
        /// The first time a skillId is seen, it is recorded with offset 0 and the list scrolls to
        /// the top. Later paints scroll to the stored offset. A null skillId makes Hashtable.Add
        /// throw, and PaintUI catches that.
        /// </summary>
        private void ScrollToOffset()
        {
            if (!biasHT.Contains(this.skillId))
            {
                double temp = 0;
                biasHT.Add(this.skillId, temp);
                scrollViewer.ScrollToHorizontalOffset(0);
                scrollViewer.ScrollToVerticalOffset(0);
            }
            else
            {
                yp = (double)biasHT[this.skillId];
                scrollViewer.ScrollToHorizontalOffset(0);
                scrollViewer.ScrollToVerticalOffset(yp);
            }
        }

        private void _AdjustComponentUISize_Mini()
        {
            ViewLib.ChangeCommonUISize(ViewLib.WindowSizeState.MiniSize,
                                       this.winControlPanel,
                                       this.minButton,
                                       this.sizeButton,
                                       this.closeButton,
                                       this.titleTB);
        }

        private void _AdjustComponentUISize_Normal()
        {
            ViewLib.ChangeCommonUISize(ViewLib.WindowSizeState.NormalSize,
                                       this.winControlPanel,
                                       this.minButton,
                                       this.sizeButton,
                                       this.closeButton,
                                       this.titleTB);
        }

        /// <summary>
        /// Windows at least as wide as the ViewLib threshold get normal-size controls; narrower
        /// ones get mini-size controls.
        /// </summary>
        private void AdjustComponentUISize()
        {
            if (this.ActualWidth >= ViewLib.GetThresholdOfWindowSize())
            {
                _AdjustComponentUISize_Normal();
            }
            else
            {
                _AdjustComponentUISize_Mini();
            }
        }

        /// <summary>
        /// Does nothing if cData.dataModel is not a DataModel. Any exception is logged and not
        /// rethrown, so a failure partway leaves whatever rows were already added.
        /// </summary>
        private void PaintUI(CombinedData cData, ViewLib.PaintReason reason)
        {
            DataModel dataModel = cData.dataModel as DataModel;
            try
            {
                if (dataModel != null)
                {
                    cDataLocal = cData;

                    // Background
                    ViewLib.ApplyGaussianFilter(ViewLib.GaussianFilterLevel, backgroundImage, dataModel.backGroundUrl, ViewLib.AppWidth, ViewLib.AppHeight);
                    ViewLib.FadeAnimation(backgroundImage, true, ViewLib.LoadFadeInTime);
                    ViewLib.FadeAnimation(BlackMaskImage, false, ViewLib.LoadFadeInTime);

                    // Item
                    stackPanel.Children.Clear();
                    // If tipCount exceeds the length of title, the indexer throws here and the
                    // loop stops early.
                    for (int i = 0; i < dataModel.tipCount; ++i)
                    {
                        UnitDataModel model = new UnitDataModel();
                        model.title = dataModel.title[i];
                        model.itemIndex = i;
                        // TipItemClickButton casts the command parameter to int and uses it as an
                        // index into query.
                        model.ClickCommand = new RelayCommand<object>(TipItemClickButton, o => true);

                        var tmpContentControl = new ContentControl();
                        tmpContentControl.ContentTemplate = this.Resources["singleUnit"] as DataTemplate;
                        tmpContentControl.Content = model;
                        stackPanel.Children.Add(tmpContentControl);
                    }

                    // 模版ID
                    this.skillId = dataModel.skillId;

                    // Title & Misc
                    Logger.Instance.Info(ClassName, "PaintUI", "dataModel.templatTitle: {0}", dataModel.templateTitle);
                    this.DataContext = dataModel;
                    // Must run after skillId is assigned, because the stored offset is looked up
                    // by this.skillId.
                    ScrollToOffset();

                    if (reason == ViewLib.PaintReason.Enter)
                    {
                        // Only entry paints raise EEnterPage; the Refresh paints from the button
                        // handlers do not.
                        EEnterPage?.Invoke(cData.vcnObject, cData.beanData, this.GetType());
                    }
                }
    
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "PaintUI", "Error: " + ex.HResult.ToString("X") + " Message: " + ex.Message);
                Logger.Instance.Error(ClassName, "PaintUI", "StackTrace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Reads query and templateToken from the stored payload, not from the row model. A
        /// parameter that is not an int, or an index past the end of query, throws here without
        /// being caught.
        /// </summary>
        private void TipItemClickButton(object param)
        {
            DataModel dataModel = cDataLocal.dataModel as DataModel;
            int itemIndex = (int)param;
            Logger.Instance.Info(ClassName, "TipItemClickButton",
                             "Button was clicked via RelayCommand(), item index: {0}, templateToken: {1}, query: {2}",
                             itemIndex, dataModel.templateToken, dataModel.query[itemIndex]);
            QueryElementSelectRequestData data = new QueryElementSelectRequestData();
            data.TemplateToken = dataModel.templateToken;
            data.Query = dataModel.query[itemIndex];
            LeHomeManager.Instance.SendMessageToService_QueryElementSelect(data);
        }

        /// <summary>
        /// Dragging with the left button moves the whole window.
        /// </summary>
        private void List3_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }

        private void List3_Closing(object sender, CancelEventArgs e)
        {
            // The close is cancelled, so this window object stays alive but hidden.
            e.Cancel = true;
            Instance = null;
            LeHomeManager.ELVAClientWindowSizeUpdated -= LeHomeManager_ELVAClientWindowSizeUpdated;
            CloseWindow(ViewLib.CloseReason.ByCode);
        }

        private void scrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer scrollViewer = (ScrollViewer)sender;
            // A positive Delta (wheel up) lowers the offset: Delta 120 scrolls up 120 units.
            // Marking the event handled stops the default wheel scrolling from also running.
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
            e.Handled = true;
        }

        /// <summary>
        /// Hides the window and raises ELeavePage. Only a click close also shuts the client, and
        /// closes from List3_Closing use ByCode.
        /// </summary>
        private void CloseWindow(ViewLib.CloseReason reason)
        {
            this.Visibility = Visibility.Hidden;
            ELeavePage?.Invoke(cDataLocal.vcnObject, cDataLocal.beanData, this.GetType());
            if (reason.Equals(ViewLib.CloseReason.ByClick))
            {
                LeHomeManager.Instance.CloseClient();
            }
        }

        /// <summary>
        /// Minimizes, then repaints as a Refresh, so EEnterPage is not raised again.
        /// </summary>
        private void MinButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
            PaintUI(cDataLocal, ViewLib.PaintReason.Refresh);
            AdjustComponentUISize();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow(ViewLib.CloseReason.ByClick);
        }

        /// <summary>
        /// The icon set shows the state being switched to. From MiniSize it becomes the shrink
        /// image and the window goes to NormalSize; from NormalSize it becomes the enlarge image.
        /// </summary>
        private void SizeNutton_Click(object sender, RoutedEventArgs e)
        {
            ViewLib.WindowSizeState state = ViewLib.GetWindowSizeState(this);
            if (state == ViewLib.WindowSizeState.MiniSize)
            {
                sizeButtonImage.Source = new BitmapImage(new Uri("../Assets/windowControl/shrink.png", UriKind.Relative));
            }
            else if (state == ViewLib.WindowSizeState.NormalSize)
            {
                sizeButtonImage.Source = new BitmapImage(new Uri("../Assets/windowControl/enlarge.png", UriKind.Relative));
            }
            ViewLib.QueryThenSetWindowParams(this, ViewLib.GetReversedWindowSizeState(state));

            PaintUI(cDataLocal, ViewLib.PaintReason.Refresh);
            AdjustComponentUISize();
        }
    }
}
