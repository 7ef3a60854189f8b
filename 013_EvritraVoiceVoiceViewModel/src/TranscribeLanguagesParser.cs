/*
 * Turns a language id into its display name by using the id as a key into the localized string
 * resources for the current UI culture.
 */
using Evritra.Voice.Common;
using Evritra.Voice.Localization.PresenterDisplay.LanguageList;
using System;
using System.Text;

namespace Evritra.Voice.VoiceViewModel
{
    class TranscribeLanguagesParser
    {
        public static string LanguageParser(string languageId)
        {
            try
            {
                Logger.Instance.Debug(nameof(TranscribeLanguagesParser) + ".cs", nameof(LanguageParser), "Language id: " + languageId);

                // Null, empty or blank ids give an empty string without any resource lookup.
                if (string.IsNullOrWhiteSpace(languageId))
                {
                    return string.Empty;
                }
                else
                {
                    // ResourceManager returns null for an id with no matching resource, so callers
                    // can get null as well as an empty string.
                    string languageName = StringResources.ResourceManager.GetString(languageId, CultureInfoManager.CurrentUICulture);
                    Logger.Instance.Debug(nameof(TranscribeLanguagesParser) + ".cs", nameof(LanguageParser), "Language id=" + languageId + ", Localizated name=" + languageName);
                    return languageName;
                }
            }
            catch (Exception exp)
            {
                Logger.Instance.Error(nameof(TranscribeLanguagesParser) + ".cs", nameof(LanguageParser), "Language id: " + languageId + ", Exception=" + exp.Message);
                return string.Empty;
            }
        }
    }
}
