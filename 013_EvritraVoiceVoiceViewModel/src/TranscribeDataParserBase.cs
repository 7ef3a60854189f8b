/*
 * Turns speech-service events and error or alarm codes into state for a transcription view.
 * ProcessTranscribeData builds a TranslateItem from one of three event-argument types and passes
 * it to the overridable UpdateUIText. AddItemToList appends only items with a new sentence id,
 * starting each one where the previous one ended. ProcessErrorInfor and ProcessAlarmInformation
 * map codes to NotificationInfo values. Assigning Notification arms a one-shot auto-hide timer
 * that can restart the session through StartPrivate, either at once or after authorization
 * returns, while reachable-network and server failures go through a background reconnect loop
 * instead. Starting, stopping, rendering and closing are empty virtual hooks that derived view
 * models fill in.
 */
using Evritra.Voice.Common;
using Evritra.Voice.Localization;
using Evritra.Voice.VoiceEngine;
using Evritra.Voice.VoiceViewModel.Model.Common;
using Evritra.Voice.VoiceViewModel.Model.Translator;
using Evritra.Voice.VoiceViewModel.ViewModel.common;
using Evritra.Voice.VoiceViewModel.ViewModel.TranscribeMain;
using Evritra.Voice.VoiceViewModel.ViewModel.Translator;
using Evritra.Voice.WindowManagement;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Runtime.Versioning;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using PresenterDisplay = Evritra.Voice.Localization.PresenterDisplay;

namespace Evritra.Voice.VoiceViewModel
{
    public class TranscribeDataParserBase : VoiceViewModelBase
    {
        /// <summary>
        /// Class name passed to every Logger call in this type as the source tag.
        /// </summary>
        private string BaseClassName = "TranscribeDataParserBase";
        /// <summary>
        /// One-shot timer created by CheckAutoHideNotification for the current notification; its
        /// Elapsed handler sets this back to null once it has fired.
        /// </summary>
        System.Timers.Timer _autoHideNotificationTimer;
        /// <summary>
        /// Cache of earlier items; IsNewSentence treats a sentence id as already seen when a
        /// completed cached item carries it.
        /// </summary>
        internal CacheManager _cacheManager = new CacheManager();
        /// <summary>
        /// Cleared on every assignment to Notification; nothing else in this type sets it.
        /// </summary>
        protected bool _windowHintShowing = false;

        /// <summary>
        /// Time of the last NETWORK_ERROR or CHANGE_ACCOUNT notice; until the first such notice it
        /// holds the default DateTimeOffset, so the 15-second test passes on the first error.
        /// </summary>
        System.DateTimeOffset _restartDateTime;
        /// <summary>
        /// True from such a notice until an auto-hide timer fires with AutoRestart set; while true,
        /// further notices also ask for a restart.
        /// </summary>
        bool _isRestarting = false;
        /// <summary>
        /// Reset to zero by AddItemToList for every item it handles, new or not.
        /// </summary>
        internal int _dropItemCount = 0;

        ObservableCollection<TranslateItem> _transcribeDataItems = new ObservableCollection<TranslateItem>();
        public ObservableCollection<TranslateItem> TranscribeDataItems
        {
            get { return _transcribeDataItems; }
            set { _transcribeDataItems = value; OnPropertyChanged("TranscribeDataItems"); }
        }

        TranslateItem _currentTranscribeItem = new TranslateItem();
        public TranslateItem CurrentTranscribeItem
        {
            get { return _currentTranscribeItem; }
            set { _currentTranscribeItem = value; OnPropertyChanged("CurrentTranscribeItem"); }
        }

        /// <summary>
        /// ProcessTranscribeData ignores data unless this is Started, and ProcessErrorInfor sets it
        /// back to Ready before handling any code.
        /// </summary>
        SpeechEngineStateEnum _engineStateForUser = SpeechEngineStateEnum.Ready;
        public SpeechEngineStateEnum EngineStateForUser
        {
            get { return _engineStateForUser; }
            set { _engineStateForUser = value; OnPropertyChanged("EngineStateForUser"); }
        }

        /// <summary>
        /// Read when an auto-hide timer fires: if false, the restart waits for VSIStatusChanged
        /// instead of running at once.
        /// </summary>
        private bool _isVsiAuthorized;

        public bool IsVsiAuthorized
        {
            get { return _isVsiAuthorized; }
            set { _isVsiAuthorized = value; OnPropertyChanged("IsVsiAuthorized"); }
        }

        NotificationInfo _notification = new NotificationInfo();

        public NotificationInfo Notification
        {
            get { return _notification; }
            // Each assignment resets _windowHintShowing and then either arms a new auto-hide timer
            // or stops the existing one, depending on the new value's AutoHide flag; assigning
            // null also stops it.
            set 
            {
                _windowHintShowing = false;
                _notification = value;
                OnPropertyChanged("Notification");
                CheckAutoHideNotification(value);
            }
        }

        bool _isNotificationVisible = false;
        public bool IsNotificationVisible
        {
            get { return _isNotificationVisible; }
            set { _isNotificationVisible = value; OnPropertyChanged("IsNotificationVisible"); }
        }

        /// <summary>
        /// Speakers seen so far, told apart by dialog id plus speaker id; ProcessTranscribeData
        /// adds to it only while SpeakerVisibility is Visible.
        /// </summary>
        private ObservableCollection<Speaker> _speakerIDNames = new ObservableCollection<Speaker>();

        public ObservableCollection<Speaker> SpeakerIDNames
        {
            get { return _speakerIDNames; }
            set
            {
                _speakerIDNames = value;
                OnPropertyChanged("SpeakerIDNames");
            }
        }

        private Visibility _speakerVisibility = Visibility.Collapsed;

        public Visibility SpeakerVisibility
        {
            get { return _speakerVisibility; }
            set
            {
                _speakerVisibility = value;
                OnPropertyChanged("SpeakerVisibility");
            }
        }

        /// <summary>
        /// Starts a one-shot timer for an auto-hiding notification, or stops the running timer when
        /// the notification does not auto-hide.
        /// </summary>
        private void CheckAutoHideNotification(NotificationInfo notification)
        {
            if (notification != null && notification.AutoHide)
            {
                // The delay is at least 10000 ms: AutoHideTime 3000 gives a 10-second timer, while
                // 15000 keeps 15 seconds.
                int hideInterval = notification.AutoHideTime < 10000 ? 10000 : notification.AutoHideTime;
                // System.Timers.Timer raises Elapsed on a thread-pool thread, so the handler below
                // runs off the UI thread.
                this._autoHideNotificationTimer = new System.Timers.Timer(hideInterval);
                this._autoHideNotificationTimer.Elapsed += (s, e) =>
                {
                    // Only notices built with AutoRestart restart the session; otherwise the
                    // handler just hides the notice.
                    if (notification.AutoRestart)
                    {
                        if (!IsVsiAuthorized)
                        {
                            // Removing before adding keeps this path from subscribing the handler
                            // twice when several timers fire before authorization returns.
                            ViewModelManager.Instance.VSIStatusChangedEvent -= VSIStatusChanged;
                            ViewModelManager.Instance.VSIStatusChangedEvent += VSIStatusChanged;
                        }
                        else
                        {
                           this.StartPrivate();
                        }

                        // Ends the restart streak whether StartPrivate ran or the restart is
                        // waiting for authorization, so the next error's AutoRestart depends again
                        // on the 15-second gap.
                        _isRestarting = false;
                    }
                    IsNotificationVisible = false;
                    this._autoHideNotificationTimer = null;
                };
                // AutoReset false makes the timer fire once; the handler captured the notification
                // it was created for, so a later Notification value does not change this timer's
                // AutoRestart choice.
                this._autoHideNotificationTimer.AutoReset = false;
                this._autoHideNotificationTimer.Enabled = true;
                this._autoHideNotificationTimer.Start();
            }
            else
            {
                // Without AutoHide, the earlier timer is stopped so it can no longer hide this
                // notice or trigger a restart.
                if (this._autoHideNotificationTimer != null)
                {
                    this._autoHideNotificationTimer.Stop();
                }
            }
        }

        /// <summary>
        /// Finishes an auto-restart that waited for authorization: the first change to available
        /// starts the session again.
        /// </summary>
        private void VSIStatusChanged(bool isAvailable)
        {
            // Unsubscribes before calling StartPrivate, so later availability changes do not start
            // the session again; a false value leaves the subscription waiting.
            if (isAvailable)
            {
                ViewModelManager.Instance.VSIStatusChangedEvent -= VSIStatusChanged;
                this.StartPrivate();
            }
        }

        /// <summary>
        /// Maps a service error code to user-facing state. The body runs synchronously on the WPF
        /// dispatcher thread through Dispatcher.Invoke, so the caller blocks until the notice is
        /// set; exceptions inside are logged and swallowed.
        /// </summary>
        protected void ProcessErrorInfor(string errorCode, string errorMsg)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    Logger.Instance.Error(BaseClassName, "ProcessErrorInfor", "Start and errorMsg is {0}", errorCode);
                    // Any error drops the visible engine state back to Ready before the code is
                    // examined.
                    EngineStateForUser = SpeechEngineStateEnum.Ready;
                    switch (errorCode)
                    {
                        case "TRANSLATION_START_FAILED":
                            {
                                // Visibility is set before Notification; the Notification setter
                                // then arms or stops the auto-hide timer.
                                IsNotificationVisible = true;
                                Notification = new NotificationInfo
                                {
                                    PreText = PresenterDisplay.StringResources.NetWorkErrorMsg2,
                                    CloseNotifiCationAction = OnCloseNotification
                                };
                            }
                            break;
                        case "TIME_OUT":
                            {
                                IsNotificationVisible = true;
                                // The timeout notice's link restarts the session through the
                                // derived class's StartPrivate.
                                Notification = new NotificationInfo
                                {
                                    PreText = PresenterDisplay.StringResources.TranslateTimeoutPrompt,
                                    CloseNotifiCationAction = OnCloseNotification,
                                    HyperLinkAction = () => StartPrivate(),
                                    LinkText = PresenterDisplay.StringResources.TranslateTimeoutPrompt_LinkText
                                };
                            }
                            break;
                        case "NO_BALANCE":
                            {
                                // The balance prompt uses the subtitle view type when the main
                                // window is in Subtitle state, otherwise the voice-mode type.
                                ViewType viewType = (ViewModelManager.Instance.TranscribeMainViewModelInstance.CurrentWindowState == TrancribeWindowState.Subtitle) ? ViewType.SubtitleModeViewType : ViewType.VoiceModeViewTYpe;
                                BalanceManager.Instance.PromptForNoBalance(viewType);
                            }
                            break;
                        case "NETWORK_ERROR":
                            {
                                // If NetworkHelper.CheckNet reports the network as up, the failure
                                // is treated as a service connection problem and retried in the
                                // background; otherwise an auto-hiding notice waits for its timer
                                // to restart.
                                if (NetworkHelper.CheckNet())
                                {
                                    this.ResetTranscibe(PresenterDisplay.StringResources.NetWorkErrorMsg2);

                                }
                                else
                                {
                                    IsNotificationVisible = true;
                                    // AutoRestart is true while a restart streak is open, or when
                                    // more than 15 seconds have passed since the previous notice.
                                    // Trace: an error at t=0 gives true because of the default
                                    // timestamp; the timer fires at t=10, restarts and ends the
                                    // streak; an error at t=12 is 12 s after t=0 and gives false;
                                    // an error at t=30 gives true again.
                                    Notification = new NotificationInfo
                                    {
                                        PreText = PresenterDisplay.StringResources.NetWorkErrorMsg,
                                        CloseNotifiCationAction = OnCloseNotification,
                                        AutoHide = true,
                                        AutoRestart = _isRestarting || DateTimeOffset.Now - _restartDateTime > TimeSpan.FromSeconds(15),
                                    };
                                    // Recorded after building the notice, so the gap above is
                                    // measured from the previous notice, not this one.
                                    _restartDateTime = DateTimeOffset.Now;
                                    _isRestarting = true;
                                }
                            }
                            break;
                        case "INTERNAL_ERROR":
                            {
                                // Internal errors reuse the reconnect loop; only the text shown if
                                // it gives up differs.
                                this.ResetTranscibe(PresenterDisplay.StringResources.Notification_InternalError);
                            }
                            break;
                        case "CONNECTION_BLOCK":
                        case "SERVER_ERROR":
                            {
                                // Blocked connections and server errors share one branch and the
                                // same fallback text as a NETWORK_ERROR on a reachable network.
                                this.ResetTranscibe(PresenterDisplay.StringResources.NetWorkErrorMsg2);
                            }
                            break;
                        case "ACCOUNT_OCCUPIED":
                            {
                                IsNotificationVisible = true;
                                Notification = new NotificationInfo
                                {
                                    PreText = PresenterDisplay.StringResources.Account_Occupied,
                                    CloseNotifiCationAction = OnCloseNotification,
                                };
                            }
                            break;
                        case "LONGTIME_NORESULT_TRANSLATION":
                            {
                                IsNotificationVisible = true;
                                Notification = new NotificationInfo
                                {
                                    PreText = PresenterDisplay.StringResources.TranslateTimeoutPrompt,
                                    CloseNotifiCationAction = OnCloseNotification
                                };
                            }
                            break;
                        case "CHANGE_ACCOUNT":
                            {
                                IsNotificationVisible = true;
                                // The account-change notice appends the auto-restart text and
                                // follows the same 15-second restart rule as NETWORK_ERROR.
                                Notification = new NotificationInfo
                                {
                                    PreText = PresenterDisplay.StringResources.ServiceStop_AccountChange + PresenterDisplay.StringResources.Notification_AutoRestart,
                                    CloseNotifiCationAction = OnCloseNotification,
                                    AutoHide = true,
                                    AutoRestart = _isRestarting || DateTimeOffset.Now - _restartDateTime > TimeSpan.FromSeconds(15)
                                };
                                _restartDateTime = DateTimeOffset.Now;
                                _isRestarting = true;
                            }
                            break;
                        case "ERR_AUDIO_OUTPUT_UNAVAILABLE":
                            {
                                IsNotificationVisible = true;
                                // The link runs ChangedUsedOutputDevice, which is empty in this
                                // class.
                                Notification = new NotificationInfo
                                {
                                    CloseNotifiCationAction = OnCloseNotification,
                                    HyperLinkAction = ChangedUsedOutputDevice,
                                    LinkText = PresenterDisplay.StringResources.SoundDevice_OpenPage
                                };
                            }
                            break;
                        case "ERR_AUDIO_INPUT_UNAVAILABLE":
                            {
                                IsNotificationVisible = true;
                                Notification = new NotificationInfo
                                {
                                    CloseNotifiCationAction = OnCloseNotification,
                                    LinkText = PresenterDisplay.StringResources.SoundInputDevice_OpenPage
                                };

                            }
                            break;
                        // Device-unavailable errors produce no notice; only the Ready state set
                        // above and the log lines remain.
                        case "ERR_DEVICE_UNAVAILABLE": break;
                        default:
                            {
                                //Ignore this error in some situations
                                if (EngineStateForUser == SpeechEngineStateEnum.Stopping || EngineStateForUser == SpeechEngineStateEnum.Begining)
                                {
                                    Logger.Instance.Info(BaseClassName, "ProcessErrorInfor", string.Format("Retrun because this engine is {0}", EngineStateForUser));
                                    return;
                                }
                                // Any other code shows the generic error text without AutoHide, so
                                // it stops any running auto-hide timer.
                                IsNotificationVisible = true;
                                Notification = new NotificationInfo
                                {
                                    PreText = PresenterDisplay.StringResources.Default_ErrorMessage,
                                    CloseNotifiCationAction = OnCloseNotification
                                };
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions thrown while building or assigning a notice are logged here and
                    // do not reach the caller.
                    Logger.Instance.Error(BaseClassName, "ProcessErrorInfor", "Failed for {0}", ex.Message);
                }
                Logger.Instance.Info(BaseClassName, "ProcessErrorInfor", "End");
            }));
        }

        /// <summary>
        /// StartPrivate, StopPrivate, UpdateUIText, WriteItemToFile, OnCloseNotification and
        /// ChangedUsedOutputDevice do nothing here unless a derived class overrides them.
        /// </summary>
        protected virtual void OnCloseNotification()
        {
        }

        public virtual void ChangedUsedOutputDevice()
        {
        }

        /// <summary>
        /// Called from the auto-hide timer, VSIStatusChanged, notice links and the reconnect task,
        /// so an override may run on a thread-pool thread as well as the UI thread.
        /// </summary>
        protected virtual void StartPrivate()
        {

        }

        public virtual void StopPrivate()
        {
         
        }

        /// <summary>
        /// Receives each TranslateItem that ProcessTranscribeData builds, including an empty item
        /// for unrecognized event types.
        /// </summary>
        protected virtual void UpdateUIText(TranslateItem translateItem)
        {

        }

        protected virtual void WriteItemToFile(TranslateItem item)
        {

        }

        /// <summary>
        /// Retries the service connection on a thread-pool task and restarts the session on
        /// success; after four failed attempts it shows failHint instead.
        /// </summary>
        private void ResetTranscibe(string failHint)
        {
            Task.Run(() =>
            {
                // These assignments run on the pool thread, not through the dispatcher.
                Notification = new NotificationInfo { PreText = PresenterDisplay.StringResources.NetworkRecovery };
                IsNotificationVisible = true;
                Logger.Instance.Warn(BaseClassName, "ResetTranscibe", "start connect cui");
                int reConnectCount = 0;
                // At most four calls to AuthAndConnectCui are made.
                while (true)
                {
                    reConnectCount++;
                    if (VoiceRecognizeController.Instance.AuthAndConnectCui(true, "CONNECTION_RESET"))
                    {
                        StartPrivate();
                        // 10 marks success: failures leave the count at 4 at most, so the check
                        // below tells the two outcomes apart.
                        reConnectCount = 10;
                        Logger.Instance.Info(BaseClassName, "ResetTranscibe", "Complete");
                        break;
                    }
                    // The count runs 1 to 4; after the fourth failure it exceeds 3 and the loop
                    // ends.
                    if (reConnectCount > 3)
                        break;
                }
                // The progress notice is hidden in both outcomes; on failure it is replaced by
                // failHint and shown again.
                IsNotificationVisible = false;
                if (reConnectCount < 10)
                {
                    Notification = new NotificationInfo
                    {
                        PreText = failHint,
                        CloseNotifiCationAction = OnCloseNotification,
                    };
                    IsNotificationVisible = true;
                    Logger.Instance.Warn(BaseClassName, "ResetTranscibe", "failed, hint " + failHint);
                }
            });
        }

        /// <summary>
        /// A sentence is new only when its id is non-empty, no listed item has that id, and no
        /// completed cached item has it. Example: id A already listed gives false; id B absent from
        /// the list but cached as completed gives false; id C found in neither gives true.
        /// </summary>
        protected bool IsNewSentence(TranslateItem item)
        {
            Logger.Instance.Info(BaseClassName, "IsNewSentence", "Begin");

            bool result = false;
            if (TranscribeDataItems.Where(r => { return r.SentenceId == item.SentenceId; }).FirstOrDefault() == null
                               && !string.IsNullOrEmpty(item.SentenceId)
                               && !_cacheManager.CachedItems.Any(t => t.Item.SentenceId == item.SentenceId && t.Item.IsCompleted))
            {
                result = true;
            }
            Logger.Instance.Info(BaseClassName, "IsNewSentence", string.Format("End return value is {0}", result));
            return result;
        }

        /// <summary>
        /// Appends the item only when IsNewSentence says so, so repeated updates for a sentence
        /// already listed are not added here; exceptions are logged and swallowed.
        /// </summary>
        protected void AddItemToList(TranslateItem translateItem)
        {
            try
            {
                Logger.Instance.Info(BaseClassName, "AddItemToList", "Begin");

                if (IsNewSentence(translateItem))
                {
                    // The first item starts at zero; later ones start where the most recent
                    // non-timeline item ended, for example an end offset of 00:00:12 becomes the
                    // new item's start.
                    if (TranscribeDataItems.Count == 0)
                    {
                        translateItem.CurrentItemStartOffset = TimeSpan.FromSeconds(0);
                    }
                    else
                    {                      
                        //go through the list until the first item that is not a blank line
                        for (int i = TranscribeDataItems.Count - 1; i >= 0; i--)
                        {
                            // If every item is a timeline entry, no match is found and the new
                            // item keeps the start offset it arrived with.
                            if (!TranscribeDataItems[i].IsTimeLine)
                            {
                                translateItem.CurrentItemStartOffset = TranscribeDataItems[i].CurrentItemEndOffset;
                                break;
                            }
                        }                        
                    }
                    TranscribeDataItems.Add(translateItem);
                }
                // Runs for duplicates as well as new items.
                _dropItemCount = 0;
                Logger.Instance.Info(BaseClassName, "AddItemToList", string.Format("End and this.TranscribeDataItems.count={0}", this.TranscribeDataItems.Count));
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(BaseClassName, "AddItemToList", "Failed for " + ex.Message);
            }
        }

        /// <summary>
        /// Mixes ASCII punctuation with full-width CJK punctuation characters.
        /// </summary>
        public char[] punctuationTable = { ',', '.', '?', '!', ':', ';', '，', '。', '！', '：', '；', '？', ',', '、' };

        /// <summary>
        /// Builds a TranslateItem from one of three service event types and hands it to
        /// UpdateUIText; nothing happens unless EngineStateForUser is Started.
        /// </summary>
        protected void ProcessTranscribeData(EventArgs e)
        {
            Logger.Instance.Info(BaseClassName, "ProcessTranslateData", "Begin");

            if (EngineStateForUser != SpeechEngineStateEnum.Started)
            {
                return;
            }

            TranslateItem translateItem = null;
            // For subtitle and translation events, an empty source or target text drops the event,
            // and the target text is blanked when the event's own source and target languages
            // match.
            if (e is ServiceSubtitleEventArgs)
            {
                ServiceSubtitleEventArgs args = e as ServiceSubtitleEventArgs;
                // In some cases, the return translate value is null.
                if (string.IsNullOrEmpty(args.SourceText) || string.IsNullOrEmpty(args.TargetText))
                {
                    Logger.Instance.Error(BaseClassName, "ProcessTranslateData", "return because the return translate value is null");
                    return;
                }
                // SequenceID must be a decimal integer string, since int.Parse throws otherwise
                // and this method has no catch.
                translateItem = new TranslateItem()
                {
                    SentenceId = args.SentenceId,
                    SequenceID = int.Parse(args.SequenceID),
                    SourceText = args.SourceText,
                    TargetText = args.SourceLang == args.TargetLang ? "" : args.TargetText,
                    CurrentItemEndOffset = args.CurrentOffset,
                    CurrentTime = args.CurrentTime,
                    IsCompleted = args.IsEnd
                };            
            }
            else if (e is ServiceTranslationEventArgs)
            {
                ServiceTranslationEventArgs args = e as ServiceTranslationEventArgs;
                // In some cases, the return translate value is null.
                if (string.IsNullOrEmpty(args.SourceText) || string.IsNullOrEmpty(args.TargetText))                 
                {
                    Logger.Instance.Error(BaseClassName, "ProcessTranslateData", "return because the return translate value is null");
                    return;
                }

                translateItem = new TranslateItem()
                {
                    SentenceId = args.SentenceId,
                    SequenceID = int.Parse(args.SequenceID),
                    SourceText = args.SourceText,
                    TargetText = args.SourceLang == args.TargetLang ? "" : args.TargetText,
                    CurrentItemEndOffset = args.CurrentOffset,
                    CurrentTime = args.CurrentTime,
                    IsCompleted = args.IsEnd,
                };             

                // A speaker is identified by dialog id and speaker id together, so the same
                // speaker id in another dialog becomes a separate entry.
                if (SpeakerVisibility == Visibility.Visible)
                {
                    Speaker person = new Speaker
                    {
                        DislogId = args.DislodId,
                        Id = args.SpeakerId,
                        Name = "Person" + args.SpeakerId
                    };
                    // A known speaker keeps the name stored in the list; a new one is added under
                    // "Person" followed by its id, for example id 3 gives Person3.
                    if (SpeakerIDNames.Any(a => a.DislogId == person.DislogId && a.Id == person.Id))
                    {
                        //if the speaker already exists in the list, a name is assigned
                        var p = SpeakerIDNames.Where(a => a.DislogId == person.DislogId && a.Id == person.Id).First();
                        person.Name = p.Name;
                    }
                    else
                    {
                        //add speaker to the list
                        SpeakerIDNames.Add(person);
                    }
                    // For a known speaker the item gets the new Speaker object carrying the listed
                    // name, not the listed object itself.
                    translateItem.CurrentPerson = person;
                }
            }
            else if (e is ServiceVoiceinputEventArgs)
            {
                // Voice-input events carry no offsets or time, and they keep their target text
                // even when the languages match.
                ServiceVoiceinputEventArgs args = e as ServiceVoiceinputEventArgs;
                if (string.IsNullOrEmpty(args.SourceText) || string.IsNullOrEmpty(args.TargetText))  
                {
                    Logger.Instance.Error(BaseClassName, "ProcessTranslateData", "return because the return translate value is null");
                    return;
                }
                translateItem = new TranslateItem()
                {
                    SentenceId = args.SentenceId,
                    SequenceID = int.Parse(args.SequenceID),
                    SourceText = args.SourceText,
                    TargetText = args.TargetText,
                    IsCompleted = args.IsEnd
                };
            }
            else
            {
                // Any other EventArgs type yields an empty item that still goes through to
                // UpdateUIText.
                translateItem = new TranslateItem();
            }

            var config = ViewModelManager.Instance.TranscribeMainViewModelInstance.ConfigInstance;
            // Second check using the configured languages; when config is null, both sides are
            // null and compare equal, which also clears the target text.
            if (config?.CurrentSourceLanguage?.ID == config?.CurrentTargetLanguage?.ID
                && !(e is ServiceVoiceinputEventArgs))
            {
                translateItem.TargetText = string.Empty;
            }        
            UpdateUIText(translateItem);
            Logger.Instance.Info(BaseClassName, "ProcessTranslateData", "End");
        }

        /// <summary>
        /// Handles service alarm codes on the caller's thread, unlike ProcessErrorInfor, which goes
        /// through the dispatcher; unknown codes only produce log lines.
        /// </summary>
        protected void ProcessAlarmInformation(string errorCode)
        {
            try
            {
                Logger.Instance.Error(BaseClassName, "ProcessAlarmInformation", "Start and errorCode is {0}", errorCode);
                switch (errorCode)
                {
                    case "LONG_TIME_TRANSLATION":
                        {
                            // The session is stopped before the notice appears.
                            this.StopPrivate();
                            IsNotificationVisible = true;
                            Notification = new NotificationInfo
                            {
                                PreText = PresenterDisplay.StringResources.TooLongTimePrompt,
                                CloseNotifiCationAction = OnCloseNotification,
                                LinkText = PresenterDisplay.StringResources.TranslateTimeoutPrompt_LinkText
                            };
                        }
                        break;
                    case "LOW_WATER_BALANCE":
                        {
                            IsNotificationVisible = true;
                            // The low-balance notice links to BalanceManager.StartPurchase and,
                            // without AutoHide, is not hidden by a timer.
                            Notification = new NotificationInfo
                            {
                                CloseNotifiCationAction = OnCloseNotification,
                                HyperLinkAction = BalanceManager.Instance.StartPurchase,
                                LinkText = PresenterDisplay.StringResources.ServiceExpiredReminder
                            };
                        }
                        break;
                    // This alarm is accepted with no action.
                    case "LONG_GAP_TRANSLATION":
                        {

                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                Logger.Instance.Error(BaseClassName, "ProcessAlarmInformation", "Failed for {0}", ex.Message);
            }
            Logger.Instance.Info(BaseClassName, "ProcessAlarmInformation", "End");
        }
    }
}
