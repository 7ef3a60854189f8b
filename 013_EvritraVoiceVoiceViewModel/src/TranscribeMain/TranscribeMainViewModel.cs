using Evritra.Voice.Common;
using Evritra.Voice.VoiceSpeechService;
using Evritra.Voice.VoiceViewModel.Model.Translator;
using Evritra.Voice.VoiceViewModel.ViewModel;
using Evritra.Voice.VoiceViewModel.ViewModel.Transcribe;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
namespace Evritra.Voice.VoiceViewModel.TranscribeMain
{
    /// <summary>
    /// The transcription main window: a subtitle session of the speech service whose results
    /// become the item list of TranscribeDataParserBase, each closed sentence written to the
    /// session's transcript file. The translator view models derive from it and run their own
    /// kind of session.
    /// </summary>
    public class TranscribeMainViewModel : TranscribeDataParserBase
    {
        private const string ClassName = "TranscribeMainViewModel";
        private readonly TranscribeLanguageConfig _configInstance = new TranscribeLanguageConfig(ViewType.TranscribeMain);
        private TrancribeWindowState _currentWindowState = TrancribeWindowState.Voice;

        /// <summary>
        /// Transcript file of the running session, without extension ("" when none is kept).
        /// </summary>
        protected string _saveFileName = string.Empty;

        /// <summary>
        /// Index in TranscribeDataItems of the running session's first item; the list also keeps
        /// the items of earlier sessions.
        /// </summary>
        private int _sessionFirstItemIndex;

        public TranscribeMainViewModel()
        { 
            IsVsiAuthorized = ViewModelManager.Instance.IsVSIAvailable;
            ViewModelManager.Instance.VSIStatusChangedEvent += OnVSIStatusChanged;
        }  

        private void OnVSIStatusChanged(bool isAvailable)
        {
            IsVsiAuthorized = isAvailable;
        }

        public TranscribeLanguageConfig ConfigInstance
        {
            get { return _configInstance; }
        }

        public TrancribeWindowState CurrentWindowState
        {
            get { return _currentWindowState; }
            set { _currentWindowState = value; OnPropertyChanged("CurrentWindowState"); }
        }

        #region session

        protected override async void StartPrivate()
        {
            Logger.Instance.Info(ClassName, "StartPrivate", "Begin");
            EngineStateForUser = SpeechEngineStateEnum.Begining;
            _saveFileName = GetSaveFileName();
            _sessionFirstItemIndex = TranscribeDataItems.Count;
            bool result = false;
            try
            {
                result = await StartService();
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "StartPrivate", "Failed for {0}", ex.Message);
            }
            EngineStateForUser = result ? SpeechEngineStateEnum.Started : SpeechEngineStateEnum.Ready;
            Logger.Instance.Info(ClassName, "StartPrivate", "End, result={0}", result);
        }

        public override async void StopPrivate()
        {
            Logger.Instance.Info(ClassName, "StopPrivate", "Begin");
            EngineStateForUser = SpeechEngineStateEnum.Stopping;
            try
            {
                await StopService();
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "StopPrivate", "Failed for {0}", ex.Message);
            }
            ViewModelFilesHelper.Instance.WriteTranslateItemsToTXTFile(_saveFileName, TranscribeDataItems.Skip(_sessionFirstItemIndex).Where(i => !i.IsTimeLine).ToList());
            EngineStateForUser = SpeechEngineStateEnum.Ready;
            Logger.Instance.Info(ClassName, "StopPrivate", "End");
        }

        protected virtual string GetSaveFileName()
        {
            return ViewModelFilesHelper.Instance.GetSubtitleSaveFileName("subtitle");
        }

        protected virtual Task<bool> StartService()
        {
            SpeechServiceManager.Instance.SpeechSubtitleEvent -= OnSubtitleEvent;
            SpeechServiceManager.Instance.SpeechSubtitleEvent += OnSubtitleEvent;
            return SpeechServiceManager.Instance.StartSubtitle(VoiceSourceType.Speaker, GetLanguageInfo(), _saveFileName, null, null);
        }

        protected virtual Task StopService()
        {
            return SpeechServiceManager.Instance.StopSubtitle();
        }

        protected virtual LanguageInfo GetLanguageInfo()
        {
            return new LanguageInfo { FromLanguage = _configInstance.CurrentSourceLanguage?.ID, ToLanguage = _configInstance.CurrentTargetLanguage?.ID };
        }

        private void OnSubtitleEvent(object sender, ServiceSubtitleEventArgs e)
        {
            HandleServiceEvent(e, e.Type, e.ErrorCode, e.ErrorMsg);
        }

        /// <summary>
        /// Routes a speech-service event by the ending of its type name, which is the same for
        /// the translation, subtitle and voice-input kinds: results become items, failures and
        /// warnings become notices. Runs on the UI thread, in arrival order. The service reports
        /// the engine's normal stop as a failure without an error code, which ends a session that
        /// is stopping or stopped as Stopped does; a refused start comes as Started with an error
        /// code.
        /// </summary>
        protected void HandleServiceEvent(EventArgs e, SpeechServiceEventType type, string errorCode, string errorMsg)
        {
            string name = type.ToString();
            bool isFailed = name.EndsWith("Failed");
            bool isStopReply = isFailed && string.IsNullOrEmpty(errorCode)
                && (EngineStateForUser == SpeechEngineStateEnum.Stopping || EngineStateForUser == SpeechEngineStateEnum.Ready);
            bool isRefusedStart = name.EndsWith("Started") && !string.IsNullOrEmpty(errorCode);
            if ((isFailed && !isStopReply) || isRefusedStart)
            {
                ProcessErrorInfor(errorCode, errorMsg);
                return;
            }
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (name.EndsWith("ResultReceived"))
                {
                    ProcessTranscribeData(e);
                }
                else if (name.EndsWith("Warning"))
                {
                    ProcessAlarmInformation(errorCode);
                }
                else if (name.EndsWith("Stopped") || isStopReply)
                {
                    EngineStateForUser = SpeechEngineStateEnum.Ready;
                }
            }));
        }

        #endregion

        #region transcript

        /// <summary>
        /// A new sentence id adds an item; a known one updates it in place until the engine marks
        /// it ended, which closes it: the item is cached, written to the transcript file and later
        /// results for that id are dropped.
        /// </summary>
        protected override void UpdateUIText(TranslateItem translateItem)
        {
            var item = TranscribeDataItems.FirstOrDefault(i => i.SentenceId == translateItem.SentenceId);
            if (item == null)
            {
                LanguageInfo languages = GetLanguageInfo();
                translateItem.Id = translateItem.SentenceId;
                translateItem.SourceLanguage = languages.FromLanguage;
                translateItem.TargetLanguage = languages.ToLanguage;
                AddItemToList(translateItem);
                if (!TranscribeDataItems.Contains(translateItem))
                {
                    return;
                }
                item = translateItem;
                item.CurrentOffset = item.CurrentItemStartOffset;
            }
            else if (item.IsCompleted)
            {
                return;
            }
            else
            {
                item.SequenceID = translateItem.SequenceID;
                item.SourceText = translateItem.SourceText;
                item.TargetText = translateItem.TargetText;
                item.CurrentItemEndOffset = translateItem.CurrentItemEndOffset;
                item.CurrentTime = translateItem.CurrentTime;
                item.IsCompleted = translateItem.IsCompleted;
            }

            CurrentTranscribeItem = item;
            if (item.IsCompleted)
            {
                _cacheManager.Add(item);
                WriteItemToFile(item);
            }
        }

        protected override void WriteItemToFile(TranslateItem item)
        {
            ViewModelFilesHelper.Instance.WriteTranslateItemToFile(_saveFileName, item);
        }

        #endregion
    }

}
