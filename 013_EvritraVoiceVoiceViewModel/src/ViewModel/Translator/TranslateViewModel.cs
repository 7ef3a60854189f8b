using Evritra.Voice.Common;
using Evritra.Voice.Localization.PresenterDisplay;
using Evritra.Voice.VoiceSpeechService;
using Evritra.Voice.VoiceViewModel.Model;
using Evritra.Voice.VoiceViewModel.Model.Translator;
using Evritra.Voice.VoiceViewModel.TranscribeMain;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Evritra.Voice.VoiceViewModel.ViewModel.Translator
{
    /// <summary>
    /// The real-time translator window: a translation session of the speech service with the
    /// language pair, input source and font size of TranslateConfigLocal.
    /// </summary>
    public class TranslateViewModel : TranscribeMainViewModel
    {
        private const string ClassName = "TranslateViewModel";
        private readonly TranslateConfigLocal _configInstance = new TranslateConfigLocal();
        private List<TranslateLanguagePair> _availableLanguagePairs = new List<TranslateLanguagePair>();

        public TranslateViewModel()
        {
            _configInstance.PropertyChanged += OnConfigPropertyChanged;
            PropertyChanged += OnNotificationChanged;
            VoiceInputChangeCommand = new DelegateCommand(OnVoiceInputChange, (object p) => true);
        }

        public new TranslateConfigLocal ConfigInstance
        {
            get { return _configInstance; }
        }

        /// <summary>
        /// Starts the session when none runs, else ends it (the microphone button).
        /// </summary>
        public ICommand VoiceInputChangeCommand { get; private set; }

        /// <summary>
        /// The items shown in the window and the sentence being spoken.
        /// </summary>
        public ObservableCollection<TranslateItem> TalkGroupList
        {
            get { return TranscribeDataItems; }
        }

        public TranslateItem CurrentRealtimeEntryForDisplay
        {
            get { return CurrentTranscribeItem; }
        }

        public event Action<TranslateDisplayMode> ScrollToEndEvent;

        /// <summary>
        /// The status bar's notice: the text of Notification while it is visible.
        /// </summary>
        public string TipsMessage
        {
            get { return IsNotificationVisible ? Notification?.PreText : string.Empty; }
        }

        /// <summary>
        /// The status bar's link, shown while a visible notice has link text.
        /// </summary>
        public bool TipsRightVisibility
        {
            get { return IsNotificationVisible && !string.IsNullOrEmpty(Notification?.LinkText); }
        }

        /// <summary>
        /// The language pairs the window's selector offers, built from the service's translations
        /// and the supported language lists.
        /// </summary>
        public List<TranslateLanguagePair> AvailableLanguagePairs
        {
            get { return _availableLanguagePairs; }
        }

        public bool AreLanguagesReady
        {
            get { return _availableLanguagePairs.Count > 0; }
        }

        /// <summary>
        /// The pair of the configured source and target languages; choosing one sets both.
        /// </summary>
        public TranslateLanguagePair CurrentLanguagePair
        {
            get
            {
                return _availableLanguagePairs.FirstOrDefault(p => p.Source.ID == _configInstance.CurrentSourceLanguage?.ID && p.Target.ID == _configInstance.CurrentTargetLanguage?.ID);
            }
            set
            {
                if (value != null)
                {
                    _configInstance.CurrentSourceLanguage = value.Source;
                    _configInstance.CurrentTargetLanguage = value.Target;
                }
            }
        }

        /// <summary>
        /// Fills the language lists, now and whenever the service reports new ones.
        /// </summary>
        public void LoadData()
        {
            Logger.Instance.Info(ClassName, "LoadData", "Begin");
            SpeechServiceManager.Instance.LanguageCapabilityChanged -= OnLanguageCapabilityChanged;
            SpeechServiceManager.Instance.LanguageCapabilityChanged += OnLanguageCapabilityChanged;
            _configInstance.Initial();
            Logger.Instance.Info(ClassName, "LoadData", "End");
        }

        private void OnLanguageCapabilityChanged(object sender, LanguagesConfigData e)
        {
            _configInstance.SetSupportedLanguageList();
        }

        private void OnNotificationChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Notification" || e.PropertyName == "IsNotificationVisible")
            {
                OnPropertyChanged("TipsMessage");
                OnPropertyChanged("TipsRightVisibility");
            }
        }

        private void OnConfigPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SupportedSourceLanguages" || e.PropertyName == "SupportedTargetLanguages")
            {
                _availableLanguagePairs = TranslateLanguagePair.FromServices(SpeechServiceManager.Instance.LanguageCapabilityInfo?.TransServices, _configInstance.SupportedSourceLanguages, _configInstance.SupportedTargetLanguages);
                OnPropertyChanged("AvailableLanguagePairs");
                OnPropertyChanged("AreLanguagesReady");
                OnPropertyChanged("CurrentLanguagePair");
            }
            else if (e.PropertyName == "CurrentSourceLanguage" || e.PropertyName == "CurrentTargetLanguage")
            {
                OnPropertyChanged("CurrentLanguagePair");
            }
        }

        /// <summary>
        /// Asks whether to end the running session; true when none runs or the user agrees, and
        /// the session is then stopped.
        /// </summary>
        public bool EndCurrentTranslateSessionPrompt(Window owner, bool isClosing)
        {
            Logger.Instance.Info(ClassName, "EndCurrentTranslateSessionPrompt", "Begin, isClosing={0}", isClosing);
            if (EngineStateForUser != SpeechEngineStateEnum.Started && EngineStateForUser != SpeechEngineStateEnum.Begining)
            {
                return true;
            }
            bool? result = ViewModelManager.Instance.ShowMessageDialogEvent?.Invoke(new ChangeViewEventArgs
            {
                ToView = ViewType.TranslateNormalWindow,
                Sender = owner,
                Placement = EM_Placement.CenterOwner,
                Title = StringResources.Dialog_Confirm_Title,
                MainMessage = StringResources.Translator_CloseConfrim_Sub,
                YesBtn_Text = StringResources.Dialog_Yes,
                NoBtn_Text = StringResources.Dialog_No
            });
            if (result != true)
            {
                return false;
            }
            if (isClosing)
            {
                StopPrivate();
            }
            Logger.Instance.Info(ClassName, "EndCurrentTranslateSessionPrompt", "End");
            return true;
        }

        /// <summary>
        /// Turning the microphone off ends the session, so the user is asked first.
        /// </summary>
        public bool RequestCloseMicrophoneInput(Window owner)
        {
            return EndCurrentTranslateSessionPrompt(owner, false);
        }

        /// <summary>
        /// Opens the sound settings, where the output device is chosen.
        /// </summary>
        public override void ChangedUsedOutputDevice()
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("ms-settings:sound") { UseShellExecute = true });
        }

        protected void OnVoiceInputChange(object obj)
        {
            if (EngineStateForUser == SpeechEngineStateEnum.Started || EngineStateForUser == SpeechEngineStateEnum.Begining)
            {
                StopPrivate();
            }
            else
            {
                StartPrivate();
            }
        }

        protected override string GetSaveFileName()
        {
            return ViewModelFilesHelper.Instance.GetTranscribeSaveFileName("translator");
        }

        protected override Task<bool> StartService()
        {
            SpeechServiceManager.Instance.SpeechTranslationEvent -= OnTranslationEvent;
            SpeechServiceManager.Instance.SpeechTranslationEvent += OnTranslationEvent;
            return SpeechServiceManager.Instance.StartTranslation(_configInstance.TranslatorVoiceInputType, GetLanguageInfo(), _saveFileName, null, null);
        }

        protected override Task StopService()
        {
            return SpeechServiceManager.Instance.StopTranslation();
        }

        protected override LanguageInfo GetLanguageInfo()
        {
            return new LanguageInfo { FromLanguage = _configInstance.CurrentSourceLanguage?.ID, ToLanguage = _configInstance.CurrentTargetLanguage?.ID };
        }

        protected void OnTranslationEvent(object sender, ServiceTranslationEventArgs e)
        {
            HandleServiceEvent(e, e.Type, e.ErrorCode, e.ErrorMsg);
        }

        protected override void UpdateUIText(TranslateItem translateItem)
        {
            base.UpdateUIText(translateItem);
            OnPropertyChanged("CurrentRealtimeEntryForDisplay");
            ScrollToEndEvent?.Invoke(TranslateDisplayMode.Both);
        }
    }
}
