/*
 * Shows a list of rows in one borderless window, taken from a CombinedData whose dataModel is a
 * List5.DataModel and reached through GetInstance. On Loaded the window is set to mini size.
 * PaintUI then builds one ContentControl per entry of the model's parallel arrays, each bound to a
 * RowDataModel whose sizes depend on the window size state. Clicking a row or the tip sends a
 * selection message, tagged with the template token, through LeHomeManager. The vertical scroll
 * offset is kept per skillId in a static table that outlives each window: it is saved when the
 * window closes and restored on every paint.
 */
using Evritra.Voice.Common;
using Evritra.Voice.DataModels.UI;
using Evritra.Voice.LeHomePresenter.Lib;
using static Evritra.Voice.LeHomePresenter.Lib.ViewLib;
using static Evritra.Voice.LeHomePresenter.Service.NavigationService;
using Evritra.Voice.VoiceViewModel.Common;
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Evritra.Voice.LeHomePresenter.Template
{
    public partial class List5 : Window
    {
        /// <summary>
        /// Raised through EEnterPage with the vcnObject and beanData of the shown data and
        /// typeof(List5).
        /// </summary>
        public delegate void EnterPage(object vcninfo, object bean, Type pageType);

        public delegate void LeavePage(object vcninfo, object bean, Type pageType);

        /// <summary>
        /// Page data as parallel arrays: entry i of orderNum, title1, title2, imgUrl3 and itemToken
        /// together make row i. The length of orderNum sets the row count, so the other arrays must
        /// be at least that long.
        /// </summary>
        public class DataModel : IDataModel
        {
            public string[] orderNum { get; set; }

            public string[] title1 { get; set; }
            public string[] title2 { get; set; }

            public string[] imgUrl3 { get; set; }

            public string[] itemToken { get; set; }

            public string type { get; set; }
            public string tip { get; set; }
            public string tipQuery { get; set; }
            public string tipTitle { get; set; }

            public string templateTitle { get; set; }

            public string backGroundUrl { get; set; }

            public string iconUrl { get; set; }
            public string skillId { get; set; }

            public string launchMode { get; set; }
            public string templateToken { get; set; }

            public ICommand[] ClickCommand { get; set; }

            public string showButton { get; set; }
             
        }

        /// <summary>
        /// Binding source for one row. InitRowDataSync fills in only the order number, titles,
        /// image, sizes, mask flag, index and click command.
        /// </summary>
        public class RowDataModel
        {
            public string orderNum { get; set; }
            public int orderNumFontSize { get; set; }

            public string title1 { get; set; }
            public int title1FontSize { get; set; }

            public string title2 { get; set; }
            public int title2FontSize { get; set; }

            public string imgUrl3 { get; set; }
            public int imgUrl3Size { get; set; }

            /// <summary>
            /// Set to 70 in normal size and 105 in any other size state.
            /// </summary>
            public int heightOfUnit { get; set; }

            public string itemToken { get; set; }

            public string tip { get; set; }
            public string tipQuery { get; set; }
            public string tipTitle { get; set; }

            public string templateTitle { get; set; }

            public string backGroundUrl { get; set; }

            public string iconUrl { get; set; }

            public string launchMode { get; set; }

            public int itemIndex { get; set; }

            public string templateToken { get; set; }

            public bool maskEnabled { get; set; }

            public ICommand ClickCommand { get; set; }
        }

        private static readonly string ClassName = typeof(List5).Name;
        private string TemplateToken;
        private string[] itemToken;
        /// <summary>
        /// Guards only the creation of Instance in GetInstance.
        /// </summary>
        private static readonly object _sLock = new object();
        private string skillId;
        private string TipQuery;
        private int totalItemCount;
        private static List5 Instance;
        public static event EnterPage EEnterPage;

        public static event LeavePage ELeavePage;

        /// <summary>
        /// Returns the single window, creating it on the first call with non-null data under a
        /// double-checked lock. A null argument never creates a window and may return null. Once an
        /// instance exists, later data is ignored here, because only the constructor sets
        /// cDataLocal.
        /// </summary>
        public static List5 GetInstance(CombinedData cData)
        {
            if (cData == null)
                return Instance;
            if (Instance == null)
            {
                lock (_sLock)
                {
                    if (Instance == null)
                        Instance = new List5(cData);
                }
            }
            return Instance;
        }

        /// <summary>
        /// Data the current window paints from, shared by all instances.
        /// </summary>
        private static CombinedData cDataLocal = null;
        /// <summary>
        /// Maps each skillId to its saved vertical scroll offset; it is static, so offsets survive
        /// a new window.
        /// </summary>
        private static Hashtable biasHT = null;
        /// <summary>
        /// Last offset read from or written to biasHT.
        /// </summary>
        private static double yp = 0;

        /// <summary>
        /// Hooks the window events. Painting waits for Loaded, so building the rows sees the size
        /// set there.
        /// </summary>
        private List5(CombinedData cData)
        {
            InitializeComponent();
            cDataLocal = cData;
            if (biasHT == null)
            {
                biasHT = new Hashtable();
            }
            this.Closing += List5_Closing;
            this.MouseMove += List5_MouseMove;
            this.Loaded += List5_Loaded;
            // Removing before adding keeps this instance's handler on the size event at most once;
            // List5_Closing removes it again.
            LeHomeManager.ELVAClientWindowSizeUpdated -= LeHomeManager_ELVAClientWindowSizeUpdated;
            LeHomeManager.ELVAClientWindowSizeUpdated += LeHomeManager_ELVAClientWindowSizeUpdated;
        }

        private void LeHomeManager_ELVAClientWindowSizeUpdated(VoicePanelWindowStatusData voicePanelStatus)
        {
            LeHomeManager.Instance.UpdateWindowParams(voicePanelStatus);
        }

        /// <summary>
        /// The mini size is applied before painting because InitRowDataSync reads the size state to
        /// choose font and image sizes.
        /// </summary>
        private void List5_Loaded(object sender, RoutedEventArgs e)
        {
            ViewLib.QueryThenSetWindowParams(this, ViewLib.WindowSizeState.MiniSize);
            PaintUI(cDataLocal,ViewLib.PaintReason.Enter);
            AdjustComponentUISize();
        }

        private void _AdjustComponentUISize_Mini()
        {
            ViewLib.ChangeCommonUISize(ViewLib.WindowSizeState.MiniSize, winControlPanel, minButton,sizeButton, closeButton, titleTB);
        }

        private void _AdjustComponentUISize_Normal()
        {
            ViewLib.ChangeCommonUISize(ViewLib.WindowSizeState.NormalSize, winControlPanel, minButton, sizeButton, closeButton, titleTB);
        }


        /// <summary>
        /// Chooses the window-control layout from the real width: the mini layout below ViewLib's
        /// threshold, otherwise the normal one.
        /// </summary>
        private void AdjustComponentUISize()
        {
            if (this.ActualWidth < ViewLib.GetThresholdOfWindowSize())
            {
                _AdjustComponentUISize_Mini();
            }
            else
            {
                _AdjustComponentUISize_Normal();
            }
        }

        /// <summary>
        /// Dragging with the left button anywhere on the window moves it.
        /// </summary>
        private void List5_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// Restores the offset saved for the current skillId, and always resets the horizontal
        /// offset to 0. For example, if CloseWindow stored 240 for a skill, the next paint with
        /// that skillId scrolls to 240.
        /// </summary>
        private void ScrollToOffset()
        {
            //Here we add offsetY automatically to record and save user's vertical scrollbar offset
            if(!biasHT.Contains(skillId))
            {
                // A skillId seen for the first time is recorded with 0, so the view starts at the
                // top.
                biasHT.Add(skillId, 0d);
                scrollViewer.ScrollToHorizontalOffset(0);
                scrollViewer.ScrollToVerticalOffset(0);
            }
            else
            {
                yp = (double)biasHT[skillId];
                scrollViewer.ScrollToHorizontalOffset(0);
                scrollViewer.ScrollToVerticalOffset(yp);
            }
            
        }

        /**
         * hide icon in ALT+TAB.
         * */
        protected override void OnSourceInitialized(EventArgs e)
        {
            ViewLib.IconHelper.RemoveIcon(this);
        }

        /// <summary>
        /// Cancels the close and only hides the window. Clearing Instance makes the next
        /// GetInstance with data build a new window, and ByCode leaves the client running.
        /// </summary>
        void List5_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            Instance = null;
            LeHomeManager.ELVAClientWindowSizeUpdated -= LeHomeManager_ELVAClientWindowSizeUpdated;
            CloseWindow(ViewLib.CloseReason.ByCode);
        }

        /// <summary>
        /// Hides the window, then stores its scroll offset under the current skillId before raising
        /// ELeavePage. Only ByClick goes on to close the client.
        /// </summary>
        private void CloseWindow(ViewLib.CloseReason reason)
        {
            this.Visibility = Visibility.Hidden;
            //Record offset values to hash table when this page is closing according to current skillId
            yp = scrollViewer.VerticalOffset;
            biasHT[skillId] = yp;
            // cDataLocal must be set here, because its members are read without a null check.
            ELeavePage?.Invoke(cDataLocal.vcnObject, cDataLocal.beanData, typeof(List5));
            if ((int)reason == (int)ViewLib.CloseReason.ByCode)
                return;
            LeHomeManager.Instance.CloseClient();
        }

        // 界面绘制完后，再绘制ui
        private void PaintUI(CombinedData cData, ViewLib.PaintReason reason)
        {
            // Any exception while building the rows, such as a short array or a failed cast, is
            // logged here. Rows added before the failure stay on screen.
            try
            {
                IDataModel nouseData = cData.dataModel as IDataModel;

                InitUIData(cDataLocal,reason);

            }
            catch (Exception exc)
            {
                Logger.Instance.Error(ClassName, "PaintUI", "Error: " + exc.HResult.ToString("X") + " Message: " + exc.Message);
                Logger.Instance.Error(ClassName, "PaintUI", "StackTrace: " + exc.StackTrace);     
            }
        }

        /// <summary>
        /// Fills the window from data and does nothing for null data. Enter runs the background
        /// blur, the fades and EEnterPage, while Refresh only rebuilds the rows. The tokens and
        /// skillId stored here are the ones that later clicks and the scroll table use.
        /// </summary>
        private void InitUIData(CombinedData data, ViewLib.PaintReason reason)
        {
            if (data != null)
            {
                CombinedData cData = data;
                List5.DataModel dataModel = cData.dataModel as List5.DataModel;
                

                if (reason == ViewLib.PaintReason.Enter)
                {
                    ViewLib.ApplyGaussianFilter(ViewLib.GaussianFilterLevel, backgroundImage, dataModel.backGroundUrl, ViewLib.AppWidth, ViewLib.AppHeight);
                    ViewLib.FadeAnimation(backgroundImage, true, ViewLib.LoadFadeInTime);
                    ViewLib.FadeAnimation(BlackMaskImage, false, ViewLib.LoadFadeInTime);
                }

                // The row count comes from orderNum alone; the other arrays are indexed with the
                // same bound.
                totalItemCount = dataModel.orderNum.Length;
                TipQuery = dataModel.tipQuery;
                TemplateToken = dataModel.templateToken;
                itemToken = new string[totalItemCount];
                skillId = dataModel.skillId;
                // Clearing first stops a Refresh from appending a second copy of the rows.
                stackPanel.Children.Clear();

                //添加数据
                for (int i = 0; i < totalItemCount; i++)
                {
                    // Each row is a ContentControl that uses the "singleRow" resource template and
                    // holds a RowDataModel as its content.
                    var contentControl = new ContentControl();
                    contentControl.ContentTemplate = this.Resources["singleRow"] as DataTemplate;
                    InitRowDataSync(dataModel, contentControl, i);

                    stackPanel.Children.Add(contentControl);
                }



                // skillId is assigned above, so the ScrollToOffset call below looks up the offset
                // for the page now shown.
                this.DataContext = dataModel;
                //Here we import axis value to the scroll viewer 
                ScrollToOffset();
                if (reason == ViewLib.PaintReason.Enter)
                {
                    EEnterPage?.Invoke(cData.vcnObject, cData.beanData, typeof(List5));
                }
            }
        }

        /// <summary>
        /// Copies row rowIndex out of the parallel arrays and records its token in itemToken for
        /// ClickItemButton. It returns 0 in every case.
        /// </summary>
        private int InitRowDataSync(List5.DataModel dm, ContentControl cc, int rowIndex)
        {

            List5.RowDataModel rowData = new List5.RowDataModel();

            rowData.orderNum = dm.orderNum[rowIndex];
            rowData.title1 = dm.title1[rowIndex];
            rowData.title2 = dm.title2[rowIndex];
            rowData.imgUrl3 = dm.imgUrl3[rowIndex];


            // The mask is on only when the row has an image. A null imgUrl3 makes Equals throw,
            // which ends the paint in PaintUI's catch.
            if (rowData.imgUrl3.Equals(string.Empty))
            {
                rowData.maskEnabled = false;
            }
            else
            {
                rowData.maskEnabled = true;
            }

            // Normal size uses 56 for text, 50 for the image and 70 for the row height. Every
            // other state uses 1.5 times those values: 84, 75 and 105.
            var windowSizeState = ViewLib.GetWindowSizeState(this);
            if (windowSizeState == ViewLib.WindowSizeState.NormalSize)
            {
                rowData.orderNumFontSize = 56;
                rowData.title1FontSize = 56;
                rowData.title2FontSize = 56;
                rowData.imgUrl3Size = 50;
                rowData.heightOfUnit = 70;
            }
            else
            {
                rowData.orderNumFontSize = 84;
                rowData.title1FontSize = 84;
                rowData.title2FontSize = 84;
                rowData.imgUrl3Size = 75;
                rowData.heightOfUnit = 105;
            }
            


            itemToken[rowIndex] = dm.itemToken[rowIndex];   // 选中的index

            rowData.itemIndex = rowIndex;
            // The command can always execute. ClickItemButton casts its parameter to int as the
            // row index.
            rowData.ClickCommand = new RelayCommand<object>(ClickItemButton, (o) => { return true; });

            cc.Content = rowData;

            return 0;
        }

        private void ClickItemButton(object param)
        {
            // The parameter must be a boxed int inside itemToken's range, otherwise the cast or
            // the lookup throws.
            int itemIndex = (int)param;

            Logger.Instance.Info(ClassName, "ClickItemButton", "Button was clicked via RelayCommand(), item index: {0}, itemToken: {1}", itemIndex, itemToken[itemIndex]);

            // Tells the service which element of which template was picked: TemplateToken names
            // the page and the row's token names the element.
            ElementSelectRequestData data = new ElementSelectRequestData();
            data.TemplateToken = TemplateToken;
            data.ElementToken = itemToken[itemIndex];

            LeHomeManager.Instance.SendMessageToService_ElementSelect(data);
        }

        private void ReturnButton_Click(object sender, RoutedEventArgs e)
        {
        }

        private void TipButton_Click(object sender, RoutedEventArgs e)
        {
            TipClick();
        }

        /// <summary>
        /// Sends the TipQuery from the last paint, together with TemplateToken, as a query-based
        /// selection request.
        /// </summary>
        private void TipClick()
        {

            Logger.Instance.Info(ClassName, "TipClick", "tip was clicked, TemplateToken: {0}, TipQuery: {1}", TemplateToken, TipQuery);

            QueryElementSelectRequestData data = new QueryElementSelectRequestData();
            data.TemplateToken = TemplateToken;
            data.Query = TipQuery;
            LeHomeManager.Instance.SendMessageToService_QueryElementSelect(data);
        }
        private void MinButton_Click(object sender, RoutedEventArgs e)
        {
            // After minimizing, the rows are rebuilt with Refresh so their sizes follow the size
            // state now reported. This does not replay the entry effects or EEnterPage.
            WindowState = WindowState.Minimized;
            PaintUI(cDataLocal,ViewLib.PaintReason.Refresh);
            AdjustComponentUISize();
        }

        private void SizeNutton_Click(object sender, RoutedEventArgs e)
        {

            // 获取更改大小前窗口的状态，然后来决定目标状态
            var currentSizeState = ViewLib.GetWindowSizeState(this);
            // The icon is picked from the state before the change: leaving mini size shows the
            // shrink image, leaving normal size the enlarge image, and any other state leaves it
            // unchanged.
            if (currentSizeState == ViewLib.WindowSizeState.MiniSize)
            {

                sizeButtonImage.Source = new BitmapImage(new Uri("../Assets/windowControl/shrink.png", UriKind.Relative));
            }
            else if (currentSizeState == ViewLib.WindowSizeState.NormalSize)
            {

                sizeButtonImage.Source = new BitmapImage(new Uri("../Assets/windowControl/enlarge.png", UriKind.Relative));
            }

            // 设置当前窗口的模式
            ViewLib.QueryThenSetWindowParams(this, ViewLib.GetReversedWindowSizeState(currentSizeState));
        }
        /// <summary>
        /// This path keeps Instance set and asks LeHomeManager to close the client.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // 请求关闭
            CloseWindow(ViewLib.CloseReason.ByClick); 
        }
    }
}
