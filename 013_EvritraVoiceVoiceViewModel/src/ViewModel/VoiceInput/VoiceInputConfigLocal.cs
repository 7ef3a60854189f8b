/*
 * Keeps the voice-input language choices for binding: lists of supported source and target
 * languages and the selected item in each. The constructor does nothing, so Initial must be
 * called; it queues the loading on the WPF dispatcher, which means the lists are still unset when
 * Initial returns. Loading copies both lists from SpeechServiceManager's voice-input
 * configuration, gives each item localized names, and drops items left without a name. It then
 * picks selections from the IDs stored in WindowStateManager, the UI culture, or the first item.
 * Every assignment to a current language writes its ID back to WindowStateManager, so fallback
 * choices become the remembered values.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Evritra.Voice.Localization.PresenterDisplay.OOBE;
using Evritra.Voice.Common;
using Evritra.Voice.VoiceSpeechService;
using System.Windows;
using Evritra.Voice.VoiceViewModel.ViewModel.Transcribe;

namespace Evritra.Voice.VoiceViewModel.ViewModel.VoiceInput
{
    public class VoiceInputConfigLocal : INotifyPropertyChanged
    {
        #region Property

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Both selections start as empty items rather than null, so bindings have an object to
        /// show before loading finishes.
        /// </summary>
        private LanguagesConfigItem _currentSourceLanguage = new LanguagesConfigItem();
        private LanguagesConfigItem _currentTargetLanguage = new LanguagesConfigItem();

        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public LanguagesConfigItem CurrentSourceLanguage
        {
            get { return _currentSourceLanguage; }
            // A null value is stored but leaves WindowStateManager's remembered ID unchanged. A
            // non-null value updates VoiceInputFromLanguage immediately, before listeners are
            // notified.
            set { _currentSourceLanguage = value; if (value != null) { WindowStateManager.Instance.VoiceInputFromLanguage = value.ID; } OnPropertyChanged("CurrentSourceLanguage"); }
        }

        public LanguagesConfigItem CurrentTargetLanguage
        {
            get { return _currentTargetLanguage; }
            // Same rule as the source setter, writing to VoiceInputToLanguage.
            set { _currentTargetLanguage = value;  if (value!=null) { WindowStateManager.Instance.VoiceInputToLanguage = value.ID; }OnPropertyChanged("CurrentTargetLanguage"); }
        }

        private ObservableCollection<LanguagesConfigItem> _supportedSourceLanguages;
        private ObservableCollection<LanguagesConfigItem> _supportedTargetLanguages;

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

        private bool _isCanExChangeLang = true;
        public bool IsCanExchangeLang
        {
            get { return _isCanExChangeLang; }
            set { _isCanExChangeLang = value; OnPropertyChanged("IsCanExchangeLang"); }
        }

        #endregion

        public VoiceInputConfigLocal()
        {
        }
        public void Initial()
        {
            LoadLanguage();
        }

        private void LoadLanguage()
        {
            // BeginInvoke returns at once and runs the body later on the UI thread, where the
            // bound ObservableCollections are replaced. Any exception in the body is only logged.
            Application.Current.Dispatcher.BeginInvoke(new Action(
            () =>
                {
                    try
                    {
                        //系统用到的语言列表 与中英对话页面的支持语言无关
                        if (SpeechServiceManager.Instance.VoiceinputConfigInfo == null || SpeechServiceManager.Instance.VoiceinputConfigInfo.FromLanguages == null || SpeechServiceManager.Instance.VoiceinputConfigInfo.ToLanguages == null)
                        {
                            // If the configuration or either of its language lists is missing,
                            // nothing is loaded and the lists keep their previous values.
                            return;
                        }
                        // The lists are copied into new collections, so the removals below leave
                        // the service's lists intact. The items themselves are shared, so the
                        // renaming does reach them.
                        this.SupportedSourceLanguages = new ObservableCollection<LanguagesConfigItem>(SpeechServiceManager.Instance.VoiceinputConfigInfo?.FromLanguages);
                        this.SupportedTargetLanguages = new ObservableCollection<LanguagesConfigItem>(SpeechServiceManager.Instance.VoiceinputConfigInfo?.ToLanguages);

                        foreach (var item in _supportedSourceLanguages)
                        {
                            // Name and NativeName both get the same localized text for the ID, so
                            // each item shows a single label in the UI language.
                            item.Name = TranscribeLanguagesParser.LanguageParser(item.ID);
                            item.NativeName = item.Name;
                        }
                        foreach (var item in _supportedTargetLanguages)
                        {
                            item.Name = TranscribeLanguagesParser.LanguageParser(item.ID);
                            item.NativeName = item.Name;
                        }

                        // Runs before selection so a saved ID can only match an item that stays in
                        // the list.
                        RemoveUnmatchedLanguage();

                        SelectLanguagePreferences();
                    }
                    catch (Exception ex)
                    {
                        Logger.Instance.Info("VoiceInputConfigLocal.cs", "LoadLanguage", "Failed for {0}", ex.Message);
                    }
                }));
        }

        /// <summary>
        /// Maps a language ID to its display string from StringResources. Blank IDs and IDs outside
        /// the listed cases give an empty string.
        /// </summary>
        private string LanguageParser(string languageId)
        {

            Logger.Instance.Debug("VoiceInputConfigLocal.cs", "LanguageParser", "Language id: " + languageId);
            if (string.IsNullOrWhiteSpace(languageId))
            {
                return string.Empty;
            }
            string textLangName = string.Empty;
            switch (languageId)
            {
                case "chinese":
                    textLangName = StringResources.Language_Chinese;
                    break;
                case "english":
                    textLangName = StringResources.Language_English;
                    break;
                case "ja-JP":
                    textLangName = StringResources.Language_Japanese;
                    break;
                case "de-DE":
                    textLangName = StringResources.Language_German;
                    break;
                case "es-ES":
                    textLangName = StringResources.Language_Spanish;
                    break;
                case "it-IT":
                    textLangName = StringResources.Language_Italian;
                    break;
                case "fr-FR":
                    textLangName = StringResources.Language_French;
                    break;
                case "ar-EG":
                    textLangName = StringResources.Language_Arabic;
                    break;
                case "hi-IN":
                    textLangName = StringResources.Language_Hindi;
                    break;
                case "pt-PT":
                    textLangName = StringResources.Language_Portuguese;
                    break;
                case "ru-RU":
                    textLangName = StringResources.Language_Russian;
                    break;
                case "zh-Hant":
                    textLangName = StringResources.Language_ChineseTraditional;
                    break;
            }
            return textLangName;
        }

        private void RemoveUnmatchedLanguage()
        {
            if (_supportedSourceLanguages != null)
            {
                // Walks backwards so RemoveAt does not shift items still to be visited; removing
                // index 3 of 5 leaves indices 0 to 2 in place.
                for (int i = _supportedSourceLanguages.Count - 1; i >= 0; i--)
                {
                    // Items whose localized name came out blank are removed from the bound list.
                    if (string.IsNullOrWhiteSpace(_supportedSourceLanguages[i].Name))
                    {
                        SupportedSourceLanguages.RemoveAt(i);
                    }
                }
            }
            if (_supportedTargetLanguages != null)
            {
                for (int i = _supportedTargetLanguages.Count - 1; i >= 0; i--)
                {
                    if (string.IsNullOrWhiteSpace(_supportedTargetLanguages[i].Name))
                    {
                        SupportedTargetLanguages.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// The source is chosen in this order: the ID saved as VoiceInputFromLanguage, then the ID
        /// matching the UI culture, then the first item. The target is the saved
        /// VoiceInputToLanguage ID, then the item with the same ID as the source, then the first
        /// item. For example, with UI culture zh-CN and nothing saved, a source list [english,
        /// chinese] gives chinese, and a target list containing chinese selects chinese too.
        /// </summary>
        private void SelectLanguagePreferences()
        {
            if (_supportedSourceLanguages == null || _supportedTargetLanguages == null)
            {
                return;
            }

            //布局语言设置
            string currentLanguage = CultureInfoManager.CurrentUICulture.Name;
            // Only zh-CN and en-US are mapped to the list IDs chinese and english. Any other
            // culture name, such as ja-JP, is compared as it is.
            if ("zh-CN".Equals(currentLanguage))
            {
                currentLanguage = "chinese";
            }
            else if ("en-US".Equals(currentLanguage))
            {
                currentLanguage = "english";
            }

            //记录的语言选项
            string fromLanguage = WindowStateManager.Instance.VoiceInputFromLanguage;
            foreach (var item in _supportedSourceLanguages)
            {
                if (item.ID == fromLanguage)
                {
                    // This assignment writes the same ID back to WindowStateManager, so a match
                    // leaves the stored value unchanged.
                    CurrentSourceLanguage = item;

                    break;
                }
            }

            //布局语言设置
            if (string.IsNullOrEmpty(_currentSourceLanguage?.ID))
            {
                // This fallback runs only while the selection still has no ID, that is, when no
                // saved ID matched.
                foreach (var item in _supportedSourceLanguages)
                {
                    if (item.ID == currentLanguage)
                    {
                        CurrentSourceLanguage = item;
                        break;
                    }
                }
            }

            if (string.IsNullOrWhiteSpace(_currentSourceLanguage?.ID))
            {
                if (_supportedSourceLanguages.Count > 0)
                {
                    // This is the last resort when neither the saved ID nor the UI culture
                    // matched, and the Count check keeps an empty list from clearing the selection
                    // to null.
                    CurrentSourceLanguage = _supportedSourceLanguages.FirstOrDefault();
                }
            }



            //记录的语言选项
            string toLanguage = WindowStateManager.Instance.VoiceInputToLanguage;
            foreach (var item in _supportedTargetLanguages)
            {
                if (item.ID == toLanguage)
                {
                    CurrentTargetLanguage = item;
                    break;
                }
            }
            if (string.IsNullOrWhiteSpace(_currentTargetLanguage?.ID))
            {
                if (_supportedTargetLanguages?.Count > 0)
                {
                    // Matching is by the source's ID. SingleOrDefault throws when two targets
                    // share that ID, and the exception ends in LoadLanguage's catch with the
                    // target left unselected.
                    if (_supportedTargetLanguages.Any(p => p.ID.Equals(_currentSourceLanguage.ID)))
                    {
                        CurrentTargetLanguage =
                            _supportedTargetLanguages.SingleOrDefault(p => p.ID.Equals(_currentSourceLanguage.ID));
                    }
                    else
                    {
                        CurrentTargetLanguage = _supportedTargetLanguages.FirstOrDefault();
                    }
                }
            }
        }
    }
}
