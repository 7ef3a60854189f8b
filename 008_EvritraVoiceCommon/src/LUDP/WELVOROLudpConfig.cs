/*
 * Holds fixed names and a location for a local INI settings file. It gives section names, eleven
 * keys ending in _FirstTime, and a folder and file name under the user's local application data
 * folder.
 */
using System;

namespace Evritra.Voice.Common.LUDP
{
    public class WELVOROLudpConfig
    {
        /// <summary>
        /// These are const, so their values are copied into calling assemblies at compile time;
        /// changing one requires rebuilding those callers.
        /// </summary>
        public const string TranslatorSection = "Translator";
        public const string SubtitleSection = "Subtitle";
        public const string VoiceToTextSection = "VoiceToText";
        public const string VoiceServiceSection = "VoiceService";
        public const string SettingSection = "Setting";
        public const string InsufficientPopupSection = "InsufficientPopup";
        public const string AgreementPopupSection = "AgreementPopup";
        public const string CloseConfirmPopupSection = "CloseConfirmPopup";
        public const string QuitSection = "Quit";
        public const string WinEventSection = "WinEvent";

        public const string Translator_Display_FirstTime = "Translator_Display_FirstTime";
        public const string Translator_TranslationStartClick_FirstTime = "Translator_TranslationStartClick_FirstTime";
        public const string Subtitle_Display_FirstTime = "Subtitle_Display_FirstTime";
        public const string Subtitle_TranslationStartClick_FirstTime = "Subtitle_TranslationStartClick_FirstTime";
        public const string VoiceToText_Display_FirstTime = "VoiceToText_Display_FirstTime";
        public const string VoiceToText_VoiceStartClick_FirstTime = "VoiceToText_VoiceStartClick_FirstTime";
        public const string VoiceService_Trigger_FirstTime = "VoiceService_Trigger_FirstTime";
        public const string VoiceService_Display_FirstTime = "VoiceService_Display_FirstTime";
        public const string VoiceService_VoiceStartClick_FirstTime = "VoiceService_VoiceStartClick_FirstTime";
        public const string VoiceService_InputTextClick_FirstTime = "VoiceService_InputTextClick_FirstTime";
        public const string Setting_Display_FirstTime = "Setting_Display_FirstTime";

        /// <summary>
        /// Computed once when the type is first used. The folder has no trailing backslash, so
        /// joining it to LocalLudpConfigFileName needs a separator, for example via Path.Combine,
        /// rather than plain concatenation.
        /// </summary>
        public static string LocalLudpConfigFilePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Evritra\\WELVORO";
        public static string LocalLudpConfigFileName = "WELVOROLudpConfig.ini";
    }
}
