/*
 * Drives UpdateWindow through its modes by setting CurrentMode and replacing UIData, each raising
 * PropertyChanged for the bindings. CheckPackageUpdates asks UpdateCore for a package and ends in
 * ReadyToUpdate or Completed, keeping the found UpdateInfo and telling the client window the
 * result. The Update Now command starts the download with that UpdateInfo. After that,
 * UpdateCore's UpdateEvent moves the mode through Downloading and Installing to Completed. A
 * Downloaded event itself triggers the install. Only the most recently constructed instance
 * receives those events.
 */
using SeldeVia.Common;
using SeldeVia.Properties;
using System;
using Evritra.Voice.Common;

namespace SeldeVia.ViewModel
{
    internal class UpdateWindowViewModel : ViewModelBase
    {
        private static readonly string ClassName = nameof(UpdateWindowViewModel);
        private static UpdateWindowViewModel _subscribedInstance;
        #region public properties
        public UpdateInfoData UpdateInfo { get; set; }

        private UpdateWindowMode _currentMode;
        public UpdateWindowMode CurrentMode
        {
            get { return _currentMode; }
            set
            {
                _currentMode = value;
                OnPropertyChanged(nameof(CurrentMode));
            }
        }

        private UpdateWindowInfoData _uiData;
        public UpdateWindowInfoData UIData
        {
            get { return _uiData; }
            set
            {
                _uiData = value; 
                OnPropertyChanged(nameof(UIData));
            }
        }
        #endregion
        #region public commands
        public DelegateCommand UpdateNowCommand { get; private set; }
        public DelegateCommand CancelCommand { get; private set; }

        #endregion
        #region constructor

        public UpdateWindowViewModel()
        {
            UpdateNowCommand = new DelegateCommand(OnUpdateNowCommandExecute, p => { return true; });
            CancelCommand = new DelegateCommand(OnCancelCommandExecute, p => { return true; });
            // UpdateCore is a singleton, so only the latest constructed view model stays
            // subscribed; the previous one is removed before this one is added.
            if (_subscribedInstance != null)
            {
                UpdateCore.Instance.UpdateEvent -= _subscribedInstance.OnUpdateEvent;
            }
            _subscribedInstance = this;
            // Removing before adding keeps at most one copy of this handler attached to
            // UpdateCore.
            UpdateCore.Instance.UpdateEvent -= OnUpdateEvent;
            UpdateCore.Instance.UpdateEvent += OnUpdateEvent;
            UIData = new UpdateWindowInfoData
            {
                MainContent = StringResources.Text_Detecting,
            };
            // None with the detecting text is the state shown until the first check finishes.
            CurrentMode = UpdateWindowMode.None;
        }

        #endregion
        #region public methods

        public bool CheckPackageUpdates()
        {
            try
            {
                // On a re-check from a finished state the view first goes back to the detecting
                // text.
                if (CurrentMode != UpdateWindowMode.None)
                {
                    UIData = new UpdateWindowInfoData
                    {
                        MainContent = StringResources.Text_Detecting,
                    };
                    CurrentMode = UpdateWindowMode.None;
                }
                // Blocks until UpdateCore answers; UpdateWindow calls this method from Task.Run so
                // the UI thread stays free.
                var (hasUpdate, updateInfo) = UpdateCore.Instance.CheckPackageUpdates();
                if (hasUpdate)
                {
                    UIData = new UpdateWindowInfoData
                    {
                        MainContent = StringResources.Text_NewPackageFound,
                        SubContent = string.Format(StringResources.Text_NewVersion, updateInfo?.Version),
                        UpdateDetails = ParaseUpdateContent(updateInfo?.UpdateContents_zh)
                    };
                    CurrentMode = UpdateWindowMode.ReadyToUpdate;
                    // Kept for OnUpdateNowCommandExecute and for the version and notes shown
                    // during install.
                    UpdateInfo = updateInfo;
                    MessageController.Instance.SendMessageToClient("newversiondetected");
                }
                else
                {
                    // Without an update the view shows the installed version and goes straight to
                    // Completed, which also allows TryToCheckPackageAgain to run a new check.
                    UIData = new UpdateWindowInfoData
                    {
                        MainContent = StringResources.Text_NoPackageFound,
                        SubContent = UpdateCore.Instance.GetCurrentAppVersion(),
                    }; 
                    CurrentMode = UpdateWindowMode.Completed;
                    UpdateInfo = null;
                    MessageController.Instance.SendMessageToClient("newversionnotdetected");
                }

                Logger.Instance.Info(ClassName, "CheckPackageUpdates", $"HasPackages={hasUpdate}.");
                return hasUpdate;
            }
            catch (Exception ex)
            {
                // Any failure is reported to both the UI and the client window as "no new
                // version", and the method returns false.
                Logger.Instance.Error(ClassName, "CheckPackageUpdates", "Exception=" + ex.Message);
                UIData = new UpdateWindowInfoData
                {
                    MainContent = StringResources.Text_NoPackageFound,
                    SubContent = UpdateCore.Instance.GetCurrentAppVersion(),
                };
                CurrentMode = UpdateWindowMode.Completed;
                UpdateInfo = null;
                MessageController.Instance.SendMessageToClient("newversionnotdetected");
                return false;
            }

        }

        #endregion

        #region private methods
        private void OnUpdateEvent(UpdateEventData e)
        {
            Logger.Instance.Info(ClassName, "OnUpdateEvent", $"UpdateStatus={e.Status}.");
            try
            {
                switch (e.Status)
                {
                    case UpdateStatus.Downloading:
                        // Bytes become megabytes rounded to one decimal through formatting and
                        // parsing, e.g. 1,600,000 bytes gives 1.5259... and then 1.5.
                        UIData.DownloadSize = double.Parse((e.DownLoadedSize / 1024d / 1024d).ToString("0.0"));
                        UIData.TotalSize = double.Parse((e.TotalSize / 1024d / 1024d).ToString("0.0"));
                        // Mode is set only on the first progress event, so later events update
                        // sizes without re-raising CurrentMode.
                        if (CurrentMode != UpdateWindowMode.Downloading)
                        {
                            CurrentMode = UpdateWindowMode.Downloading;
                        }
                        break;
                    case UpdateStatus.Downloaded:
                        // The view is left unchanged here; the Installing case below replaces it.
                        UpdateCore.Instance.InstallPackage(e.LocalStorePath, UpdateInfo?.InstallArguments);
                        break;
                    case UpdateStatus.Installing:
                        UIData = new UpdateWindowInfoData
                        {
                            MainContent = StringResources.Text_Installing,
                            SubContent = UpdateInfo?.Version,
                        };
                        if (CurrentMode != UpdateWindowMode.Installing)
                        {
                            CurrentMode = UpdateWindowMode.Installing;
                        }

                        break;
                    case UpdateStatus.Installed:
                        UIData = new UpdateWindowInfoData
                        {
                            MainContent = StringResources.Text_Install_Succeed,
                            SubContent = UpdateInfo?.Version,
                            UpdateDetails = ParaseUpdateContent(UpdateInfo?.UpdateContents_zh)
                        };
                        CurrentMode = UpdateWindowMode.Completed;
                        // After a successful install the client is told that no new version is
                        // pending; the Error case sends nothing.
                        MessageController.Instance.SendMessageToClient("newversionnotdetected");
                        break;
                    case UpdateStatus.Error:
                        UIData = new UpdateWindowInfoData
                        {
                            MainContent = StringResources.Text_Install_Failed,
                            SubContent = UpdateInfo?.Version,
                            UpdateDetails = ParaseUpdateContent(UpdateInfo?.UpdateContents_zh)
                        };
                        CurrentMode = UpdateWindowMode.Completed;
                        break;
                }
            }
            catch (Exception ex)
            {
                // A failure inside one event is logged and leaves the current mode and UIData as
                // they were.
                Logger.Instance.Error(ClassName, "OnUpdateEvent", "Exception=" + ex.Message);
            }
        }

        private void OnUpdateNowCommandExecute(object obj)
        {
            // The command only acts after CheckPackageUpdates found a package and stored its
            // UpdateInfo.
            if (CurrentMode != UpdateWindowMode.ReadyToUpdate)
            {
                Logger.Instance.Info(ClassName, "OnUpdateNowCommandExecute", "Not in ReadyToUpdate status.");
                return;
            }

            if (UpdateInfo == null)
            {
                Logger.Instance.Info(ClassName, "OnUpdateNowCommandExecute", "Unable to get update info.");
                return;
            }

            // When DownloadPackages returns false, the download-failed text is shown and the flow
            // ends in Completed.
            if (!UpdateCore.Instance.DownloadPackages(UpdateInfo))
            {
                UIData = new UpdateWindowInfoData
                {
                    MainContent = StringResources.Text_Download_Failed,
                };
                CurrentMode = UpdateWindowMode.Completed;
                return;
            }

            // Sizes start at 0 until the first Downloading event fills them in.
            UIData = new UpdateWindowInfoData
            {
                MainContent = StringResources.Text_Downloading,
                SubContent = UpdateInfo.Version,
                DownloadSize = 0,
                TotalSize = 0
            };
            CurrentMode = UpdateWindowMode.Downloading;
        }

        private void OnCancelCommandExecute(object obj)
        {

        }

        /// <summary>
        /// Turns "&lt;item&gt;…&lt;/item&gt;" release notes into one line per item.
        /// "&lt;item&gt;A&lt;/item&gt;&lt;item&gt; B &lt;/item&gt;" splits into "A&lt;/item&gt;"
        /// and " B &lt;/item&gt;", loses the closing tags and outer spaces, and becomes "A\nB\n".
        /// Text before the first tag is kept as a line too. Null or empty input, or input that is
        /// only "&lt;item&gt;", yields null.
        /// </summary>
        private string ParaseUpdateContent(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }
            try
            {
                string temp = null;                
                var xmlContent = content.Split(new string[] { "<item>" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var sub in xmlContent)
                {
                    if (!string.IsNullOrEmpty(sub))
                    {
                        string subTemp = sub;
                        if (sub.Contains("</item>"))
                        {
                            subTemp = sub.Replace("</item>", "");
                        }

                        subTemp = subTemp.Trim(' ');
                        // temp starts null, and concatenating onto null in C# yields just the
                        // right side, so the first item needs no special case.
                        temp += subTemp + "\n";
                    }
                }
                return temp;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "ParaseUpdateContent", ex.Message);
            }

            return null;
        }
        #endregion
    }
}
