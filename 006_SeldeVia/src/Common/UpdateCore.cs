/*
 * Checks a remote XML feed for a newer release of the application, downloads the installer into a
 * folder made for that download, verifies the installer's signature and runs it. One shared
 * instance reports progress through the UpdateEvent callback, with statuses that run from feed
 * lookup through Downloading, Downloaded, Installing and Installed, or end in an error code. The
 * usual order is CheckPackageUpdates, which blocks and returns the parsed feed, then
 * DownloadPackages with that feed, then InstallPackage with the LocalStorePath from the Downloaded
 * event. A settings file under local application data remembers the download folder and file name
 * between runs. That lets a partial download resume with an HTTP range request, and lets a
 * finished one be reused once its version, size and signature check out.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Evritra.CertificateValidation;
using Evritra.Voice.Common;

namespace SeldeVia.Common
{
    /// <summary>
    /// Holds no per-call state of its own: each method works from its arguments, the settings file
    /// and the network, so the single instance can serve several callers.
    /// </summary>
    public class UpdateCore
    {
        #region Fields

        private static readonly string ClassName = nameof(UpdateCore);

        /// <summary>
        /// Created on first use of Instance and never replaced afterwards.
        /// </summary>
        private static UpdateCore _sInstance;

        /// <summary>
        /// Guards only the creation of _sInstance; the update methods themselves take no lock.
        /// </summary>
        private static readonly object _sLock = new object();

        /// <summary>
        /// The feed read when the caller asks for the test channel; _updateInfoUrl below is used
        /// otherwise.
        /// </summary>
        private readonly string _testUpdateInfoUrl =
            @"https://downloads.example/dtsw/test/QUATAVIK/VoiceAssistant.xml";

        private readonly string _updateInfoUrl = @"https://downloads.example/dtsw/QUATAVIK/VoiceAssistant.xml";

        /// <summary>
        /// In milliseconds, as HttpWebRequest.Timeout expects, so each request may wait ten
        /// seconds.
        /// </summary>
        private const int HttpRequestTimeout = 10 * 1000;

        /// <summary>
        /// Handlers run on whichever thread raises them: a thread-pool task, the worker thread of
        /// the obsolete combined method, or the thread that delivers the installer's Exited event.
        /// A handler that touches UI has to marshal back itself.
        /// </summary>
        public Action<UpdateEventData> UpdateEvent;

        #endregion

        #region Properties

        public static UpdateCore Instance
        {
            // Checks the field once without the lock and again inside it, so only the first
            // callers pay for the lock and two racing callers still end up with one instance.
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

        /// <summary>
        /// Private, so Instance is the only way to get an object.
        /// </summary>
        private UpdateCore()
        {
        }

        #endregion

        #region Methods

        public (bool hasNewVersion, UpdateInfoData updateInfo) CheckPackageUpdates()
        {
            // The switch comes from the update section of the configuration; only the exact
            // lowercase text "true" selects the test feed, so "True" or "1" stay on the release
            // feed.
            var isTestString = NativeHelper.ReadConfValue("update", "PRD_Test");
            var isTest = false;
            if (string.Equals(isTestString, "true", StringComparison.Ordinal))
            {
                isTest = true;
            }

            // The installed version comes from the registry here; the overload below lets a caller
            // supply both values itself.
            return CheckPackageUpdates(isTest, GetCurrentAppVersion());
        }

        /// <summary>
        /// The same check with the feed and the installed version given by the caller: ZalsaBex takes
        /// its test flag from its command line and compares with the version its window shows.
        /// </summary>
        public (bool hasNewVersion, UpdateInfoData updateInfo) CheckPackageUpdates(bool isTest, string currentVer)
        {
            // The locals are written inside the task, and Wait makes this call synchronous, so
            // they are complete by the time the tuple is returned.
            var hasNewVersion = false;
            UpdateInfoData update = null;
            Task.Run(() =>
            {
                var data = DownLoadUpdateInfo(isTest);
                var updateInfo = ParseDataXml(data);
                if (updateInfo == null || !updateInfo.IsValid())
                {
                    Logger.Instance.Error(ClassName, nameof(CheckPackageUpdates),
                        "Unable to get update info.");
                    // On a missing or invalid feed the caller still gets an object, carrying its
                    // own version, with hasNewVersion left false. No event is raised for this
                    // failure, only a log line.
                    update = new UpdateInfoData {Version = currentVer};
                    return;
                }

                update = updateInfo;
                Logger.Instance.Info(ClassName, nameof(CheckPackageUpdates),
                    $"CurrentVer={currentVer}, ServerVer={updateInfo.Version}.");
                // Only a strictly newer server version counts. An equal or older one leaves
                // hasNewVersion false, while update still holds the server's data.
                if (CheckVersion(currentVer, updateInfo.Version))
                {
                    hasNewVersion = true;
                }

                return;
            }).Wait();

            return (hasNewVersion, update);
        }

        /// <summary>
        /// Returns as soon as the background task starts. True means only that the input was valid;
        /// the outcome arrives later through UpdateEvent as Downloaded, Downloading progress, or
        /// Error.
        /// </summary>
        public bool DownloadPackages(UpdateInfoData updateInfo)
        {
            if (updateInfo == null || !updateInfo.IsValid())
            {
                Logger.Instance.Info(ClassName, nameof(DownloadPackages),
                    "Invalid param");
                return false;
            }

            Task.Run(() =>
            {
                // CheckFileExist already falls back to a fresh record in most cases. It returns
                // null only after an exception, for example a local file whose version text cannot
                // be parsed, so this second attempt starts over in a new folder.
                var fileInfo = CheckFileExist(updateInfo);
                if (fileInfo == null)
                {
                    fileInfo = GenerateNewFileInfo(updateInfo);
                }

                if (fileInfo == null)
                {
                    Logger.Instance.Info(ClassName, nameof(DownloadPackages),
                        "Unable to Generage download file info.");
                    UpdateEvent?.Invoke(new UpdateEventData
                    {
                        Status = UpdateStatus.Error,
                        ErrorCode = UpdateErrorCode.ERR_NoLocalFileInfo
                    });
                    return;
                }

                // A complete, correctly signed package from an earlier run is reported at once,
                // with no network transfer.
                if (fileInfo.FileStatus == DownLoadFileStatus.LocalFile_DownLoaded)
                {
                    var updateEvent = new UpdateEventData
                    {
                        Status = UpdateStatus.Downloaded,
                        LocalStorePath = fileInfo.LocalStorePath,
                        UpdateInfo = updateInfo,
                        ErrorCode = UpdateErrorCode.Succeed
                    };
                    UpdateEvent?.Invoke(updateEvent);
                    return;
                }

                // Covers both a fresh download (NoFile) and a resume (UnDownLoaded);
                // DownLoadInstallPack tells them apart by FileStatus.
                DownLoadInstallPack(updateInfo, fileInfo);
                return;
            });

            return true;
        }

        /// <summary>
        /// Runs the feed check, version comparison and download in one background thread and
        /// reports every step, including "no new version", only through UpdateEvent.
        /// </summary>
        [Obsolete]
        public void CheckPackageUpdatesAndDownload(bool isTest)
        {
            var thread = new Thread(() =>
            {
                var data = DownLoadUpdateInfo(isTest);
                var updateInfo = ParseDataXml(data);
                if (updateInfo == null || !updateInfo.IsValid())
                {
                    Logger.Instance.Error(ClassName, nameof(CheckPackageUpdatesAndDownload),
                        "Unable to get update info.");
                    UpdateEvent?.Invoke(new UpdateEventData
                    {
                        Status = UpdateStatus.Error,
                        ErrorCode = UpdateErrorCode.ERR_NoUpdateInfo
                    });
                    return;
                }

                // Raised before the version comparison, so a handler learns that the feed was read
                // even when no download follows.
                UpdateEvent?.Invoke(new UpdateEventData
                {
                    Status = UpdateStatus.GetUpdateInfo,
                    ErrorCode = UpdateErrorCode.Succeed
                });

                // Always compares with the registry version, unlike the overload of
                // CheckPackageUpdates that accepts one from the caller.
                if (CheckVersion(GetCurrentAppVersion(), updateInfo.Version))
                {
                    var fileInfo = CheckFileExist(updateInfo);
                    if (fileInfo == null)
                    {
                        fileInfo = GenerateNewFileInfo(updateInfo);
                    }

                    if (fileInfo == null)
                    {
                        Logger.Instance.Info(ClassName, nameof(DownloadPackages),
                            "Unable to Generage download file info.");
                        UpdateEvent?.Invoke(new UpdateEventData
                        {
                            Status = UpdateStatus.Error,
                            ErrorCode = UpdateErrorCode.ERR_NoLocalFileInfo
                        });
                        return;
                    }

                    if (fileInfo.FileStatus == DownLoadFileStatus.LocalFile_DownLoaded)
                    {
                        var updateEvent = new UpdateEventData
                        {
                            Status = UpdateStatus.Downloaded,
                            LocalStorePath = fileInfo.LocalStorePath,
                            UpdateInfo = updateInfo,
                            ErrorCode = UpdateErrorCode.Succeed
                        };
                        UpdateEvent?.Invoke(updateEvent);

                        return;
                    }

                    DownLoadInstallPack(updateInfo, fileInfo);
                }
                else
                {
                    // Unlike CheckPackageUpdates, this path tells the subscriber explicitly that
                    // nothing newer exists.
                    var status = new UpdateEventData
                    {
                        Status = UpdateStatus.NoNewVersion,
                        ErrorCode = UpdateErrorCode.Succeed
                    };
                    UpdateEvent?.Invoke(status);
                }
            });

            thread.Start();
        }

        /// <summary>
        /// Starts the installer without waiting for it. True means the process started; the final
        /// result comes later as Installed or Error through UpdateEvent.
        /// </summary>
        public bool InstallPackage(string packPath, string arguments)
        {
            Process installProcess = null;

            Logger.Instance.Info(ClassName, nameof(InstallPackage),
                $"packPath={packPath}, arguments={arguments}.");

            try
            {
                if (string.IsNullOrEmpty(packPath) || !File.Exists(packPath))
                {
                    // This early false skips the error event at the end, so a missing file is
                    // reported only by the return value.
                    return false;
                }

                // The shell starts the installer, so Windows can ask for the elevation it needs.
                var startInfo = new ProcessStartInfo
                {
                    FileName = packPath,
                    Arguments = arguments,
                    UseShellExecute = true
                };

                // EnableRaisingEvents must be set before Start, or the Exited handler below would
                // never be called.
                installProcess = new Process
                {
                    StartInfo = startInfo,
                    EnableRaisingEvents = true
                };

                installProcess.Exited += (s, e) =>
                {
                    if (installProcess.HasExited)
                    {
                        // Exit code 0 counts as a successful install. Any other code is reported
                        // with the same error code the download failures use.
                        if (installProcess.ExitCode == 0)
                        {
                            UpdateEvent?.Invoke(new UpdateEventData
                            {
                                Status = UpdateStatus.Installed,
                                ErrorCode = UpdateErrorCode.Succeed
                            });
                        }
                        else
                        {
                            UpdateEvent?.Invoke(new UpdateEventData
                            {
                                Status = UpdateStatus.Error,
                                ErrorCode = UpdateErrorCode.ERR_Download_Failed
                            });
                        }

                        // Removes the folder that held the installer once it has finished,
                        // whatever the result. DeleteInstallPackageFolder only touches folders
                        // under the update area.
                        DeleteInstallPackageFolder(Path.GetDirectoryName(packPath));
                    }
                };

                installProcess.Start();

                // Raised right after the process starts, while the installer may still be showing
                // its own UI.
                UpdateEvent?.Invoke(new UpdateEventData
                {
                    Status = UpdateStatus.Installing,
                    ErrorCode = UpdateErrorCode.Succeed
                });
                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, nameof(InstallPackage), $"Exception={ex.Message}");
            }

            UpdateEvent?.Invoke(new UpdateEventData
            {
                Status = UpdateStatus.Error,
                ErrorCode = UpdateErrorCode.ERR_Download_Failed
            });
            return false;
        }

        /// <summary>
        /// Deletes a whole directory tree, but only when the path contains the prefix of the
        /// per-download folders that GenerateLocalStorePath creates. Any other path is left alone,
        /// and errors are logged, not thrown.
        /// </summary>
        public void DeleteInstallPackageFolder(string packFolderPath)
        {
            try
            {
                if (string.IsNullOrEmpty(packFolderPath))
                {
                    return;
                }

                // For example, a folder made by GenerateLocalStorePath ends in "update\Update-"
                // followed by a GUID and matches this prefix, while the parent "update" folder
                // itself does not.
                var folderPrefix = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
                                   @"\Evritra\LVAD\update\Update-";
                if (packFolderPath.IndexOf(folderPrefix) != -1 &&
                    Directory.Exists(packFolderPath))
                {
                    Directory.Delete(packFolderPath, true);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, nameof(DeleteInstallPackageFolder), $"Failed for {ex.Message}");
            }
        }

        /// <summary>
        /// Returns the feed text, or an empty string when no attempt succeeds. ParseDataXml turns
        /// that empty string into null.
        /// </summary>
        private string DownLoadUpdateInfo(bool isTest)
        {
            var responseResult = "";
            var downloadUrlString = isTest ? _testUpdateInfoUrl : _updateInfoUrl;
            var retryCount = 0;
            // At most three attempts, and none at all when the machine reports no internet
            // connection. An exception in one attempt is logged and the loop goes on to the next.
            while (NativeHelper.IsInternetAvailable() && retryCount < 3)
            {
                try
                {
                    retryCount += 1;
                    var request = (HttpWebRequest) WebRequest.Create(downloadUrlString);
                    request.Timeout = HttpRequestTimeout;
                    var response = (HttpWebResponse) request.GetResponse();
                    // A non-OK status uses up one of the three attempts, just as an exception
                    // does.
                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        Logger.Instance.Info(ClassName, nameof(DownLoadUpdateInfo),
                            $"Wait HttpWebResponse obj timeout");
                        continue;
                    }

                    using (var responseStream = response.GetResponseStream())
                    using (var reader = new StreamReader(responseStream, System.Text.Encoding.GetEncoding("utf-8")))
                    {
                        responseResult = reader.ReadToEnd();
                        response.Close();
                        break;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error(ClassName, nameof(DownLoadUpdateInfo), "Failed for {0}", ex.Message);
                }
            }

            return responseResult;
        }

        /// <summary>
        /// Decides how to continue from whatever file the settings point to: resume it, reuse it,
        /// or start over in a new folder. Every start-over path goes through GenerateNewFileInfo,
        /// which also deletes the old folder.
        /// </summary>
        private DownLoadFileInfoData CheckFileExist(UpdateInfoData updateInfo)
        {
            if (updateInfo == null || !updateInfo.IsValid())
            {
                return null;
            }

            var path = ReadConfValue("setting", "UpdateTempDir");
            var packName = ReadConfValue("setting", "InstallPackedName");
            // When no earlier download is recorded both values are empty, the combined path is
            // empty, File.Exists returns false, and a fresh record is made.
            var downLoadStorePath = Path.Combine(path, packName);
            try
            {
                if (!File.Exists(downLoadStorePath))
                {
                    return GenerateNewFileInfo(updateInfo);
                }

                // A version read from a file that has none, or is only partly written, makes the
                // Version constructor throw, and the catch below returns null.
                var localPackageVersion = new Version(GetFileVersion(downLoadStorePath));
                var serverPackageVersion = new Version(updateInfo.Version);

                // A leftover installer from a different release is discarded instead of resumed.
                if (localPackageVersion != serverPackageVersion)
                {
                    return GenerateNewFileInfo(updateInfo);
                }

                // A failed size query yields 0, so any non-empty local file then counts as too
                // large and the download starts over.
                var serverSideFileSize = GetServerSideFileSize(updateInfo.DownloadURL);
                var localFileSize = GetFileSize(downLoadStorePath);
                // For example, 4,000,000 bytes on disk against 10,000,000 on the server resumes
                // from offset 4,000,000. A local file larger than the server's cannot belong to it
                // and is replaced.
                if (localFileSize < serverSideFileSize)
                {
                    return new DownLoadFileInfoData
                    {
                        FileStatus = DownLoadFileStatus.LocalFile_UnDownLoaded,
                        CurrentDownLoadSize = localFileSize,
                        LocalStorePath = downLoadStorePath
                    };
                }
                else if (localFileSize > serverSideFileSize)
                {
                    return GenerateNewFileInfo(updateInfo);
                }

                // Equal sizes alone don't prove the file is complete and intact; it is reused only
                // if its signature also passes.
                if (CheckSignature(downLoadStorePath))
                {
                    return new DownLoadFileInfoData
                    {
                        FileStatus = DownLoadFileStatus.LocalFile_DownLoaded,
                        CurrentDownLoadSize = localFileSize,
                        LocalStorePath = downLoadStorePath
                    };
                }

                return GenerateNewFileInfo(updateInfo);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, nameof(CheckFileExist), "Failed message is ,{0}", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Forgets and deletes any earlier download folder, then creates a new empty one for this
        /// package. The returned record starts at size 0 with status NoFile.
        /// </summary>
        private DownLoadFileInfoData GenerateNewFileInfo(UpdateInfoData updateInfo)
        {
            if (updateInfo == null || !updateInfo.IsValid())
            {
                return null;
            }

            try
            {
                var folder = ReadConfValue("setting", "UpdateTempDir");
                // The recorded values are cleared before the folder is deleted, so a failure
                // part-way leaves no record pointing at a half-deleted folder.
                WriteConfValue("setting", "UpdateTempDir", "");
                WriteConfValue("setting", "InstallPackedName", "");
                if (!string.IsNullOrEmpty(folder))
                {
                    DeleteInstallPackageFolder(folder);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, nameof(GenerateNewFileInfo), $"Exception={ex.Message}.");
            }

            // LocalStorePath is null if the new folder could not be created. DownLoadInstallPack
            // then fails to open the file and reports an error.
            return new DownLoadFileInfoData
            {
                FileStatus = DownLoadFileStatus.LocalFile_NoFile,
                CurrentDownLoadSize = 0,
                LocalStorePath = GenerateLocalStorePath(updateInfo.DownloadURL)
            };
        }

        /// <summary>
        /// Streams the installer into LocalStorePath, appending to any bytes already there, raises
        /// Downloading after each read, then verifies the signature. It ends with exactly one
        /// Downloaded event on success and an Error event on failure.
        /// </summary>
        private void DownLoadInstallPack(UpdateInfoData updateInfo, DownLoadFileInfoData fileInfo)
        {
            if (!updateInfo.IsValid())
            {
                Logger.Instance.Info(ClassName, nameof(DownLoadInstallPack),
                    $"UpdateResponse data is invaild");
                return;
            }

            var loadStorePath = fileInfo.LocalStorePath;
            var retryCount = 0;
            // A retry happens only after a non-success status. An exception or a failed signature
            // check leaves the loop at once through break.
            while (NativeHelper.IsInternetAvailable() && retryCount < 3)
            {
                try
                {
                    retryCount += 1;
                    var downloadRequest = (HttpWebRequest) WebRequest.Create(updateInfo.DownloadURL);
                    downloadRequest.Timeout = HttpRequestTimeout;
                    if (fileInfo.FileStatus == DownLoadFileStatus.LocalFile_UnDownLoaded)
                    {
                        // Asks only for the bytes after those already on disk. The server then
                        // answers 206 and ContentLength counts just the remainder; the cast limits
                        // the offset to the int range.
                        downloadRequest.AddRange((int) fileInfo.CurrentDownLoadSize);
                    }

                    var response = (HttpWebResponse) downloadRequest.GetResponse();
                    if (response.StatusCode != HttpStatusCode.OK && response.StatusCode != HttpStatusCode.PartialContent)
                    {
                        Logger.Instance.Info(ClassName, nameof(DownLoadInstallPack),
                            $"wait HttpWebRequest timeout");
                        continue;
                    }

                    var bytesToRead = response.ContentLength;
                    // The whole remaining body is buffered in memory at its full length, and each
                    // read fills the next part of that buffer.
                    var downLoadDataBytes = new byte[bytesToRead];
                    using (var downloadResponseStream = response.GetResponseStream())
                    {
                        var currentDownLoadSize = 0;
                        // Append mode puts new bytes after the partial file, which is what makes
                        // resuming work; a fresh download starts from an empty new folder.
                        using (var appFileStream = new FileStream(loadStorePath, FileMode.Append, FileAccess.Write,
                            FileShare.ReadWrite))
                        {
                            do
                            {
                                var singleReadByte =
                                    downloadResponseStream.Read(downLoadDataBytes, currentDownLoadSize,
                                        (int) (bytesToRead - currentDownLoadSize));
                                // A read of zero bytes before the expected length means the server
                                // closed early. The exception leads to the catch, which reports
                                // the error and keeps the partial file for a later resume.
                                if (singleReadByte == 0 && currentDownLoadSize < bytesToRead)
                                {
                                    throw new IOException("Connection closed before the full response was received.");
                                }
                                var singleReadBytes = new byte[singleReadByte];
                                Array.Copy(downLoadDataBytes, currentDownLoadSize, singleReadBytes, 0,
                                    singleReadBytes.Length);
                                currentDownLoadSize += singleReadByte;
                                appFileStream.Write(singleReadBytes, 0, singleReadByte);
                                // Progress is reported against the whole file. For example,
                                // 4,000,000 bytes resumed plus 1,000,000 read of 6,000,000
                                // remaining gives DownLoadedSize 5,000,000 and TotalSize
                                // 10,000,000.
                                var downloadingEvent = new UpdateEventData
                                {
                                    Status = UpdateStatus.Downloading,
                                    LocalStorePath = fileInfo.LocalStorePath,
                                    UpdateInfo = updateInfo,
                                    ErrorCode = UpdateErrorCode.Succeed,
                                    DownLoadedSize = currentDownLoadSize + fileInfo.CurrentDownLoadSize,
                                    TotalSize = bytesToRead + fileInfo.CurrentDownLoadSize
                                };
                                UpdateEvent?.Invoke(downloadingEvent);
                            } while (currentDownLoadSize < bytesToRead);

                            appFileStream.Close();
                        }

                        // A file that fails here stays on disk. On the next run CheckFileExist
                        // finds it with matching size and failing signature, and starts over.
                        if (!CheckSignature(loadStorePath))
                        {
                            Logger.Instance.Error(ClassName, nameof(DownLoadInstallPack),
                                "Install package signature verification failed.");
                            UpdateEvent?.Invoke(new UpdateEventData
                            {
                                Status = UpdateStatus.Error,
                                LocalStorePath = fileInfo.LocalStorePath,
                                UpdateInfo = updateInfo,
                                ErrorCode = UpdateErrorCode.ERR_Download_Failed
                            });
                            break;
                        }

                        var finishedEvent = new UpdateEventData
                        {
                            Status = UpdateStatus.Downloaded,
                            LocalStorePath = fileInfo.LocalStorePath,
                            UpdateInfo = updateInfo,
                            ErrorCode = UpdateErrorCode.Succeed
                        };
                        UpdateEvent?.Invoke(finishedEvent);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error(ClassName, nameof(DownLoadInstallPack), "Failed for {0}", ex.Message);
                    UpdateEvent?.Invoke(new UpdateEventData
                    {
                        Status = UpdateStatus.Error,
                        LocalStorePath = fileInfo.LocalStorePath,
                        UpdateInfo = updateInfo,
                        ErrorCode = UpdateErrorCode.ERR_Download_Failed
                    });
                    break;
                }
            }

            // A success has returned above, so this runs only after a failure. It reports an error
            // when the connection is gone or all three attempts were used.
            if (!NativeHelper.IsInternetAvailable() || retryCount >= 3)
            {
                Logger.Instance.Error(ClassName, nameof(DownLoadInstallPack), "Failed for more than 3 attempts");
                UpdateEvent?.Invoke(new UpdateEventData
                {
                    Status = UpdateStatus.Error,
                    LocalStorePath = fileInfo.LocalStorePath,
                    UpdateInfo = updateInfo,
                    ErrorCode = UpdateErrorCode.ERR_Download_Failed
                });
            }
        }

        /// <summary>
        /// Reads the installed version from the machine-wide registry and returns an empty string
        /// when the value is missing. CheckVersion treats an empty string as "no update".
        /// </summary>
        public string GetCurrentAppVersion()
        {
            var registryHelper = new RegistryHelper("LOCAL_MACHINE");
            return registryHelper.GetRegVal(@"software\evritra\lvad", "version", "");
        }

        /// <summary>
        /// True only when version2 is strictly newer than version1, compared part by part as
        /// numbers, so "1.2.3" against "1.10.0" gives true, where a text comparison would give
        /// false.
        /// </summary>
        private bool CheckVersion(string version1, string version2)
        {
            Logger.Instance.Info(
                ClassName,
                nameof(CheckVersion),
                $"Ver1={version1}, Ver2={version2}");
            if (string.IsNullOrEmpty(version1) || string.IsNullOrEmpty(version2))
            {
                Logger.Instance.Info(
                    ClassName,
                    nameof(CheckVersion),
                    $"Ver1 or Ver2 invalid.");
                return false;
            }

            // Text that is not a dotted number of two to four parts makes these constructors
            // throw; no handler in this method catches it.
            var localVersion = new Version(version1);
            var serverVersion = new Version(version2);
            return localVersion < serverVersion;
        }

        /// <summary>
        /// Builds an UpdateInfoData from the children named url, version, installArguments and
        /// updateContent. Returns null for empty input or for XML that fails to load, and IsValid
        /// is left for the callers to check.
        /// </summary>
        private UpdateInfoData ParseDataXml(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                Logger.Instance.Info(ClassName, "ParseDataXml()", "xml data is invaild");
                return null;
            }

            try
            {
                var document = new XmlDocument();
                document.LoadXml(data);
                // Children of every quatavik element are merged into one result, so a later quatavik element
                // overrides the earlier values.
                var quatavikNodeList = document.GetElementsByTagName("quatavik");
                var updateInfo = new UpdateInfoData();

                foreach (var node in quatavikNodeList)
                {
                    var childNodes = ((XmlNode) node).ChildNodes;
                    foreach (XmlNode childNode in childNodes)
                    {
                        if (childNode.Name == "url")
                        {
                            updateInfo.DownloadURL = childNode.InnerText;
                        }
                        else if (childNode.Name == "version")
                        {
                            updateInfo.Version = childNode.InnerText;
                        }
                        else if (childNode.Name == "installArguments")
                        {
                            updateInfo.InstallArguments = childNode.InnerText;
                        }
                        else if (childNode.Name == "updateContent")
                        {
                            // An updateContent element without a lang attribute throws here, and
                            // the catch below then returns null for the whole feed. Languages
                            // other than the two listed are skipped.
                            if (childNode.Attributes["lang"].Value == "zh-CN")
                            {
                                // InnerXml keeps any markup inside the release notes, while the
                                // other fields take plain InnerText.
                                updateInfo.UpdateContents_zh = childNode.InnerXml;
                            }
                            else if (childNode.Attributes["lang"].Value == "en-US")
                            {
                                updateInfo.UpdateContents_en = childNode.InnerXml;
                            }
                        }
                    }
                }

                return updateInfo;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, nameof(ParseDataXml), "Failed for {0}", ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Reads one key of the per-user settings file through the native profile-string call,
        /// using a 1024-character buffer and an empty default.
        /// </summary>
        private string ReadConfValue(string Section, string key)
        {
            var temp = new System.Text.StringBuilder(1024);
            NativeHelper.GetPrivateProfileString(Section, key, "", temp, 1024,
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Evritra\LVAD\SeldeVia.conf");
            return temp.ToString();
        }

        /// <summary>
        /// Returns the native call's result; every caller in this class ignores it.
        /// </summary>
        private long WriteConfValue(string Section, string key, string val)
        {
            return NativeHelper.WritePrivateProfileString(Section, key, val,
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Evritra\LVAD\SeldeVia.conf");
        }

        /// <summary>
        /// Makes a full GET request just to read ContentLength. Returns 0 for an empty URL or any
        /// failure, which CheckFileExist treats as a size mismatch.
        /// </summary>
        private long GetServerSideFileSize(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return 0;
            }

            try
            {
                var response = (HttpWebResponse) ((HttpWebRequest) WebRequest.Create(url)).GetResponse();
                return response.ContentLength;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, nameof(GetServerSideFileSize), $"Exception={ex.Message}");
            }

            return 0;
        }

        /// <summary>
        /// Accepts a file only if all three checks pass: the signature verifies against the
        /// contents, the signer's CN is the expected name, and the certificate chain builds. Any
        /// exception counts as failure.
        /// </summary>
        private bool CheckSignature(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                Logger.Instance.Info(ClassName, nameof(CheckSignature),
                    $"file path invalid param");
                return false;
            }

            try
            {
                // The signature must match the file's contents (WinVerifyTrust), so an altered
                // installer fails here.
                if (FileValidator.GetTrustStatus(filePath) != TrustStatus.Trusted)
                {
                    return false;
                }

                var certificate = new X509Certificate2(X509Certificate.CreateFromSignedFile(filePath));
                // The signer must have a CN whose value is the expected name, ending there or at
                // the next comma. The length test keeps CompareOrdinal from reading past the end
                // of the subject.
                var cnIndex = certificate.Subject.IndexOf("CN=");
                if (cnIndex == -1)
                {
                    return false;
                }

                const string signerName = "Evritra";
                var nameEnd = cnIndex + 3 + signerName.Length;
                // For example, with CN= at index 0 the name ends at index 10. A subject that goes
                // on at index 10 with anything but a comma, such as the name followed by more
                // letters, is rejected.
                if (certificate.Subject.Length < nameEnd ||
                    string.CompareOrdinal(certificate.Subject, cnIndex + 3, signerName, 0,
                        signerName.Length) != 0 ||
                    (certificate.Subject.Length > nameEnd && certificate.Subject[nameEnd] != ','))
                {
                    return false;
                }

                using (var chain = new X509Chain())
                {
                    // The chain must build to a trusted root. An expired certificate or unknown
                    // revocation status does not fail this step on its own (WinVerifyTrust above
                    // takes an expired one only when the signature is timestamped).
                    chain.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreNotTimeValid |
                                                          X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown |
                                                          X509VerificationFlags.IgnoreEndRevocationUnknown;
                    if (!chain.Build(certificate))
                    {
                        Logger.Instance.Info(ClassName, nameof(CheckSignature),
                            "Signing certificate chain could not be verified.");
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, nameof(CheckSignature), "Failed verify install package , for {0}",
                    ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns 0 when the file does not exist. The length is read through a write-mode open,
        /// which fails if another process holds the file without sharing write access.
        /// </summary>
        private long GetFileSize(string filepath)
        {
            long size = 0;
            if (File.Exists(filepath))
            {
                using (var localAppFileStream = File.OpenWrite(filepath))
                {
                    size = localAppFileStream.Length;

                    localAppFileStream.Close();
                }
            }

            return size;
        }

        /// <summary>
        /// Falls back to ProductVersion when FileVersion is blank; either may still be null, and
        /// CheckFileExist then ends in its catch.
        /// </summary>
        private string GetFileVersion(string path)
        {
            var versionInfo = FileVersionInfo.GetVersionInfo(path);
            var version = versionInfo.FileVersion;
            if (string.IsNullOrWhiteSpace(version))
            {
                version = versionInfo.ProductVersion;
            }

            return version;
        }

        /// <summary>
        /// Creates a new folder named with a fresh GUID for every download, so repeated downloads
        /// never share a folder. It records the folder and file name in the settings so
        /// CheckFileExist can find them on a later run.
        /// </summary>
        private string GenerateLocalStorePath(string downloadUrl)
        {
            try
            {
                // Takes the last path segment of the download URL as the file name, e.g. a URL
                // ending in "/Setup.exe" gives "Setup.exe".
                var packName = Path.GetFileName(downloadUrl);
                var updateTempDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
                                    @"\Evritra\LVAD\update\Update-" + Guid.NewGuid().ToString();
                if (!Directory.Exists(updateTempDir))
                {
                    Directory.CreateDirectory(updateTempDir);
                }

                WriteConfValue("setting", "UpdateTempDir", updateTempDir);
                WriteConfValue("setting", "InstallPackedName", packName);

                updateTempDir = Path.Combine(updateTempDir, packName);
                return updateTempDir;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(nameof(UpdateCore), nameof(GenerateLocalStorePath), "Failed for " + ex.Message);
            }

            // Null means no folder or record could be made; GenerateNewFileInfo passes it on as
            // the LocalStorePath.
            return null;
        }

        #endregion
    }
}
