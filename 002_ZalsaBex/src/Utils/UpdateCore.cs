using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Evritra.Voice.Common;
using Newtonsoft.Json.Linq;
using SeldeVia.Common;

namespace ZalsaBex.Utils
{
    /// <summary>
    /// The update behind the ZalsaBex window: the feed check, the download and the package clean-up
    /// run through SeldeVia's UpdateCore, and each stage reaches the window as a WM_COPYDATA JSON
    /// status message (CHECKFORVERSONINFO, DOWNLOADING, DOWNLOADED, NOUPDATESVERSION,
    /// UPDATESVERSIONERR).
    /// </summary>
    public class UpdateCore
    {
        #region Fields

        private static readonly string ClassName = nameof(UpdateCore);

        private static UpdateCore _sInstance;

        private static readonly object _sLock = new object();

        private const int WM_COPYDATA = 0x004A;

        private const string ERR_Update_File_Not_Found = "1004";

        private const string ERR_Download_Failed = "1005";

        private RUNMODE _runMode;

        /// <summary>
        /// The newer version the last check found.
        /// </summary>
        private UpdateInfoData _updateInfo;

        private bool _isDownloadStarted;

        private string _localStorePath;

        #endregion

        #region Native

        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref MainWindow.COPYDATASTRUCT lParam);

        #endregion

        #region Properties

        public static UpdateCore Instance
        {
            get
            {
                if (_sInstance == null)
                {
                    lock (_sLock)
                    {
                        if (_sInstance == null)
                        {
                            _sInstance = new UpdateCore();
                        }
                    }
                }

                return _sInstance;
            }
        }

        #endregion

        #region Constructor

        private UpdateCore()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Called from the window's constructor once its message hook is set. The check runs on a
        /// pool thread; a newer version is then downloaded unless the run mode is AskforUpdate,
        /// which only asks.
        /// </summary>
        public void CheckForUpdates(bool isTest, RUNMODE mode)
        {
            Logger.Instance.Info(ClassName, nameof(CheckForUpdates), "Begin");
            _runMode = mode;
            Task.Run(() =>
            {
                string message;
                try
                {
                    message = CheckStatus(isTest, CommonHelper.Instance.GetAppBuildVersion());
                }
                catch (Exception ex)
                {
                    // A check that fails, such as on a feed version that is no version number,
                    // found no usable update file either.
                    Logger.Instance.Error(ClassName, nameof(CheckForUpdates), "Failed for {0}", ex.Message);
                    message = StatusMessage("UPDATESVERSIONERR", null, errcode: ERR_Update_File_Not_Found);
                }
                SendToWindow(message);
                DownloadIfWanted();
            });
            Logger.Instance.Info(ClassName, nameof(CheckForUpdates), "End");
        }

        /// <summary>
        /// A mode other than AskforUpdate starts the download of a version found and not yet
        /// downloaded.
        /// </summary>
        public void SetUpdateMode(RUNMODE mode)
        {
            Logger.Instance.Info(ClassName, nameof(SetUpdateMode), "Begin " + mode);
            _runMode = mode;
            DownloadIfWanted();
            Logger.Instance.Info(ClassName, nameof(SetUpdateMode), "End");
        }

        /// <summary>
        /// The feed's installArguments; null when none were given.
        /// </summary>
        public string GetInstallArguments()
        {
            return _updateInfo?.InstallArguments;
        }

        /// <summary>
        /// Deletes the downloaded package's folder once the installer has ended.
        /// </summary>
        public void CleanUpInstallInfo()
        {
            Logger.Instance.Info(ClassName, nameof(CleanUpInstallInfo), "Begin");
            if (!string.IsNullOrEmpty(_localStorePath))
            {
                SeldeVia.Common.UpdateCore.Instance.DeleteInstallPackageFolder(Path.GetDirectoryName(_localStorePath));
            }
            Logger.Instance.Info(ClassName, nameof(CleanUpInstallInfo), "End");
        }

        /// <summary>
        /// Checks the feed against the installed version and returns the status message for the
        /// window: CHECKFORVERSONINFO for a newer version, NOUPDATESVERSION for none, and
        /// UPDATESVERSIONERR 1004 when no valid update file was found.
        /// </summary>
        private string CheckStatus(bool isTest, string currentVersion)
        {
            var (hasNewVersion, updateInfo) = SeldeVia.Common.UpdateCore.Instance.CheckPackageUpdates(isTest, currentVersion);
            if (hasNewVersion)
            {
                _updateInfo = updateInfo;
                return StatusMessage("CHECKFORVERSONINFO", updateInfo);
            }

            // Without a valid feed the check hands back only the installed version.
            if (!updateInfo.IsValid())
            {
                return StatusMessage("UPDATESVERSIONERR", updateInfo, errcode: ERR_Update_File_Not_Found);
            }
            return StatusMessage("NOUPDATESVERSION", updateInfo);
        }

        private void DownloadIfWanted()
        {
            lock (_sLock)
            {
                if (_updateInfo == null || _isDownloadStarted || _runMode == RUNMODE.AskforUpdate)
                {
                    return;
                }
                _isDownloadStarted = true;
            }
            SeldeVia.Common.UpdateCore.Instance.UpdateEvent += OnUpdateEvent;
            SeldeVia.Common.UpdateCore.Instance.DownloadPackages(_updateInfo);
        }

        private void OnUpdateEvent(UpdateEventData updateEvent)
        {
            switch (updateEvent.Status)
            {
                case UpdateStatus.Downloading:
                    SendToWindow(StatusMessage("DOWNLOADING", _updateInfo,
                        downloaded: ((long)updateEvent.DownLoadedSize).ToString(),
                        total: ((long)updateEvent.TotalSize).ToString()));
                    break;
                case UpdateStatus.Downloaded:
                    _localStorePath = updateEvent.LocalStorePath;
                    // The window's JSON clean-up breaks escaped backslashes, so the path goes with
                    // forward slashes, which Windows takes as well.
                    SendToWindow(StatusMessage("DOWNLOADED", _updateInfo, path: _localStorePath.Replace('\\', '/')));
                    break;
                case UpdateStatus.Error:
                    SendToWindow(StatusMessage("UPDATESVERSIONERR", _updateInfo, errcode: ERR_Download_Failed));
                    break;
            }
        }

        /// <summary>
        /// The window reads all eight keys. Its update notes are the feed's items joined by '|'.
        /// </summary>
        private static string StatusMessage(string status, UpdateInfoData updateInfo, string path = "",
            string errcode = "", string downloaded = "", string total = "")
        {
            return new JObject
            {
                new JProperty("downloadURL", updateInfo?.DownloadURL ?? ""),
                new JProperty("version", updateInfo?.Version ?? ""),
                new JProperty("updateContents_Zh", JoinItems(updateInfo?.UpdateContents_zh)),
                new JProperty("updateContents_En", JoinItems(updateInfo?.UpdateContents_en)),
                new JProperty("path", path),
                new JProperty("errcode", errcode),
                new JProperty("status", status),
                new JProperty("downloaded", downloaded),
                new JProperty("total", total),
            }.ToString();
        }

        /// <summary>
        /// Splits the feed's notes at their items as SeldeVia's window does: "&lt;item&gt;Fix
        /// A&lt;/item&gt;&lt;item&gt;Add B&lt;/item&gt;" gives "Fix A|Add B".
        /// </summary>
        private static string JoinItems(string updateContents)
        {
            if (string.IsNullOrEmpty(updateContents))
            {
                return "";
            }
            var items = updateContents.Split(new[] { "<item>" }, StringSplitOptions.RemoveEmptyEntries)
                .Select(item => item.Replace("</item>", "").Trim())
                .Where(item => item.Length > 0);
            return string.Join("|", items);
        }

        /// <summary>
        /// The window is found by its title in MainWindow.xaml; it has a handle, hidden or not,
        /// from its constructor on.
        /// </summary>
        private void SendToWindow(string message)
        {
            try
            {
                MainWindow.COPYDATASTRUCT copyDataStruct;
                copyDataStruct.dwData = IntPtr.Zero;
                copyDataStruct.cbData = (message.Length + 1) * 2;
                copyDataStruct.lpData = message;
                SendMessage(FindWindow(null, "ZalsaBex"), WM_COPYDATA, IntPtr.Zero, ref copyDataStruct);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, nameof(SendToWindow), ex.Message);
            }
        }

        #endregion
    }
}
