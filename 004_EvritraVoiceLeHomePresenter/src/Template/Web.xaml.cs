/*
 * Hosts a web page in one borderless window, taken from a CombinedData whose dataModel is a
 * Web.DataModel and reached through GetInstance. On Loaded the window is set to normal size, and
 * PaintUI binds the model and points wv at its URL. The first close request is cancelled: the
 * window is hidden, ELeavePage is raised, and the window is then closed for real on the
 * dispatcher. WinFormWebBrowser extends the WinForms WebBrowser so that navigation failures of the
 * underlying COM control are raised as NavigateErrorEvent. MyBridge offers logging and
 * text-to-speech calls to script.
 */
using Evritra.Voice.Common;
using Evritra.Voice.LeHomePresenter.Lib;
using static Evritra.Voice.LeHomePresenter.Lib.ViewLib;
using static Evritra.Voice.LeHomePresenter.Service.NavigationService;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Diagnostics;

namespace Evritra.Voice.LeHomePresenter.Template
{
    public class WinFormWebBrowser : System.Windows.Forms.WebBrowser
    {
        private System.Windows.Forms.AxHost.ConnectionPointCookie _cookie;
        private WinFormWebBrowserEventHelper _helper;

        /// <summary>
        /// Subscribes to the control's COM event interface after the base sink is created. The
        /// cookie keeps that connection open until DetachSink.
        /// </summary>
        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.LinkDemand, Name = "FullTrust")]
        protected override void CreateSink()
        {
            //make sure to call the base class or the js call back will not wire up
            base.CreateSink();

            //Register the handler for the navigate error event
            _helper = new WinFormWebBrowserEventHelper(this);
            _cookie = new System.Windows.Forms.AxHost.ConnectionPointCookie(this.ActiveXInstance, _helper,
                 typeof(DWebBrowserEvents2));
        }

        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.LinkDemand, Name = "FullTrust")]
        protected override void DetachSink()
        {
            // Disconnects the COM connection point before the base detaches, and clears the cookie
            // so a second call does nothing.
            if (null != _cookie)
            {
                _cookie.Disconnect();
                _cookie = null;
            }
            base.DetachSink();
        }

        /// <summary>
        /// Receives the DWebBrowserEvents2 callbacks from the COM control and hands NavigateError
        /// to the owning WinFormWebBrowser.
        /// </summary>
        private class WinFormWebBrowserEventHelper : System.Runtime.InteropServices.StandardOleMarshalObject, DWebBrowserEvents2
        {
            private WinFormWebBrowser _parent;
            public WinFormWebBrowserEventHelper(WinFormWebBrowser winFormWebBrowser)
            {
                _parent = winFormWebBrowser;
            }
            /// <summary>
            /// The COM arguments arrive as object references and are cast directly to string and
            /// int before being passed on.
            /// </summary>
            public void NavigateError(object pDisp, ref object url, ref object frame, ref object statusCode, ref bool cancel)
            {
                _parent.OnNavigateError(
                     new WebBrowserNavigateErrorEventArgs((string)url, (string)frame, (int)statusCode, cancel));
            }
        }

        /// <summary>
        /// Raised with the URL, frame, status code and cancel flag of a failed navigation.
        /// </summary>
        public event WebBrowserNavigateErrorEventHandler NavigateErrorEvent;

        protected virtual void OnNavigateError(WebBrowserNavigateErrorEventArgs e)
        {
            if (NavigateErrorEvent != null)
            {
                NavigateErrorEvent(this, e);
            }

        }
    }

    public class WebBrowserNavigateErrorEventArgs : EventArgs
    {
        public WebBrowserNavigateErrorEventArgs(string url, string frame, int statusCode, bool cancel)
        {
            this.Url = url;
            this.Frame = frame;
            this.StatusCode = statusCode;
            this.Cancel = cancel;
        }

        public string Url { get; set; }
        public string Frame { get; set; }
        public int StatusCode { get; set; }
        public bool Cancel { get; set; }
    }

    public partial class Web : Window
    {
        /// <summary>
        /// Raised through EEnterPage with the vcnObject and beanData of the shown data and
        /// typeof(Web).
        /// </summary>
        public delegate void EnterPage(object vcninfo, object bean, Type pageType);

        public delegate void LeavePage(object vcninfo, object bean, Type pageType);

        private static readonly String ClassName = typeof(Web).Name;
        private static readonly object _sLock = new object();
        private static Web Instance;

        /// <summary>
        /// Only the constructor sets this, so it holds the data of the call that built the current
        /// window.
        /// </summary>
        public static CombinedData cDataLocal = null;

        /// <summary>
        /// Only title raises PropertyChanged, on every set, so a title replaced in PaintUI updates
        /// its bindings at once; the other properties don't notify.
        /// </summary>
        public class DataModel : IDataModel, INotifyPropertyChanged
        {
            /// <summary>
            /// Starting with an empty handler lets OnPropertyChanged invoke without a null check.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged = delegate { };
            public void OnPropertyChanged(string propertyName)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
            /// <summary>
            /// Starts empty, so a model whose title is never set gets the fallback label in
            /// PaintUI.
            /// </summary>
            private string _title =""; 
            public string type { get; set; }
            public string title
            { 
                get => _title;
                set
                {
                    _title = value;
                    OnPropertyChanged("title");
                }
            }
            public string skillId { get; set; }

            public string backGroundUrl { get; set; }
            public string launchMode { get; set; }
            public string URL { get; set; }

            public string pageId { get; set; }
            public int autoBack { get; set; }
            public string templateToken { get; set; }
        }

        // A demo ready for add a function for H5/CEF.
        [System.Runtime.InteropServices.ComVisible(true)]
        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
        public class MyBridge
        {
            private static readonly String ClassName = typeof(MyBridge).Name;

            public MyBridge()
            {

            }

            /// <summary>
            /// Only logs the title it receives.
            /// </summary>
            public void SetTitle(string title)
            {
                Logger.Instance.Info(ClassName, "setTitle", string.Format("SetTitle is executing...title = {0}", title));

            }

            /// <summary>
            /// Logs the text and asks LeHomeManager to speak it.
            /// </summary>
            public void PlayTTS(string tts)
            {
                Logger.Instance.Info(ClassName, "playTTS", string.Format("PlayTTS is executing...tts = {0}", tts));
                LeHomeManager.Instance.TextSpeechStart(tts);
            }
        }

        public static event EnterPage EEnterPage;
        public static event LeavePage ELeavePage;


        /// <summary>
        /// A null argument returns the current window, which may be null, and never creates one.
        /// Otherwise a double-checked lock builds the window once, and data passed later is
        /// ignored.
        /// </summary>
        public static Web GetInstance(CombinedData cData)
        {
            if (cData == null)
                return Instance;
            if (Instance == null)
            {
                lock (_sLock)
                {
                    if (Instance == null)
                        Instance = new Web(cData);
                }
            }
            return Instance;
        }
        //Make this class as a singleton class
        private Web(CombinedData cData)
        {
            InitializeComponent();
            cDataLocal = cData;
            this.Closing += Web_Closing;
            this.MouseMove += Web_MouseMove;


            this.Loaded += Web_Loaded;  
        }
        /// <summary>
        /// Normal size is set before the page is painted.
        /// </summary>
        private void Web_Loaded(object sender, RoutedEventArgs e)
        {
            ViewLib.QueryThenSetWindowParams(this, ViewLib.WindowSizeState.NormalSize);
            PaintUI(cDataLocal, ViewLib.PaintReason.Enter);
        }
        /// <summary>
        /// Dragging with the left button anywhere on the window moves it.
        /// </summary>
        private void Web_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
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
        /// Cancelling hides the window first, and a deferred Close then closes it; clearing Instance
        /// lets the next GetInstance with data build a new one.
        /// </summary>
        void Web_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            Instance = null;
            CloseWindow(ViewLib.CloseReason.ByCode);
            this.Closing -= Web_Closing;
            Dispatcher.BeginInvoke(new Action(Close));
        }

        /// <summary>
        /// Hides the window and raises ELeavePage; only ByClick goes on to close the client.
        /// cDataLocal must be non-null here.
        /// </summary>
        private void CloseWindow(ViewLib.CloseReason reason)
        {
            this.Visibility = Visibility.Hidden;
            ELeavePage?.Invoke(cDataLocal.vcnObject, cDataLocal.beanData, typeof(Web));
            if ((int) reason == (int) ViewLib.CloseReason.ByCode)
                return;
            LeHomeManager.Instance.CloseClient();
        }

        // 界面绘制完后，再绘制ui
        private void PaintUI(CombinedData cData, ViewLib.PaintReason reason)
        {
            // A dataModel of another type gives null, and then nothing is painted and no event is
            // raised.
            DataModel dataModel = cData.dataModel as DataModel;
            try
            {
                if (dataModel != null)
                {
                    //filter empty title
                    if(dataModel.title=="")
                    {
                        // Only an exact empty string is replaced with the fixed fallback label; a
                        // null title stays null.
                        dataModel.title = "返回";

                    }
                    Logger.Instance.Info(ClassName, "PaintUI", "template token:" + dataModel.templateToken);
                    // The binding is set before the URL is parsed, so the title still shows if the
                    // URL turns out to be invalid.
                    this.DataContext = dataModel;
                    Logger.Instance.Info(ClassName, "PaintUI", "dataModel.URL: " + dataModel.URL);
                    // A null, relative or malformed URL throws here. The catch logs it and
                    // EEnterPage is not raised.
                    var url = new Uri(dataModel.URL);

                    wv.Source = url;
                    // Only the entering paint announces the page.
                    if (reason == ViewLib.PaintReason.Enter)
                    {
                        EEnterPage?.Invoke(cDataLocal.vcnObject,cDataLocal.beanData,typeof(Web));
                    }
                }

            }
            catch (Exception exc)
            {
                Logger.Instance.Error(ClassName, "LaunchTemplate", "Error: " + exc.HResult.ToString("X") + " Message: " + exc.Message);
                Logger.Instance.Error(ClassName, "LaunchTemplate", "StackTrace: " + exc.StackTrace);
            }
        }


        /// <summary>
        /// Writes the DWORD 11001 into the current user's FEATURE_BROWSER_EMULATION key, under a
        /// value named after this executable's file name without its folder. The key is opened for
        /// writing but never created, so nothing is written if it is absent. Failures are logged,
        /// and the key is closed in every case.
        /// </summary>
        public void SetWebBrowserContainerIE()
        {
            Logger.Instance.Info(ClassName, "SetWebBrowserContainerIE", "Begin");
            var currentProcess = Process.GetCurrentProcess();
            var module = currentProcess.MainModule;
            // A null MainModule fails this pattern, and only an error is logged.
            if (module is ProcessModule mainModule)
            {
                Microsoft.Win32.RegistryKey key = null;
                try
                {
                    string registryPath = "Software\\Microsoft\\Internet Explorer\\Main\\FeatureControl\\FEATURE_BROWSER_EMULATION";
                    key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(registryPath, true);

                    if (key != null)
                    {
                        string appName = System.IO.Path.GetFileName(mainModule.FileName);
                        key.SetValue(appName, 11001, Microsoft.Win32.RegistryValueKind.DWord);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error(ClassName, "SetWebBrowserContainerIE", "Failed for {0}", ex.ToString());
                }
                finally
                {
                    if (key != null)
                    {
                        key.Close();
                    }
                }
            }
            else
            {
                Logger.Instance.Error(ClassName, "SetWebBrowserContainerIE", "Cannot get MainModule filename");
            }
            Logger.Instance.Info(ClassName, "SetWebBrowserContainerIE", "End");
        }
    }
}
