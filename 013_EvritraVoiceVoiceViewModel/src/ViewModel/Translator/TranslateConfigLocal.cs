/*
 * Holds the translator window's language pair, input source and font size as a bindable
 * data-contract object that keeps WindowStateManager in step with each change. The constructor
 * reads the saved input source and font size back through the property setters. Initial, or
 * SetSupportedLanguageList directly, must be called once SpeechServiceManager has
 * LanguageCapabilityInfo. It then copies the from/to language lists on the UI dispatcher, gives
 * each entry a localized name and restores the selected source and target languages. Setting
 * either current language saves its ID and recomputes LanguageDesc from the matching translation
 * service. Each setter raises PropertyChanged so bound views refresh.
 */
using Evritra.Voice.Common;
using Evritra.Voice.Localization.PresenterDisplay.OOBE;
using Evritra.Voice.VoiceSpeechService;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Controls;
using Application = System.Windows.Application;

namespace Evritra.Voice.VoiceViewModel.ViewModel.Translator
{
    #region Translate
    /// <summary>
    /// Translate Configuration  
    /// </summary>
    [DataContract]
    public class TranslateConfigLocal : INotifyPropertyChanged
    {
        #region Property

        /// <summary>
        /// Current Source Language. Default English.
        /// </summary>
        [DataMember]
        public LanguagesConfigItem CurrentSourceLanguage
        {
            get => _currentSourceLanguage;
            set
            {
                _currentSourceLanguage = value;
                // A null value is still stored, but the saved ID in WindowStateManager is left as
                // it was. LanguageDesConfig then returns early, so LanguageDesc keeps its previous
                // text.
                if (value != null)
                {
                    WindowStateManager.Instance.TranslatorFromLanguage = value.ID;
                }
                // Runs on every assignment, including those made by SelectLanguagePreferences, so
                // LanguageDesc follows the current pair as soon as both sides are set.
                LanguageDesConfig();
                OnPropertyChanged("CurrentSourceLanguage");
            }
        }

        /// <summary>
        /// The language of the target
        /// </summary>
        [DataMember]
        public LanguagesConfigItem CurrentTargetLanguage
        {
            get => _currentTargetLanguage;
            set
            {
                _currentTargetLanguage = value;
                if (value != null)
                {
                    // Same rule as the source side: a null target is stored but not saved, and the
                    // description is not cleared.
                    WindowStateManager.Instance.TranslatorToLanguage = value.ID;
                }
                LanguageDesConfig();
                OnPropertyChanged("CurrentTargetLanguage");
            }
        }

        /// <summary>
        /// Supported Source Languages.
        /// </summary>
        [DataMember]
        public ObservableCollection<LanguagesConfigItem> SupportedSourceLanguages
        {
            get => _supportedSourceLanguages;
            set
            {
                _supportedSourceLanguages = value;
                // Only replacing the whole collection raises this notification; changes to its
                // items are reported solely by ObservableCollection's own events.
                OnPropertyChanged("SupportedSourceLanguages");
            }
        }

        /// <summary>
        /// Supported Target Languages.
        /// </summary>
        [DataMember]
        public ObservableCollection<LanguagesConfigItem> SupportedTargetLanguages
        {
            get => _supportedTargetLanguages;
            set
            {
                _supportedTargetLanguages = value;
                OnPropertyChanged("SupportedTargetLanguages");
            }
        }

        /// <summary>
        /// zh-CN
        /// </summary>
        public Dictionary<string, string> ShortSourceConverLanguages
        {
            get => _shortSourceConverLanguages;
            set
            {
                _shortSourceConverLanguages = value;
                OnPropertyChanged("ShortSourceConverLanguages");
            }
        }

        /// <summary>
        /// en-US
        /// </summary>
        public Dictionary<string, string> ShortTargetConverLanguages
        {
            get => _shortTargetConverLanguages;
            set
            {
                _shortTargetConverLanguages = value;
                OnPropertyChanged("ShortTargetConverLanguages");
            }
        }

        private Dictionary<string, string> _shortSourceConverLanguages;
        private Dictionary<string, string> _shortTargetConverLanguages;
        /// <summary>
        /// Null when no translation service matches the current pair or the matching description is
        /// blank.
        /// </summary>
        private string _languageDesc;


        /// <summary>
        /// Language Description
        /// </summary>
        [DataMember]
        public string LanguageDesc
        {
            get { return _languageDesc; }
            set
            {
                _languageDesc = value;
                OnPropertyChanged("LanguageDesc");
            }
        }


        #region define properties

        /// <summary>
        /// define the speaker of the current input sound source
        /// </summary>
        [DataMember]
        public VoiceSourceType TranslatorVoiceInputType
        {
            get
            {
                return _translatorVoiceSourceType;
            }
            set
            {
                // NONE is ignored: the previous type stays, and nothing is saved or notified.
                if (value == VoiceSourceType.NONE)
                {
                    return;
                }
                _translatorVoiceSourceType = value;
                // Stored as the enum name, for example SPEAKER or BOTH; LoadTranslatorSettings
                // reads this string back on the next construction.
                WindowStateManager.Instance.InputSourceType = _translatorVoiceSourceType.ToString();
                OnPropertyChanged("TranslatorVoiceInputType");
            }
        }

        /// <summary>
        /// can exchange the language between the source and target
        /// </summary>
        public bool IsCanExchangeLang
        {
            get
            {
                return _isCanExChangeLang;
            }

            set
            {
                _isCanExChangeLang = value;
                OnPropertyChanged("IsCanExchangeLang");
            }
        }

        /// <summary>
        /// content font size
        /// </summary>
        public int ContentFontSize
        {
            get { return _contentFontSize; }
            set
            {
                _contentFontSize = value;
                // Reads back the field just assigned, so the new size is saved unchanged; no range
                // check is applied.
                WindowStateManager.Instance.TranslatorFontSize = ContentFontSize;
                OnPropertyChanged("ContentFontSize");
            }
        }
        #endregion
        #endregion

        #region INotifyPropertyChanged Members
        /// <summary>
        /// property change event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Notify Property change event.
        /// </summary>
        /// <param name="propertyName">propertyName.</param>
        private void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call skips raising the event when no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Language Descripion configuration.
        /// </summary>
        private void LanguageDesConfig()
        {
            // Copies the description of the translation service for the current pair into
            // LanguageDesc. It returns without touching LanguageDesc when capability info, its
            // service list or either current language is missing.
            if (SpeechServiceManager.Instance.LanguageCapabilityInfo == null ||
                SpeechServiceManager.Instance.LanguageCapabilityInfo.TransServices == null)
            {
                return;
            }

            if (_currentSourceLanguage == null || _currentTargetLanguage == null)
            {
                return;
            }

            // Exact ID match on both sides, first hit wins. Example: source "english" and target
            // "chinese" select the first service with srcLang "english" and dstlang "chinese";
            // with no such service, matchService is null.
            var matchService = (from serviceItem in SpeechServiceManager.Instance.LanguageCapabilityInfo.TransServices
                                where serviceItem.srcLang == _currentSourceLanguage.ID
                                      && serviceItem.dstlang == _currentTargetLanguage.ID
                                select serviceItem).FirstOrDefault();

            // A missing match and a blank description both end as null, so the view has a single
            // empty state to handle.
            LanguageDesc = (string.IsNullOrWhiteSpace(matchService?.description)) ? null : matchService?.description;
        }
        /// <summary>
        /// These start as new items rather than null, so LanguageDesConfig passes its null check
        /// even before any language has been chosen.
        /// </summary>
        LanguagesConfigItem _currentSourceLanguage = new LanguagesConfigItem();
        LanguagesConfigItem _currentTargetLanguage = new LanguagesConfigItem();
        ObservableCollection<LanguagesConfigItem> _supportedSourceLanguages = new ObservableCollection<LanguagesConfigItem>();
        ObservableCollection<LanguagesConfigItem> _supportedTargetLanguages = new ObservableCollection<LanguagesConfigItem>();

        /// <summary>
        /// Starting values; the constructor then always overwrites the input type and the font size
        /// from WindowStateManager.
        /// </summary>
        VoiceSourceType _translatorVoiceSourceType = VoiceSourceType.BOTH;
        bool _isCanExChangeLang = true;
        int _contentFontSize = 16;

        /// <summary>
        /// constructor.
        /// </summary>
        public TranslateConfigLocal()
        {
            //first to load the settings
            LoadTranslatorSettings();
        }
        
        /// <summary>
        /// The constructor does not fill the language lists; this call does, once capability info
        /// is available.
        /// </summary>
        public void Initial()
        {
            SetSupportedLanguageList();
        }
        
        /// <summary>
        /// Bind the lists to the SupportedSourceLanguages/SupportedTargetLanguages
        /// </summary>
        public void SetSupportedLanguageList()
        {
            // Checked before queuing so that no dispatcher work is posted when the info is absent.
            // The queued work checks it again, together with both language lists, when it actually
            // runs.
            if (SpeechServiceManager.Instance.LanguageCapabilityInfo == null)
            {
                return;
            }

            // BeginInvoke runs the body later on the UI thread, so the lists and selections have
            // not changed yet when this method returns.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    if (SpeechServiceManager.Instance.LanguageCapabilityInfo != null &&
                        SpeechServiceManager.Instance.LanguageCapabilityInfo.FromLanguages != null &&
                        SpeechServiceManager.Instance.LanguageCapabilityInfo.ToLanguages != null)
                    {
                        // The setters replace both collections outright and raise PropertyChanged
                        // for each, so bindings pick up the new lists.
                        SupportedSourceLanguages = new ObservableCollection<LanguagesConfigItem>(SpeechServiceManager.Instance.LanguageCapabilityInfo.FromLanguages);
                        SupportedTargetLanguages = new ObservableCollection<LanguagesConfigItem>(SpeechServiceManager.Instance.LanguageCapabilityInfo.ToLanguages);

                        //parse language
                        foreach (var sl in _supportedSourceLanguages)
                        {
                            // Name and NativeName both get the localized name. An ID missing from
                            // LanguageParser's table leaves both as an empty string.
                            sl.Name = LanguageParser(sl.ID);
                            sl.NativeName = sl.Name;
                        }
                        foreach (var tl in _supportedTargetLanguages)
                        {
                            tl.Name = LanguageParser(tl.ID);
                            tl.NativeName = tl.Name;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged at Info level and swallowed; language selection below
                    // still runs with whatever lists are present.
                    Logger.Instance.Info("TranslateConfigLocal.cs", "SetSupportedLanguageList", "TranslationFromLanguages Failed for {0}", ex.Message);
                }

                // Runs even when the lists were not refreshed, so a saved or default choice is
                // still applied to the existing lists.
                SelectLanguagePreferences();
            }));
        }

        /// <summary>
        /// parse the language id into its localized display name.
        /// </summary>
        /// <param name="languageId"></param>
        /// <returns></returns>
        private string LanguageParser(string languageId)
        {
            Logger.Instance.Debug("TranslateConfigLocal.cs", "LanguageParser", "Language id: " + languageId);

            if (string.IsNullOrWhiteSpace(languageId)) return string.Empty;

            string language = string.Empty;
            // Matching is exact and case-sensitive. IDs mix plain names such as chinese and
            // english with culture codes such as ja-JP, and any unlisted ID yields an empty
            // string.
            switch (languageId)
            {
                case "chinese":
                    language = StringResources.Language_Chinese;
                    break;
                case "english":
                    language = StringResources.Language_English;
                    break;
                case "ja-JP":
                    language = StringResources.Language_Japanese;
                    break;
                case "de-DE":
                    language = StringResources.Language_German;
                    break;
                case "es-ES":
                    language = StringResources.Language_Spanish;
                    break;
                case "it-IT":
                    language = StringResources.Language_Italian;
                    break;
                case "fr-FR":
                    language = StringResources.Language_French;
                    break;
                case "ar-EG":
                    language = StringResources.Language_Arabic;
                    break;
                case "hi-IN":
                    language = StringResources.Language_Hindi;
                    break;
                case "pt-PT":
                    language = StringResources.Language_Portuguese;
                    break;
                case "ru-RU":
                    language = StringResources.Language_Russian;
                    break;
                case "zh-Hant":
                    language = StringResources.Language_ChineseTraditional;
                    break;
            }
            return language;
        }

        /// <summary>
        /// Source order: saved ID, then english, then the first item. Target order: saved ID, then
        /// the UI culture mapped to an ID, then the first item. Each pick goes through a setter,
        /// which saves the ID back and recomputes the description.
        /// </summary>
        private void SelectLanguagePreferences()
        {
            try
            {
                // Restore translation window source language.
                string sourceLang = WindowStateManager.Instance.TranslatorFromLanguage;
                if (_supportedSourceLanguages != null)
                {
                    foreach (var supportedLangItem in _supportedSourceLanguages)
                    {
                        // IDs are compared with ==, so the match is exact and case-sensitive.
                        if (supportedLangItem.ID == sourceLang)
                        {
                            CurrentSourceLanguage = supportedLangItem;
                            break;
                        }
                    }
                }
                //is IsValid, set the default English
                if (_currentSourceLanguage == null || string.IsNullOrWhiteSpace(_currentSourceLanguage.ID))
                {
                    // The fallbacks run only when the current item is null or has a blank ID; an
                    // earlier valid selection that matches no saved ID is kept. Any runs before
                    // Single, so Single throws only when more than one item has the ID english.
                    // That exception lands in the catch below and skips target selection.
                    if (_supportedSourceLanguages.Any(p => p.ID.Equals("english")))
                    {
                        CurrentSourceLanguage = _supportedSourceLanguages.Single(p => p.ID.Equals("english"));
                    }
                    else
                    {
                        // FirstOrDefault gives null for an empty list; the setter then keeps the
                        // saved ID unchanged.
                        CurrentSourceLanguage = _supportedSourceLanguages.FirstOrDefault();
                    }
                }

                string targetLang = WindowStateManager.Instance.TranslatorToLanguage;
                //Get the current culture target object from the culture
                string cultureTargetLang = CultureInfoManager.CurrentUICulture.Name;
                //Language Modification
                if ("zh-CN".Equals(cultureTargetLang))
                {
                    // Only zh-CN and en-US are mapped to the list's plain IDs. Other cultures are
                    // used as they are, so ja-JP can match the list ID ja-JP directly.
                    cultureTargetLang = "chinese";
                }
                else if ("en-US".Equals(cultureTargetLang))
                {
                    cultureTargetLang = "english";
                }
                if (_supportedTargetLanguages != null)
                {
                    foreach (var supportedLangItem in _supportedTargetLanguages)
                    {
                        if (supportedLangItem.ID == targetLang)
                        {
                            CurrentTargetLanguage = supportedLangItem;
                            break;
                        }
                    }
                    //is IsValid, set the culture language
                    if (_currentTargetLanguage == null || string.IsNullOrWhiteSpace(_currentTargetLanguage.ID))
                    {
                        // The culture fallback, like the source one, applies only when the current
                        // target is null or has a blank ID.
                        foreach (var supportedLangItem in _supportedTargetLanguages)
                        {
                            if (supportedLangItem.ID == cultureTargetLang)
                            {
                                CurrentTargetLanguage = supportedLangItem;
                                break;
                            }
                        }
                    }
                }
                //is IsValid,Select the first one
                if (_currentTargetLanguage == null || string.IsNullOrWhiteSpace(_currentTargetLanguage.ID))
                {
                    // Last resort; null when the target list is empty.
                    CurrentTargetLanguage = _supportedTargetLanguages.FirstOrDefault();
                }

                // Called explicitly because no setter runs when every lookup above matched
                // nothing.
                LanguageDesConfig();
            }
            catch (Exception ex)
            {
                // Logged under the name Initial. Assignments made before the failure stay in
                // place.
                Logger.Instance.Info("TranslateConfigLocal.cs", "Initial", "Failed for {0}", ex.Message);
            }
        }

        /// <summary>
        /// Load Voice Input Type
        /// </summary>
        private void LoadTranslatorSettings()
        {
            Logger.Instance.Info("TranslateConfigLocal.cs", "LoadVoiceInputType", "Begin");
            // Saved "Speaker" or "SPEAKER" gives SPEAKER. "Mic", "Both", any other text or null
            // fall to BOTH. Because the setter saves the enum name, a saved "Mic" is stored back
            // as "BOTH" during construction.
            switch (WindowStateManager.Instance.InputSourceType)
            {
                case "Speaker":
                case "SPEAKER":
                    TranslatorVoiceInputType = VoiceSourceType.SPEAKER;
                    break;
                case "Mic":
                    TranslatorVoiceInputType = VoiceSourceType.BOTH;
                    break;
                case "Both":
                    TranslatorVoiceInputType = VoiceSourceType.BOTH;
                    break;
                default:
                    TranslatorVoiceInputType = VoiceSourceType.BOTH;
                    break;
            }
            // Goes through the setter, which writes the same value back to WindowStateManager.
            ContentFontSize = WindowStateManager.Instance.TranslatorFontSize;
            Logger.Instance.Info("TranslateConfigLocal.cs", "LoadVoiceInputType", "End and VoiceInputType is {0}", TranslatorVoiceInputType);
        }
    }
    #endregion Translate
}
