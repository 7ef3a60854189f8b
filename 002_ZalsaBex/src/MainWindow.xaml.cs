/*
 * A WPF notification window follows an update through its check, download and install stages,
 * driven by window messages rather than by direct calls. The constructor creates the window
 * handle, hooks WndProc into it and starts UpdateCore.CheckForUpdates. Each WM_COPYDATA message
 * then carries a JSON payload whose status field picks a branch that stores the payload in static
 * fields and rewrites the texts, progress bar and button visibility. Button handlers report the
 * user's choice over IPC through CommonHelper, write settings to the config file, and then close,
 * exit or start the downloaded installer. When the installer exits, a JSON payload with status
 * INSTALL is sent back as WM_COPYDATA, or a toast is shown and BackThread ends the process after a
 * countdown.
 */
using System;
using System.Windows;
using ZalsaBex.Entity;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;
using System.Threading;

using System.Windows.Controls;

using System.Windows.Input;
using System.Windows.Interop;
using System.Text.RegularExpressions;
using System.IO.Pipes;
using ZalsaBex.Utils;
using Evritra.Voice.Common;

namespace ZalsaBex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Used as the source tag in every Logger call of this class.
        /// </summary>
        private static string ClassName = typeof(MainWindow).Name;

        /// <summary>
        /// Compared as strings with the errcode field of an UPDATESVERSIONERR payload: this code is
        /// shown as "latest version", and 1005 below as a download error.
        /// </summary>
        private static string ERR_Update_File_Not_Found = "1004";
        private static string ERR_Download_Failed = "1005";

        /// <summary>
        /// Values from the most recent WM_COPYDATA payload. They are static, so they persist
        /// between messages, and the installer's Exited handler reads version, uc_zh and uc_en from
        /// here when it builds its INSTALL payload.
        /// </summary>
        private static string url = null, version = null, uc_zh = null, uc_en = null, path = null, errcode = null, status = null, downloaded = null, total = null;

        /// <summary>
        /// Set once in the constructor and compared in lower case with "en-us" (and "zh-cn" in the
        /// constructor). It must not be null, because every branch calls ToLower on it.
        /// </summary>
        private static string curLang = null;

        //  描述 COPYDATA 数据的类。请注意数据传输需要按数据包大小传输，结构传输是不安全代码
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            /// <summary>
            /// The marshaller passes the string as a pointer to null-terminated UTF-16 text. That
            /// is why cbData is set to (length + 1) * 2 bytes when sending.
            /// </summary>
            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpData;
        }
        /// <summary>
        /// SendMessage is synchronous: it returns only after the target window has handled the
        /// message. The struct is passed by ref, so lParam points to it.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref MainWindow.COPYDATASTRUCT lParam);
        /// <summary>
        /// Only the window title is used for the lookup; passing null as the class name matches any
        /// class.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// WM_COPYDATA is the standard Windows message for passing data between windows; its
        /// payload here is the status JSON.
        /// </summary>
        private const int WM_COPYDATA = 0x004A;
        /// <summary>
        /// The lParam of this message is a GCHandle pointer whose target is a RUNMODE. It is only
        /// meaningful when the handle was allocated in this same process.
        /// </summary>
        private const int WM_UPDATEMODE = 0x004B;
        private const int WM_INSTALLED = 0x2B2A;

        /// <summary>
        /// Selects how each status is handled. AskforUpdate shows the window and waits for the
        /// user, and AutoUpdate installs silently and exits after a toast.
        /// </summary>
        private static RUNMODE mRunMode;
        /// <summary>
        /// The countdown passed to BackThread. With 10, RunLoop sleeps nine times, so the process
        /// exits after about nine seconds.
        /// </summary>
        private const int mTimer = 10;

        /// <summary>
        /// The last status received. CloseCommand only saves the reminder choice while this is
        /// still CHECKFORUPD.
        /// </summary>
        private static UpdateMode updateMode = UpdateMode.UNKNOWN;
        /// <summary>
        /// Makes sure UpdateDisplay is sent over IPC only for the first DOWNLOADING message this
        /// process receives.
        /// </summary>
        private static bool isShownDownLoad = false;
        /// <summary>
        /// The inverse of updateCheckBoxItem: it is true when the box is unchecked. CloseCommand
        /// turns it into the IsNeedRemindUpgrade setting.
        /// </summary>
        private static bool _isExcuteCheck = false;
        /// <summary>
        /// nRunMode and languageName are stored in statics before any other step, because both the
        /// early-exit check and the text choice below read them.
        /// </summary>
        public MainWindow(RUNMODE nRunMode, bool isTest, string languageName)
        {
            this.SizeChanged += new SizeChangedEventHandler(this.MainWindow_SizeChanged);
            mRunMode = nRunMode;
            curLang = languageName;
            // In AskforUpdate mode, an IsNeedRemindUpgrade value of exactly "true" closes the
            // window before InitializeComponent. The constructor then returns, so no hook is
            // installed and no update check is started.
            if (mRunMode == RUNMODE.AskforUpdate)
            {
                string mPromptTips = CommonHelper.Instance.ReadConfValue("setting", "IsNeedRemindUpgrade");
                if (mPromptTips == "true")
                {
                    this.Close();
                    return;
                }
            }
            // The language dictionary is merged only after InitializeComponent, so its resources
            // are added on top of those the XAML already loaded.
            InitializeComponent();
            this.SetCurrentUILanguage();
            if (mRunMode == RUNMODE.AskforUpdate)
            {
                // Any other language leaves the XAML's default texts in place.
                if (curLang.ToLower().Equals("zh-cn"))
                {
                    this.textDescrip.Text = "正在检测新版本...";
                    this.textVersion.Text = "当前版本号： " + CommonHelper.Instance.GetAppBuildVersion();
                }
                else if (curLang.ToLower().Equals("en-us"))
                {
                    this.textDescrip.Text = "Detecting new version...";
                    this.textVersion.Text = "Version id:  " + CommonHelper.Instance.GetAppBuildVersion(); ;
                }
                // Clearing the list and calling OnUpdateTextChanged collapses the list. Only the
                // indeterminate bar and the updateClose button stay visible while the check runs.
                this.updateItems.Text = "";
                OnUpdateTextChanged();
                this.progressBar.IsIndeterminate = true;
                this.progressBar.Visibility = System.Windows.Visibility.Visible;
                this.nextClose.Visibility = System.Windows.Visibility.Hidden;
                this.updateClose.Visibility = System.Windows.Visibility.Visible;
                this.nowInstall.Visibility = System.Windows.Visibility.Hidden;
            }
            // EnsureHandle creates the HWND without showing the window. This lets a hidden window
            // receive WM_COPYDATA, and the hook is in place before CheckForUpdates runs.
            IntPtr handler = new WindowInteropHelper(this).EnsureHandle();
            HwndSource.FromHwnd(handler)?.AddHook(new HwndSourceHook(WndProc));

            UpdateCore.Instance.CheckForUpdates(isTest, mRunMode);
        }
        /// <summary>
        /// Pins the window to the bottom-right of the primary screen with a 15 px margin. For
        /// example, a 1920 px wide screen and a 400 px wide window give Left = 1920 - 400 - 15 =
        /// 1505. WndProc also calls this with null arguments.
        /// </summary>
        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.Left = SystemParameters.PrimaryScreenWidth - this.Width - 15;
            this.Top = SystemParameters.WorkArea.Height - this.Height - 15;
        }
        /// <summary>
        /// Any language other than en-us falls back to the zh-CN dictionary. A failure, such as a
        /// missing resource, is only logged, and the window keeps its XAML texts.
        /// </summary>
        private void SetCurrentUILanguage()
        {
            try
            {
                ResourceDictionary dict = new ResourceDictionary();
                if (curLang.ToLower().Equals("en-us"))
                {
                    dict.Source = new Uri("pack://application:,,,/ZalsaBex;component/Resources/Language/en-US.xaml");
                }
                else
                {
                    dict.Source = new Uri("pack://application:,,,/ZalsaBex;component/Resources/Language/zh-CN.xaml");
                }

                this.Resources.MergedDictionaries.Add(dict);
            }
            catch (Exception e)
            {
                Logger.Instance.Error(ClassName, "GetCurrentLanguage() - exception is ", e);
            }
        }

        /// <summary>
        /// DragMove is only valid while the left button is down, so the window moves only during a
        /// left-button drag on the title bar.
        /// </summary>
        private void TitleBar_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
        // 取消更新
        private void CloseWnd()
        {
            try
            {
                CommonHelper.Instance.SendIPCMsg("ok");
                Quit();
                this.Close();
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "CloseWindow", ex);
                Quit();
                this.Close();
            }
        }
        /// <summary>
        /// Click handler that closes the window without any of the extra IPC or config steps used
        /// by the other buttons.
        /// </summary>
        private void CloseWindow(object sender, RoutedEventArgs e)
        {
            CloseWnd();
        }
        // 取消更新
        private void NextCommand(object sender, RoutedEventArgs e)
        {
            CommonHelper.Instance.SendIPCLudpMsg((int)ToClientDataType.CompleteCancle);
            CloseWnd();
        }
        // 关闭还是直接退出呢？
        private void CloseCommand(object sender, RoutedEventArgs e)
        {
            if (mRunMode == RUNMODE.AskforUpdate && updateMode == UpdateMode.CHECKFORUPD)
            {
                CommonHelper.Instance.SendIPCLudpMsg((int)ToClientDataType.Check32Confirm);

                if (_isExcuteCheck == true)
                {
                    CommonHelper.Instance.WriteConfValue("setting", "IsNeedRemindUpgrade", "true");
                }
                else
                {
                    CommonHelper.Instance.WriteConfValue("setting", "IsNeedRemindUpgrade", "false");
                }
            }

            CloseWnd();
            Environment.Exit(0);
        }
        // 安装更新包
        private void NowCommand(object sender, RoutedEventArgs e)
        {
            CommonHelper.Instance.SendIPCLudpMsg((int)ToClientDataType.CompleteInstall);
            if (string.IsNullOrEmpty(path))
            {
                Logger.Instance.Info(ClassName, "NowCommand()", "path is null");
                return;
            }
            // 安装中，避免重复安装，按钮先置灰
            nowInstall.IsEnabled = false;
            nextClose.IsEnabled = false;
            closeBtn.IsEnabled = false;

            // 默认手动更新模式下，安装完成，不隐藏窗口，更新成功后打开
            InstallPackage(path);
        }
        /// <summary>
        /// Checked sets the flag to false and unchecked sets it to true; CloseCommand reads it.
        /// </summary>
        private void CheckBox_Click(object sender, EventArgs e)
        {
            if (true == updateCheckBoxItem.IsChecked)
            {
                _isExcuteCheck = false;
            }
            else
            {
                _isExcuteCheck = true;
            }
        }
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
        }

        // 获取并处理窗口消息

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            HandlingDownloadWindowEvent(msg, wParam, lParam);
            MainWindow_SizeChanged(null, null);
            return IntPtr.Zero;
        }

        private void HandlingDownloadWindowEvent(int msg, IntPtr wParam, IntPtr lParam)
        {
            try
            {
                // GCHandle.FromIntPtr rebuilds the handle from lParam, and its Target must be a
                // boxed RUNMODE or the cast throws. Any exception is caught and logged below.
                if (msg == WM_UPDATEMODE)
                {
                    System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.FromIntPtr(lParam);
                    UpdateCore.Instance.SetUpdateMode((RUNMODE)handle.Target);
                }
                if (msg == WM_COPYDATA)
                {
                    // Copies the sender's COPYDATASTRUCT out of lParam. lpData is converted from
                    // the UTF-16 pointer into a managed string during the copy.
                    MainWindow.COPYDATASTRUCT cds = (MainWindow.COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(MainWindow.COPYDATASTRUCT));
                    string json_s = cds.lpData;
                    // Before parsing, the \$1 replacement puts an extra literal backslash in front
                    // of each match of this pattern, and the result goes to JObject.Parse. Invalid
                    // JSON makes Parse throw, and the catch below logs the exception.
                    string jsonRegex = @"(\\\\[^bfrnt\\\\/‘\""])";
                    var resultJObject = JObject.Parse(Regex.Replace(json_s, jsonRegex, @"\$1"));

                    if (null == resultJObject) return;

                    Logger.Instance.Info(ClassName, "HandlingDownloadWindowEvent", "Begin and data is " + resultJObject.ToString() + " ");

                    // All eight keys must be present. A missing key makes the indexer return null,
                    // ToString then throws, and the whole message is dropped by the catch block.
                    version = resultJObject["version"].ToString();
                    uc_zh = resultJObject["updateContents_Zh"].ToString();
                    uc_en = resultJObject["updateContents_En"].ToString();
                    path = resultJObject["path"].ToString();
                    errcode = resultJObject["errcode"].ToString();
                    status = resultJObject["status"].ToString();
                    downloaded = resultJObject["downloaded"].ToString();
                    total = resultJObject["total"].ToString();

                    Logger.Instance.Info(ClassName, "HandlingDownloadWindowEvent", "Begin and status is " + status);

                    // Hidden at the start of every message; only a DOWNLOADED message in
                    // AskforUpdate mode shows it again.
                    this.promptLater.Visibility = System.Windows.Visibility.Collapsed;

                    // A new version was found. The window is shown only in AskforUpdate mode, with
                    // updateClose relabelled as the download button.
                    if (status == "CHECKFORVERSONINFO")
                    {
                        updateMode = UpdateMode.CHECKFORUPD;

                        if (mRunMode == RUNMODE.AskforUpdate)
                        {
                            this.Show();
                            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            if (curLang.ToLower().Equals("en-us"))
                            {
                                this.updateClose.Content = "Download now";
                                this.textDescrip.Text = "New version detected";
                                this.textVersion.Text = "Version id:  " + version;
                                // ParaseStrAndHandingIt turns the '|'-separated notes into one
                                // line per entry; OnUpdateTextChanged then shows the list or
                                // collapses it.
                                this.updateItems.Text = ParaseStrAndHandingIt(uc_en);
                                OnUpdateTextChanged();
                            }
                            else
                            {
                                this.updateClose.Content = "立即下载";
                                this.textDescrip.Text = "已检测到新版本";
                                this.textVersion.Text = "版本号： " + version;
                                this.updateItems.Text = ParaseStrAndHandingIt(uc_zh);
                                OnUpdateTextChanged();
                            }

                            this.progressBar.IsIndeterminate = false;
                            this.progressBar.Visibility = Visibility.Collapsed;
                            this.nextClose.Visibility = Visibility.Hidden;
                            this.updateClose.Visibility = Visibility.Visible;
                            this.nowInstall.Visibility = Visibility.Hidden;

                            // The reminder checkbox is shown only at this stage; its state is
                            // saved when CloseCommand runs.
                            this.updateCheckBoxItem.Visibility = Visibility.Visible;
                        }
                    }
                    else if (status == "DOWNLOADING")
                    {
                        // Shows the window on every progress message, in any run mode.
                        if (isShownDownLoad == false)
                        {
                            isShownDownLoad = true;
                            CommonHelper.Instance.SendIPCLudpMsg((int)ToClientDataType.UpdateDisplay);                            
                        }

                        updateMode = UpdateMode.DOWNLOADING;
                        // Only the Chinese branch refreshes textVersion, so English keeps the text
                        // set by the previous status.
                        if (curLang.ToLower().Equals("en-us"))
                        {
                            this.updateClose.Content = "Cancel";
                            this.textDescrip.Text = "Downloading new version...";
                        }
                        else
                        {
                            this.updateClose.Content = "取消";
                            this.textDescrip.Text = "正在下载新版本...";
                            this.textVersion.Text = "版本号： " + version;
                        }
                        
                        this.progressBar.IsIndeterminate = false;
                        this.progressBar.Visibility = Visibility.Visible;
                        this.nextClose.Visibility = Visibility.Hidden;
                        this.updateClose.Visibility = Visibility.Visible;
                        this.nowInstall.Visibility = Visibility.Hidden;

                        // A value that TryParse cannot read becomes 0. For example, downloaded 512
                        // and total 2048 give 512 / 2048 * 100 = 25. The result is capped at 100.
                        double nDowndloaded, nTotal;
                        double.TryParse(downloaded, out nDowndloaded);
                        double.TryParse(total, out nTotal);
                        int k = (int)(nDowndloaded / nTotal * 100);
                        k = k > 100 ? 100 : k;
                        this.progressBar.Value = k;

                        this.Show();
                    }
                    else if (status == "DOWNLOADED")
                    {
                        // In AutoUpdate mode the package is installed silently at once. Nothing is
                        // installed for this message if the path is empty or one of the voice
                        // windows is open.
                        updateMode = UpdateMode.DOWNLOADED;
                        if (mRunMode == RUNMODE.AutoUpdate)
                        {
                            if (string.IsNullOrEmpty(path))
                            {
                                Logger.Instance.Info(ClassName, "NowCommand()", "path is null");
                                return;
                            }
                            Logger.Instance.Info(ClassName, "NowCommand()", "Installing package...");

                            if(FindEvritraVoiceWindows())
                            {
                                Logger.Instance.Info(ClassName, "HandlingDownloadWindowEvent()", "Found that welvoro window show, so can't install the package.");
                                return;
                            }

                            // silent install
                            InstallPackage(path);
                        }
                        else
                        {
                            // Other modes report CompleteDisplay and wait for the user: nowInstall
                            // and nextClose replace updateClose. The three buttons are re-enabled
                            // in case an earlier install attempt disabled them.
                            CommonHelper.Instance.SendIPCLudpMsg((int)ToClientDataType.CompleteDisplay);
                            if (curLang.ToLower().Equals("en-us"))
                            {
                                this.updateClose.Content = "Cancel";
                                this.textDescrip.Text = "Download complete";
                                this.textVersion.Text = "Version id:  " + version;
                                this.updateItems.Text = ParaseStrAndHandingIt(uc_en);
                                OnUpdateTextChanged();
                            }
                            else
                            {
                                this.updateClose.Content = "取消";
                                this.textDescrip.Text = "下载完成";
                                this.textVersion.Text = "版本号： " + version;
                                this.updateItems.Text = ParaseStrAndHandingIt(uc_zh);
                                OnUpdateTextChanged();
                            }
                            this.progressBar.IsIndeterminate = false;
                            this.progressBar.Visibility = Visibility.Collapsed;
                            this.nextClose.Visibility = Visibility.Visible;
                            this.updateClose.Visibility = Visibility.Hidden;
                            this.nowInstall.Visibility = Visibility.Visible;

                            nowInstall.IsEnabled = true;
                            nextClose.IsEnabled = true;
                            closeBtn.IsEnabled = true;

                            // Setting IsChecked raises Checked or Unchecked when the value
                            // changes. The handlers below then write the setting back: checking
                            // keeps an existing time, and unchecking clears it.
                            if (mRunMode == RUNMODE.AskforUpdate)
                            {
                                string mPromptLater = CommonHelper.Instance.ReadConfValue("setting", "Upgrade_PromptLater");
                                if(!String.IsNullOrEmpty(mPromptLater) && mPromptLater.Equals("true", StringComparison.OrdinalIgnoreCase))
                                {
                                    promptLater.IsChecked = true;
                                }
                                else
                                {
                                    promptLater.IsChecked = false;
                                }
                                this.promptLater.Visibility = System.Windows.Visibility.Visible;
                                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                                this.Show();
                            }
                        }
                    }
                    else if (status == "INSTALL")
                    {
                        updateMode = UpdateMode.INSTALL;

                        if (mRunMode == RUNMODE.AskforUpdate)
                        {
                            this.Show();
                            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        }
                        if (mRunMode == RUNMODE.AutoUpdate)
                        {
                            // Auto mode announces completion with a toast and exits after the
                            // BackThread countdown. The window's own texts are left unchanged.
                            CommonHelper.Instance.SendIPCLudpMsg((int)ToClientDataType.UpdateToastDisplay);
                            // 显示安装完成提示框
                            CustomToastWindow toastWindow = new CustomToastWindow();
                            toastWindow.ShowMessage("安装完成！");
                            Thread thread = new Thread(new ThreadStart(new BackThread(mTimer).RunLoop));
                            thread.IsBackground = true;
                            thread.Start();
                        }
                        else
                        {
                            // updateClose.Content is assigned twice in each language branch; the
                            // last assignment, the close label, is the one shown.
                            if (curLang.ToLower().Equals("en-us"))
                            {
                                this.updateClose.Content = "Cancel";
                                this.textDescrip.Text = "Installed complete";
                                this.textVersion.Text = "Version id:  " + version;
                                this.updateItems.Text = ParaseStrAndHandingIt(uc_en);
                                OnUpdateTextChanged();
                                this.updateClose.Content = "Close";
                            }
                            else
                            {
                                this.updateClose.Content = "取消";
                                this.textDescrip.Text = "安装完成";
                                this.textVersion.Text = "版本号： " + version;
                                this.updateItems.Text = ParaseStrAndHandingIt(uc_zh);
                                OnUpdateTextChanged();
                                this.updateClose.Content = "关闭";
                            }
                            this.progressBar.IsIndeterminate = false;
                            this.progressBar.Visibility = Visibility.Collapsed;
                            this.nextClose.Visibility = Visibility.Hidden;
                            this.updateClose.Visibility = Visibility.Visible;
                            this.nowInstall.Visibility = Visibility.Hidden;
                            closeBtn.IsEnabled = true;
                        }
                    }
                    else if (status == "NOUPDATESVERSION")
                    {
                        // In AskforUpdate and AutoUpdate modes nothing is shown and the process
                        // exits after the countdown. The texts below apply only to other run
                        // modes.
                        updateMode = UpdateMode.NOUPDATESVERSION;

                        if (mRunMode == RUNMODE.AskforUpdate || mRunMode == RUNMODE.AutoUpdate)
                        {
                            Thread thread = new Thread(new ThreadStart(new BackThread(mTimer).RunLoop));
                            thread.IsBackground = true;
                            thread.Start();
                            return;
                        }

                        if (curLang.ToLower().Equals("en-us"))
                        {
                            this.updateClose.Content = "Cancel";
                            this.textDescrip.Text = "Latest version";
                            this.textVersion.Text = "Version id:  " + CommonHelper.Instance.GetAppBuildVersion();
                            this.updateItems.Text = ParaseStrAndHandingIt(uc_en);
                            OnUpdateTextChanged();
                            this.updateClose.Content = "Close";
                        }
                        else
                        {
                            this.updateClose.Content = "取消";
                            this.textDescrip.Text = "当前已是最新版本";
                            this.textVersion.Text = "版本号： " + CommonHelper.Instance.GetAppBuildVersion();
                            this.updateItems.Text = ParaseStrAndHandingIt(uc_zh);
                            OnUpdateTextChanged();
                            this.updateClose.Content = "关闭";
                        }
                        this.progressBar.IsIndeterminate = false;
                        this.progressBar.Visibility = Visibility.Collapsed;
                        this.nextClose.Visibility = Visibility.Hidden;
                        this.updateClose.Visibility = Visibility.Visible;
                        this.nowInstall.Visibility = Visibility.Hidden;
                        closeBtn.IsEnabled = true;
                    }
                    else if (status == "UPDATESVERSIONERR")
                    {
                        // In AskforUpdate mode the window simply closes. Other modes branch on
                        // errcode, and a code that matches neither constant leaves the UI
                        // unchanged.
                        updateMode = UpdateMode.UPDATESVERSIONERR;
                        if (mRunMode == RUNMODE.AskforUpdate)
                        {
                            this.Close();
                            return;
                        }
                        // A missing update file is shown as "already latest". In AutoUpdate mode
                        // this is a toast plus a countdown exit, and the remaining UI changes are
                        // skipped.
                        if (errcode == ERR_Update_File_Not_Found)
                        {
                            if (curLang.ToLower().Equals("en-us"))
                            {
                                this.updateClose.Content = "Cancel";
                                this.textDescrip.Text = "Latest version";
                                this.textVersion.Text = "Version id:  " + CommonHelper.Instance.GetAppBuildVersion();
                                this.updateItems.Text = ParaseStrAndHandingIt(uc_en);
                                OnUpdateTextChanged();

                                if (mRunMode == RUNMODE.AutoUpdate)
                                {
                                    CustomToastWindow toastWindow = new CustomToastWindow();
                                    toastWindow.ShowMessage("Latest version!");
                                    Thread thread = new Thread(new ThreadStart(new BackThread(mTimer).RunLoop));
                                    thread.IsBackground = true;
                                    thread.Start();
                                    return;
                                }
                            }
                            else
                            {
                                this.updateClose.Content = "取消";
                                this.textDescrip.Text = "当前已是最新版本";
                                this.textVersion.Text = "版本号： " + CommonHelper.Instance.GetAppBuildVersion();
                                this.updateItems.Text = ParaseStrAndHandingIt(uc_zh);
                                OnUpdateTextChanged();

                                if (mRunMode == RUNMODE.AutoUpdate)
                                {
                                    CustomToastWindow toastWindow = new CustomToastWindow();
                                    toastWindow.ShowMessage("当前为最新版本！");
                                    Thread thread = new Thread(new ThreadStart(new BackThread(mTimer).RunLoop));
                                    thread.IsBackground = true;
                                    thread.Start();
                                    return;
                                }
                            }
                            this.progressBar.IsIndeterminate = false;
                            this.progressBar.Visibility = Visibility.Collapsed;
                            this.nextClose.Visibility = Visibility.Hidden;
                            this.updateClose.Visibility = Visibility.Visible;
                            this.nowInstall.Visibility = Visibility.Hidden;
                            closeBtn.IsEnabled = true;
                        }
                        // A download failure is shown with the current build version. AutoUpdate
                        // shows a toast and exits after the countdown; other modes clear the notes
                        // and leave only updateClose.
                        if (errcode == ERR_Download_Failed)
                        {
                            if (curLang.ToLower().Equals("en-us"))
                            {
                                this.updateClose.Content = "Cancel";
                                this.textDescrip.Text = "Download error, please try again later!";
                                this.textVersion.Text = "Version id:  " + CommonHelper.Instance.GetAppBuildVersion();

                                if (mRunMode == RUNMODE.AutoUpdate)
                                {
                                    CustomToastWindow toastWindow = new CustomToastWindow();
                                    toastWindow.ShowMessage("Download error, please try again later!");
                                    Thread thread = new Thread(new ThreadStart(new BackThread(mTimer).RunLoop));
                                    thread.IsBackground = true;
                                    thread.Start();
                                    return;
                                }
                            }
                            else
                            {
                                this.updateClose.Content = "取消";
                                this.textDescrip.Text = "下载时出错，请稍后再试！";
                                this.textVersion.Text = "当前版本号： " + CommonHelper.Instance.GetAppBuildVersion();

                                if (mRunMode == RUNMODE.AutoUpdate)
                                {
                                    CustomToastWindow toastWindow = new CustomToastWindow();
                                    toastWindow.ShowMessage("下载时出错，请稍后再试！");
                                    Thread thread = new Thread(new ThreadStart(new BackThread(mTimer).RunLoop));
                                    thread.IsBackground = true;
                                    thread.Start();
                                    return;
                                }
                            }
                            this.updateItems.Text = "";
                            OnUpdateTextChanged();
                            this.progressBar.IsIndeterminate = false;
                            this.progressBar.Visibility = Visibility.Collapsed;
                            this.nextClose.Visibility = Visibility.Hidden;
                            this.updateClose.Visibility = Visibility.Visible;
                            this.nowInstall.Visibility = Visibility.Hidden;
                            closeBtn.IsEnabled = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error(ClassName, "HandlingDownloadWindowEvent()", e);
            }
        }
        /// <summary>
        /// Collapses the notes list when it is null or empty, so it takes no space in the layout.
        /// </summary>
        private void OnUpdateTextChanged()
        {
            if (string.IsNullOrEmpty(updateItems.Text))
            {
                updateItems.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                updateItems.Visibility = System.Windows.Visibility.Visible;
            }
        }
        /// <summary>
        /// Splits on '|', trims only spaces, and ends each entry with "\n". It stops at the first
        /// empty piece. For example, "a | b" gives "a\nb\n", "a||b" gives "a\n", and "" gives null.
        /// A null input throws inside the try, is logged, and also yields null.
        /// </summary>
        private string ParaseStrAndHandingIt(string strInfo)
        {
            string retStr = null;
            try
            {
                foreach (var info in strInfo.Split('|'))
                {
                    if (string.IsNullOrEmpty(info))
                    {
                        break;
                    }
                    // strip out whitespace charaters
                    retStr += info.Trim(' ') + "\n";
                }
                return retStr;
            }
            catch (Exception e)
            {
                Logger.Instance.Error(ClassName, "ParaseStr()", e);
            }
            return null;
        }
        // path is local path that the package has been download
        // mark, 安装参数用配置文件配置，有可能变
        private void InstallPackage(string packageFile)
        {
            try
            {
                string arguments = UpdateCore.Instance.GetInstallArguments();
                if (string.IsNullOrEmpty(arguments))
                {
                    arguments = @"/VERYSILENT /NORESTART";
                }
                ProcessStartInfo pInfo = new ProcessStartInfo();
                pInfo.FileName = packageFile;
                pInfo.Arguments = arguments;
                // The shell starts the installer, as .NET Framework did by default, so Windows can
                // ask for the elevation it needs.
                pInfo.UseShellExecute = true;

                // EnableRaisingEvents must be true, or Exited is never raised and the INSTALL
                // status would never be sent.
                Process proc = new Process()
                {
                    StartInfo = pInfo,
                    EnableRaisingEvents = true,
                };
                // Exited is raised on a worker thread, not the UI thread. That is why the toast is
                // created through Dispatcher.BeginInvoke.
                proc.Exited += delegate(object sender, EventArgs e)
                {
                    try
                    {
                        UpdateCore.Instance.CleanUpInstallInfo();
                        IntPtr intPtr = new IntPtr();

                        // Takes the first process named ZalsaBex, which can be this one.
                        // MainWindowHandle is zero when that process has no main window.
                        Process[] processes = Process.GetProcesses();
                        foreach (Process p in processes)
                        {
                            if (p.ProcessName.CompareTo("ZalsaBex") == 0)
                            {
                                intPtr = p.MainWindowHandle;
                                break;
                            }
                        }
                        // The payload has the same keys HandlingDownloadWindowEvent reads, with
                        // status INSTALL and the last stored version and notes.
                        string json_send = new JObject
                            {
                                new JProperty("downloadURL", ""),
                                new JProperty("version", version),
                                new JProperty("updateContents_Zh", uc_zh),
                                new JProperty("updateContents_En", uc_en),
                                new JProperty("path", ""),
                                new JProperty("errcode", ""),
                                new JProperty("status", "INSTALL"),
                                new JProperty("downloaded", ""),
                                new JProperty("total", ""),
                            }.ToString();
                        MainWindow.COPYDATASTRUCT copyDataStruct;
                        copyDataStruct.dwData = IntPtr.Zero;
                        // Byte count of the UTF-16 text including its terminator: a 100-character
                        // JSON gives (100 + 1) * 2 = 202.
                        copyDataStruct.cbData = (json_send.Length + 1) * 2;
                        copyDataStruct.lpData = json_send;
                        // When no window was found, only AutoUpdate mode reacts, with a completion
                        // toast and a countdown exit. Other modes get no notice.
                        if (IntPtr.Zero == intPtr)
                        {
                            if (mRunMode == RUNMODE.AutoUpdate)
                            {
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // 显示安装完成提示框
                                    CustomToastWindow toastWindow = new CustomToastWindow();
                                    toastWindow.ShowMessage("安装完成！");
                                    Thread thread = new Thread(new ThreadStart(new BackThread(mTimer).RunLoop));
                                    thread.IsBackground = true;
                                    thread.Start();
                                }));
                            }
                        }
                        else
                        {
                            // The receiving window handles this WM_COPYDATA in its INSTALL branch.
                            SendMessage(intPtr, WM_COPYDATA, IntPtr.Zero, ref copyDataStruct);
                        }
                    }
                    catch (Exception error)
                    {
                        nowInstall.IsEnabled = true;
                        nextClose.IsEnabled = true;
                        closeBtn.IsEnabled = true;
                        Logger.Instance.Error(ClassName, "Callback EventHandler", error.Message);
                    }
                    return;
                };
                // If Start throws, for example because the file is missing or the elevation prompt
                // is declined, the catch block re-enables the buttons that NowCommand disabled.
                proc.Start();
            }
            catch (Exception ex)
            {
                nowInstall.IsEnabled = true;
                nextClose.IsEnabled = true;
                closeBtn.IsEnabled = true;
                Logger.Instance.Error(ClassName, "InstallPackage()", ex.Message);
            }
        }
        /// <summary>
        /// Returns true when any of four top-level windows with the listed titles exists. The
        /// DOWNLOADED branch then postpones the silent install.
        /// </summary>
        private bool FindEvritraVoiceWindows()
        {
            bool isExist = false;
            var ptr_welvoro = FindWindow(null, "语音助手");
            var ptr_trans = FindWindow(null, "翻译助手");
            var ptr_dictation = FindWindow(null, "语音录入");
            var ptr_vosub = FindWindow(null, "字幕助手");
            if(ptr_welvoro != IntPtr.Zero || ptr_trans != IntPtr.Zero || ptr_dictation != IntPtr.Zero || ptr_vosub != IntPtr.Zero)
            {
                isExist = true;
            }

            return isExist;
        }
        // 退出进程
        public void Quit()
        {
            try
            {
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "Quit()", ex.Message);
            }
        }

        /// <summary>
        /// Reports to the client that the window has loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            CommonHelper.Instance.SendIPCLudpMsg((int)ToClientDataType.Check32Display);
        }

        /// <summary>
        /// Clears both settings, so the next check starts its time afresh.
        /// </summary>
        private void PromptLater_Unchecked(object sender, RoutedEventArgs e)
        {
            // 清空过期时间
            CommonHelper.Instance.WriteConfValue("setting", "Upgrade_PromptLater", "false");
            CommonHelper.Instance.WriteConfValue("setting", "Upgrade_PromptLaterTime", "");
        }

        /// <summary>
        /// Only the first check stores the current local time, formatted with the current culture.
        /// Later checks keep the stored time as long as it is not empty.
        /// </summary>
        private void PromptLater_Checked(object sender, RoutedEventArgs e)
        {
            CommonHelper.Instance.WriteConfValue("setting", "Upgrade_PromptLater", "true");
            if(string.IsNullOrEmpty(CommonHelper.Instance.ReadConfValue("setting", "Upgrade_PromptLaterTime")))
            {
                CommonHelper.Instance.WriteConfValue("setting", "Upgrade_PromptLaterTime", DateTime.Now.ToString());
            }
        }
    }
    /// <summary>
    /// Ends the whole process after a countdown; it is run on background threads so it does not
    /// keep the process alive by itself.
    /// </summary>
    public class BackThread
    {
        int mCount;
        public BackThread(int count)
        {
            mCount = count;
        }

        public void RunLoop()
        {
            // The pre-decrement means a count of n sleeps n - 1 seconds; a count of 1 or less
            // exits at once.
            while (--mCount > 0)
            {
                Thread.Sleep(1000);
            }
            // Environment.Exit ends the process with code 0 whatever windows are still open.
            Environment.Exit(0);
        }
    }
}
