using Evritra.Voice.Common;
using Evritra.Voice.VoiceSpeechService;
using System.Collections.Generic;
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
        private LanguagesConfigItem _currentSourceLanguage;
        private LanguagesConfigItem _currentTargetLanguage;
        private ObservableCollection<LanguagesConfigItem> _supportedSourceLanguages;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Chooses from the lists the speech service holds now, and again each time the service
        /// reports its languages.
        /// </summary>
        public TranscribeLanguageConfig(ViewType viewType)
        {
            Logger.Instance.Info("TranscribeLanguageConfig", "TranscribeLanguageConfig", "Begin, view={0}", viewType);
            ChooseLanguages();
            SpeechServiceManager.Instance.LanguageCapabilityChanged += OnLanguageCapabilityChanged;
            Logger.Instance.Info("TranscribeLanguageConfig", "TranscribeLanguageConfig", "End");
        }

        private void OnLanguageCapabilityChanged(object sender, LanguagesConfigData e)
        {
            ChooseLanguages();
        }

        /// <summary>
        /// Takes the service's lists and chooses the saved subtitle languages where they are
        /// offered; otherwise the first entry is chosen.
        /// </summary>
        private void ChooseLanguages()
        {
            var info = SpeechServiceManager.Instance.LanguageCapabilityInfo;
            _supportedSourceLanguages = new ObservableCollection<LanguagesConfigItem>(info?.FromLanguages ?? Enumerable.Empty<LanguagesConfigItem>());
            var supportedTargetLanguages = (info?.ToLanguages ?? Enumerable.Empty<LanguagesConfigItem>()).ToList();
            foreach (var item in _supportedSourceLanguages.Concat(supportedTargetLanguages))
            {
                item.Name = TranscribeLanguagesParser.LanguageParser(item.ID);
            }

            CurrentSourceLanguage = Select(_supportedSourceLanguages, WindowStateManager.Instance.SubtitleFromLanguage);
            CurrentTargetLanguage = Select(supportedTargetLanguages, WindowStateManager.Instance.SubtitleToLanguage, _currentSourceLanguage?.ID);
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
        }

        /// <summary>
        /// The entry with the given id, else the first one whose id is not avoidId (a target
        /// equal to the source would blank every translation), else the first.
        /// </summary>
        private static LanguagesConfigItem Select(IEnumerable<LanguagesConfigItem> list, string id, string avoidId = null)
        {
            return list.FirstOrDefault(l => l.ID == id) ?? list.FirstOrDefault(l => l.ID != avoidId) ?? list.FirstOrDefault();
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
