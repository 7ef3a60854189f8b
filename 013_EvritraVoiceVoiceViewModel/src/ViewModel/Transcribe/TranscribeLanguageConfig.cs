using Evritra.Voice.Common;
using Evritra.Voice.VoiceSpeechService;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Evritra.Voice.VoiceViewModel.ViewModel.Transcribe
{
    /// <summary>
    /// Language pair of one transcription view (main transcription, subtitle, audio file). The
    /// lists come from the speech service; names are localized by TranscribeLanguagesParser.
    /// </summary>
    public class TranscribeLanguageConfig : INotifyPropertyChanged
    {
        private readonly ViewType _viewType;
        private LanguagesConfigItem _currentSourceLanguage;
        private LanguagesConfigItem _currentTargetLanguage;
        private ObservableCollection<LanguagesConfigItem> _supportedSourceLanguages = new ObservableCollection<LanguagesConfigItem>();
        private ObservableCollection<LanguagesConfigItem> _supportedTargetLanguages = new ObservableCollection<LanguagesConfigItem>();

        public event PropertyChangedEventHandler PropertyChanged;

        public TranscribeLanguageConfig(ViewType viewType)
        {
            _viewType = viewType;
            Initial();
        }

        public LanguagesConfigItem CurrentSourceLanguage
        {
            get { return _currentSourceLanguage; }
            set { _currentSourceLanguage = value; OnPropertyChanged("CurrentSourceLanguage"); }
        }

        public LanguagesConfigItem CurrentTargetLanguage
        {
            get { return _currentTargetLanguage; }
            set { _currentTargetLanguage = value; OnPropertyChanged("CurrentTargetLanguage"); }
        }

        public ObservableCollection<LanguagesConfigItem> SupportedSourceLanguages
        {
            get { return _supportedSourceLanguages; }
            set { _supportedSourceLanguages = value; OnPropertyChanged("SupportedSourceLanguages"); }
        }

        public ObservableCollection<LanguagesConfigItem> SupportedTargetLanguages
        {
            get { return _supportedTargetLanguages; }
            set { _supportedTargetLanguages = value; OnPropertyChanged("SupportedTargetLanguages"); }
        }

        /// <summary>
        /// Reloads the lists from the speech service and keeps the current choice when it is still
        /// offered; otherwise the saved subtitle language, then the first entry, is chosen.
        /// </summary>
        public void Initial()
        {
            Logger.Instance.Info("TranscribeLanguageConfig", "Initial", "Begin, view={0}", _viewType);
            var info = SpeechServiceManager.Instance.LanguageCapabilityInfo;
            SupportedSourceLanguages = new ObservableCollection<LanguagesConfigItem>(info?.FromLanguages ?? Enumerable.Empty<LanguagesConfigItem>());
            SupportedTargetLanguages = new ObservableCollection<LanguagesConfigItem>(info?.ToLanguages ?? Enumerable.Empty<LanguagesConfigItem>());
            foreach (var item in _supportedSourceLanguages.Concat(_supportedTargetLanguages))
            {
                item.Name = TranscribeLanguagesParser.LanguageParser(item.ID);
            }

            CurrentSourceLanguage = Select(_supportedSourceLanguages, _currentSourceLanguage?.ID ?? WindowStateManager.Instance.SubtitleFromLanguage);
            CurrentTargetLanguage = Select(_supportedTargetLanguages, _currentTargetLanguage?.ID ?? WindowStateManager.Instance.SubtitleToLanguage, _currentSourceLanguage?.ID);
            Logger.Instance.Info("TranscribeLanguageConfig", "Initial", "End");
        }

        /// <summary>
        /// The entry with the given id, else the first one whose id is not avoidId (a target
        /// equal to the source would blank every translation), else the first.
        /// </summary>
        private static LanguagesConfigItem Select(ObservableCollection<LanguagesConfigItem> list, string id, string avoidId = null)
        {
            return list.FirstOrDefault(l => l.ID == id) ?? list.FirstOrDefault(l => l.ID != avoidId) ?? list.FirstOrDefault();
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
