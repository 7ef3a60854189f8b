using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Evritra.Voice.Common.LUDP
{
    /// <summary>
    /// The product's telemetry events: each member tracks its event, under its section as the
    /// category, through LudpWapper (a display of a toast or popup as a popup, the rest as user
    /// actions), so the user's UserExperiencePlan choice applies. The first time of a display or a
    /// start is kept in WELVOROLudpConfig.ini, one key per moment, and is kept once.
    /// </summary>
    public class WELVOROLudp : IAMMLudp
    {
        private static readonly string ClassName = "WELVOROLudp";

        private static readonly WELVOROLudp _sInstance = new WELVOROLudp();

        private static readonly string ConfigFile = Path.Combine(WELVOROLudpConfig.LocalLudpConfigFilePath, WELVOROLudpConfig.LocalLudpConfigFileName);

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern int GetPrivateProfileString(string section, string key, string defaultValue, StringBuilder value, int size, string filePath);

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern bool WritePrivateProfileString(string section, string key, string value, string filePath);

        private WELVOROLudp()
        {
        }

        public static WELVOROLudp Instance
        {
            get
            {
                return _sInstance;
            }
        }

        #region WELVORO_LudpConfig
        /// <summary>
        /// A moment counts as recorded while its key holds a time. Setting the flag records the
        /// present time unless a time is there; clearing it removes the key.
        /// </summary>
        public bool IsTranslatorDisplayFT
        {
            get { return IsRecorded(WELVOROLudpConfig.Translator_Display_FirstTime); }
            set { SetRecorded(WELVOROLudpConfig.Translator_Display_FirstTime, value); }
        }
        public bool IsTranslatorTranslationStartClickFT
        {
            get { return IsRecorded(WELVOROLudpConfig.Translator_TranslationStartClick_FirstTime); }
            set { SetRecorded(WELVOROLudpConfig.Translator_TranslationStartClick_FirstTime, value); }
        }
        public bool IsSubtitleDisplayFT
        {
            get { return IsRecorded(WELVOROLudpConfig.Subtitle_Display_FirstTime); }
            set { SetRecorded(WELVOROLudpConfig.Subtitle_Display_FirstTime, value); }
        }
        public bool IsSubtitleTranslationStartClickFT
        {
            get { return IsRecorded(WELVOROLudpConfig.Subtitle_TranslationStartClick_FirstTime); }
            set { SetRecorded(WELVOROLudpConfig.Subtitle_TranslationStartClick_FirstTime, value); }
        }
        public bool IsVoiceToTextDisplayFT
        {
            get { return IsRecorded(WELVOROLudpConfig.VoiceToText_Display_FirstTime); }
            set { SetRecorded(WELVOROLudpConfig.VoiceToText_Display_FirstTime, value); }
        }
        public bool IsVoiceToTextVoiceStartClickFT
        {
            get { return IsRecorded(WELVOROLudpConfig.VoiceToText_VoiceStartClick_FirstTime); }
            set { SetRecorded(WELVOROLudpConfig.VoiceToText_VoiceStartClick_FirstTime, value); }
        }
        public bool IsVoiceServiceTriggerFT
        {
            get { return IsRecorded(WELVOROLudpConfig.VoiceService_Trigger_FirstTime); }
            set { SetRecorded(WELVOROLudpConfig.VoiceService_Trigger_FirstTime, value); }
        }
        public bool IsVoiceServiceDisplayFT
        {
            get { return IsRecorded(WELVOROLudpConfig.VoiceService_Display_FirstTime); }
            set { SetRecorded(WELVOROLudpConfig.VoiceService_Display_FirstTime, value); }
        }
        public bool IsVoiceServiceVoiceStartClickFT
        {
            get { return IsRecorded(WELVOROLudpConfig.VoiceService_VoiceStartClick_FirstTime); }
            set { SetRecorded(WELVOROLudpConfig.VoiceService_VoiceStartClick_FirstTime, value); }
        }
        public bool IsVoiceServiceInputTextClickFT
        {
            get { return IsRecorded(WELVOROLudpConfig.VoiceService_InputTextClick_FirstTime); }
            set { SetRecorded(WELVOROLudpConfig.VoiceService_InputTextClick_FirstTime, value); }
        }
        public bool IsSeetingDisplayFT
        {
            get { return IsRecorded(WELVOROLudpConfig.Setting_Display_FirstTime); }
            set { SetRecorded(WELVOROLudpConfig.Setting_Display_FirstTime, value); }
        }
        public DateTimeOffset TranslatorDisplayFT
        {
            get { return ReadTime(WELVOROLudpConfig.Translator_Display_FirstTime); }
            set { WriteTime(WELVOROLudpConfig.Translator_Display_FirstTime, value); }
        }
        public DateTimeOffset TranslatorTranslationStartClickFT
        {
            get { return ReadTime(WELVOROLudpConfig.Translator_TranslationStartClick_FirstTime); }
            set { WriteTime(WELVOROLudpConfig.Translator_TranslationStartClick_FirstTime, value); }
        }
        public DateTimeOffset SubtitleDisplayFT
        {
            get { return ReadTime(WELVOROLudpConfig.Subtitle_Display_FirstTime); }
            set { WriteTime(WELVOROLudpConfig.Subtitle_Display_FirstTime, value); }
        }
        public DateTimeOffset SubtitleTranslationStartClickFT
        {
            get { return ReadTime(WELVOROLudpConfig.Subtitle_TranslationStartClick_FirstTime); }
            set { WriteTime(WELVOROLudpConfig.Subtitle_TranslationStartClick_FirstTime, value); }
        }
        public DateTimeOffset VoiceToTextDisplayFT
        {
            get { return ReadTime(WELVOROLudpConfig.VoiceToText_Display_FirstTime); }
            set { WriteTime(WELVOROLudpConfig.VoiceToText_Display_FirstTime, value); }
        }
        public DateTimeOffset VoiceToTextVoiceStartClickFT
        {
            get { return ReadTime(WELVOROLudpConfig.VoiceToText_VoiceStartClick_FirstTime); }
            set { WriteTime(WELVOROLudpConfig.VoiceToText_VoiceStartClick_FirstTime, value); }
        }
        public DateTimeOffset VoiceServiceTriggerFT
        {
            get { return ReadTime(WELVOROLudpConfig.VoiceService_Trigger_FirstTime); }
            set { WriteTime(WELVOROLudpConfig.VoiceService_Trigger_FirstTime, value); }
        }
        public DateTimeOffset VoiceServiceDisplayFT
        {
            get { return ReadTime(WELVOROLudpConfig.VoiceService_Display_FirstTime); }
            set { WriteTime(WELVOROLudpConfig.VoiceService_Display_FirstTime, value); }
        }
        public DateTimeOffset VoiceServiceVoiceStartClickFT
        {
            get { return ReadTime(WELVOROLudpConfig.VoiceService_VoiceStartClick_FirstTime); }
            set { WriteTime(WELVOROLudpConfig.VoiceService_VoiceStartClick_FirstTime, value); }
        }
        public DateTimeOffset VoiceServiceInputTextClickFT
        {
            get { return ReadTime(WELVOROLudpConfig.VoiceService_InputTextClick_FirstTime); }
            set { WriteTime(WELVOROLudpConfig.VoiceService_InputTextClick_FirstTime, value); }
        }
        public DateTimeOffset SettingDisplayFT
        {
            get { return ReadTime(WELVOROLudpConfig.Setting_Display_FirstTime); }
            set { WriteTime(WELVOROLudpConfig.Setting_Display_FirstTime, value); }
        }

        private static bool IsRecorded(string key)
        {
            return !string.IsNullOrEmpty(ReadValue(key));
        }

        private static void SetRecorded(string key, bool value)
        {
            if (!value)
            {
                WriteValue(key, null);
            }
            else if (!IsRecorded(key))
            {
                WriteTime(key, DateTimeOffset.Now);
            }
        }

        private static void RecordFirstTime(string key)
        {
            SetRecorded(key, true);
        }

        /// <summary>
        /// The recorded time, or the default value while none is recorded.
        /// </summary>
        private static DateTimeOffset ReadTime(string key)
        {
            DateTimeOffset time;
            DateTimeOffset.TryParse(ReadValue(key), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out time);
            return time;
        }

        private static void WriteTime(string key, DateTimeOffset time)
        {
            WriteValue(key, time.ToString("o", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Each key begins with the name of its section, e.g. Translator_Display_FirstTime.
        /// </summary>
        private static string SectionOf(string key)
        {
            return key.Substring(0, key.IndexOf('_'));
        }

        private static string ReadValue(string key)
        {
            try
            {
                var value = new StringBuilder(64);
                GetPrivateProfileString(SectionOf(key), key, string.Empty, value, value.Capacity, ConfigFile);
                return value.ToString();
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "ReadValue", "{0} failed for {1}", key, ex.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// A null value removes the key.
        /// </summary>
        private static void WriteValue(string key, string value)
        {
            try
            {
                Directory.CreateDirectory(WELVOROLudpConfig.LocalLudpConfigFilePath);
                WritePrivateProfileString(SectionOf(key), key, value, ConfigFile);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "WriteValue", "{0} failed for {1}", key, ex.Message);
            }
        }
        #endregion

        #region track
        private static void Track(string category, string action, string key = null, string value = null)
        {
            try
            {
                LudpWapper.Instance.TrackUserAction(category, action, key, value);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, action, "Exception={0}", ex.Message);
            }
        }

        private static void TrackPairs(string category, string action, params Tuple<string, string>[] pairs)
        {
            try
            {
                LudpWapper.Instance.TrackUserAction(category, action, new List<Tuple<string, string>>(pairs));
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, action, "Exception={0}", ex.Message);
            }
        }

        private static void TrackPopup(string category, string action, string key = null, string value = null)
        {
            try
            {
                LudpWapper.Instance.TrackPopup(category, action, key, value);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, action, "Exception={0}", ex.Message);
            }
        }
        #endregion

        #region WELVORO_Translator_Ludp
        public void Ludp_Translator_Display()
        {
            RecordFirstTime(WELVOROLudpConfig.Translator_Display_FirstTime);
            Track(WELVOROLudpConfig.TranslatorSection, "Display");
        }

        public void Ludp_Translator_CloseClick()
        {
            Track(WELVOROLudpConfig.TranslatorSection, "CloseClick");
        }

        public void Ludp_Translator_SourceLanguageClick()
        {
            Track(WELVOROLudpConfig.TranslatorSection, "SourceLanguageClick");
        }

        public void Ludp_Translator_DestinationLanguageClick()
        {
            Track(WELVOROLudpConfig.TranslatorSection, "DestinationLanguageClick");
        }

        public void Ludp_Translator_OutputClick(string outputStatus)
        {
            Track(WELVOROLudpConfig.TranslatorSection, "OutputClick", "outputStatus", outputStatus);
        }

        public void Ludp_Translator_MicStopClick()
        {
            Track(WELVOROLudpConfig.TranslatorSection, "MicStopClick");
        }

        public void Ludp_Translator_MicStartClick()
        {
            Track(WELVOROLudpConfig.TranslatorSection, "MicStartClick");
        }

        public void Ludp_Translator_StickOnClick()
        {
            Track(WELVOROLudpConfig.TranslatorSection, "StickOnClick");
        }

        public void Ludp_Translator_StickOffClick()
        {
            Track(WELVOROLudpConfig.TranslatorSection, "StickOffClick");
        }

        public void Ludp_Translator_SettingClick()
        {
            Track(WELVOROLudpConfig.TranslatorSection, "SettingClick");
        }

        public void Ludp_Translator_ScreenClick()
        {
            Track(WELVOROLudpConfig.TranslatorSection, "ScreenClick");
        }

        public void Ludp_Translator_EnlargeClick()
        {
            Track(WELVOROLudpConfig.TranslatorSection, "EnlargeClick");
        }

        public void Ludp_Translator_ReduceClick()
        {
            Track(WELVOROLudpConfig.TranslatorSection, "ReduceClick");
        }

        public void Ludp_Translator_TranslationStartClick(string sourceConfigur, string destinationConfigur)
        {
            RecordFirstTime(WELVOROLudpConfig.Translator_TranslationStartClick_FirstTime);
            TrackPairs(WELVOROLudpConfig.TranslatorSection, "TranslationStartClick", Tuple.Create("sourceConfigur", sourceConfigur), Tuple.Create("destinationConfigur", destinationConfigur));
        }

        public void Ludp_Translator_TranslationPauseClick(double span)
        {
            Track(WELVOROLudpConfig.TranslatorSection, "TranslationPauseClick", "span", span.ToString(CultureInfo.InvariantCulture));
        }

        public void Ludp_Translator_TranslationStopClick(double span)
        {
            Track(WELVOROLudpConfig.TranslatorSection, "TranslationStopClick", "span", span.ToString(CultureInfo.InvariantCulture));
        }

        public void Ludp_Translator_ToastDisplay(string toast)
        {
            TrackPopup(WELVOROLudpConfig.TranslatorSection, "ToastDisplay", "toast", toast);
        }

        public void Ludp_Translator_SaveText(bool? isCheck)
        {
            Track(WELVOROLudpConfig.TranslatorSection, "SaveText", "isCheck", isCheck?.ToString());
        }

        public void Ludp_Translator_SaveAudio(bool? isCheck)
        {
            Track(WELVOROLudpConfig.TranslatorSection, "SaveAudio", "isCheck", isCheck?.ToString());
        }

        public void Ludp_Translator_HaveFunScenes(bool? isCheck)
        {
            Track(WELVOROLudpConfig.TranslatorSection, "HaveFunScenes", "isCheck", isCheck?.ToString());
        }

        public void Ludp_Translator_OfficeScenes(bool? isCheck)
        {
            Track(WELVOROLudpConfig.TranslatorSection, "OfficeScenes", "isCheck", isCheck?.ToString());
        }
        #endregion

        #region WELVORO_Subtitle_Ludp
        public void Ludp_Subtitle_Display()
        {
            RecordFirstTime(WELVOROLudpConfig.Subtitle_Display_FirstTime);
            Track(WELVOROLudpConfig.SubtitleSection, "Display");
        }

        public void Ludp_Subtitle_CloseClick()
        {
            Track(WELVOROLudpConfig.SubtitleSection, "CloseClick");
        }

        public void Ludp_Subtitle_SourceLanguageClick()
        {
            Track(WELVOROLudpConfig.SubtitleSection, "SourceLanguageClick");
        }

        public void Ludp_Subtitle_DestinationLanguageClick()
        {
            Track(WELVOROLudpConfig.SubtitleSection, "DestinationLanguageClick");
        }

        public void Ludp_Subtitle_OutputClick(string outputConfigur)
        {
            Track(WELVOROLudpConfig.SubtitleSection, "OutputClick", "outputConfigur", outputConfigur);
        }

        public void Ludp_Subtitle_ColourClick(string color)
        {
            Track(WELVOROLudpConfig.SubtitleSection, "ColourClick", "color", color);
        }

        public void Ludp_Subtitle_EnlargeClick()
        {
            Track(WELVOROLudpConfig.SubtitleSection, "EnlargeClick");
        }

        public void Ludp_Subtitle_ReduceClick()
        {
            Track(WELVOROLudpConfig.SubtitleSection, "ReduceClick");
        }

        public void Ludp_Subtitle_SettingClick()
        {
            Track(WELVOROLudpConfig.SubtitleSection, "SettingClick");
        }

        public void Ludp_Subtitle_ScreenClick()
        {
            Track(WELVOROLudpConfig.SubtitleSection, "ScreenClick");
        }

        public void Ludp_Subtitle_TranslationStartClick(string sourceConfigur, string destinationConfigur)
        {
            RecordFirstTime(WELVOROLudpConfig.Subtitle_TranslationStartClick_FirstTime);
            TrackPairs(WELVOROLudpConfig.SubtitleSection, "TranslationStartClick", Tuple.Create("sourceConfigur", sourceConfigur), Tuple.Create("destinationConfigur", destinationConfigur));
        }

        public void Ludp_Subtitle_TranslationStopClick(double span)
        {
            Track(WELVOROLudpConfig.SubtitleSection, "TranslationStopClick", "span", span.ToString(CultureInfo.InvariantCulture));
        }

        public void Ludp_Subtitle_ToastDisplay(string toast)
        {
            TrackPopup(WELVOROLudpConfig.SubtitleSection, "ToastDisplay", "toast", toast);
        }

        public void Ludp_Subtitle_SaveText(bool? isCheck)
        {
            Track(WELVOROLudpConfig.SubtitleSection, "SaveText", "isCheck", isCheck?.ToString());
        }

        public void Ludp_Subtitle_SaveAudio(bool? isCheck)
        {
            Track(WELVOROLudpConfig.SubtitleSection, "SaveAudio", "isCheck", isCheck?.ToString());
        }

        public void Ludp_Subtitle_HaveFunScenes(bool? isCheck)
        {
            Track(WELVOROLudpConfig.SubtitleSection, "HaveFunScenes", "isCheck", isCheck?.ToString());
        }

        public void Ludp_Subtitle_OfficeScenes(bool? isCheck)
        {
            Track(WELVOROLudpConfig.SubtitleSection, "OfficeScenes", "isCheck", isCheck?.ToString());
        }
        #endregion

        #region VoiceToText_Ludp
        public void Ludp_VoiceToText_Display()
        {
            RecordFirstTime(WELVOROLudpConfig.VoiceToText_Display_FirstTime);
            Track(WELVOROLudpConfig.VoiceToTextSection, "Display");
        }

        public void Ludp_VoiceToText_CloseClick()
        {
            Track(WELVOROLudpConfig.VoiceToTextSection, "CloseClick");
        }

        public void Ludp_VoiceToText_SourceLanguageClick()
        {
            Track(WELVOROLudpConfig.VoiceToTextSection, "SourceLanguageClick");
        }

        public void Ludp_VoiceToText_DestinationLanguageClick()
        {
            Track(WELVOROLudpConfig.VoiceToTextSection, "DestinationLanguageClick");
        }

        public void Ludp_VoiceToText_SettingClick()
        {
            Track(WELVOROLudpConfig.VoiceToTextSection, "SettingClick");
        }

        public void Ludp_VoiceToText_VoiceStartClick(string sourceConfigure, string destinationConfigur)
        {
            RecordFirstTime(WELVOROLudpConfig.VoiceToText_VoiceStartClick_FirstTime);
            TrackPairs(WELVOROLudpConfig.VoiceToTextSection, "VoiceStartClick", Tuple.Create("sourceConfigure", sourceConfigure), Tuple.Create("destinationConfigur", destinationConfigur));
        }

        public void Ludp_VoiceToText_VoiceStopClick(double span)
        {
            Track(WELVOROLudpConfig.VoiceToTextSection, "VoiceStopClick", "span", span.ToString(CultureInfo.InvariantCulture));
        }

        public void Ludp_VoiceToText_ToastDisplay(string toast)
        {
            TrackPopup(WELVOROLudpConfig.VoiceToTextSection, "ToastDisplay", "toast", toast);
        }
        #endregion

        #region Setting_Ludp
        public void Ludp_Setting_Display()
        {
            RecordFirstTime(WELVOROLudpConfig.Setting_Display_FirstTime);
            Track(WELVOROLudpConfig.SettingSection, "Display");
        }

        public void Ludp_Setting_CloseClick()
        {
            Track(WELVOROLudpConfig.SettingSection, "CloseClick");
        }

        public void Ludp_Setting_UpdateClick()
        {
            Track(WELVOROLudpConfig.SettingSection, "UpdateClick");
        }

        public void Ludp_Setting_ClickIconFunction(string function)
        {
            Track(WELVOROLudpConfig.SettingSection, "ClickIconFunction", "function", function);
        }

        public void Ludp_Setting_FeedbackClick()
        {
            Track(WELVOROLudpConfig.SettingSection, "FeedbackClick");
        }

        public void Ludp_Setting_AutoLaunchClick(bool isOn)
        {
            Track(WELVOROLudpConfig.SettingSection, "AutoLaunchClick", "isOn", isOn.ToString());
        }

        public void Ludp_Setting_KeyShortcut(string function)
        {
            Track(WELVOROLudpConfig.SettingSection, "KeyShortcut", "function", function);
        }

        public void Ludp_Setting_DetailClick()
        {
            Track(WELVOROLudpConfig.SettingSection, "DetailClick");
        }

        public void Ludp_Setting_BuyClick()
        {
            Track(WELVOROLudpConfig.SettingSection, "BuyClick");
        }

        public void Ludp_Setting_TranslatorSavePath()
        {
            Track(WELVOROLudpConfig.SettingSection, "TranslatorSavePath");
        }

        public void Ludp_Setting_SubtitleSavePath()
        {
            Track(WELVOROLudpConfig.SettingSection, "SubtitleSavePath");
        }

        public void Ludp_Setting_UpdateSetting(string type)
        {
            Track(WELVOROLudpConfig.SettingSection, "UpdateSetting", "type", type);
        }

        public void Ludp_Setting_CheckUpdate(bool isOn)
        {
            Track(WELVOROLudpConfig.SettingSection, "CheckUpdate", "isOn", isOn.ToString());
        }
        #endregion

        #region InsufficientPopup_Ludp
        public void Ludp_InsufficientPopup_Popup(string mode)
        {
            TrackPopup(WELVOROLudpConfig.InsufficientPopupSection, "Popup", "mode", mode);
        }

        public void Ludp_InsufficientPopup_PurchaseClick()
        {
            Track(WELVOROLudpConfig.InsufficientPopupSection, "PurchaseClick");
        }

        public void Ludp_InsufficientPopup_NextClick()
        {
            Track(WELVOROLudpConfig.InsufficientPopupSection, "NextClick");
        }

        public void Ludp_InsufficientPopup_CloseClick()
        {
            Track(WELVOROLudpConfig.InsufficientPopupSection, "CloseClick");
        }
        #endregion

        #region Quit_Ludp
        public void Ludp_Quit_IconClick()
        {
            Track(WELVOROLudpConfig.QuitSection, "IconClick");
        }
        #endregion

        #region WinEvent_Ludp
        public void Ludp_WinEvent_IconLeftClick(string menuItemName)
        {
            Track(WELVOROLudpConfig.WinEventSection, "IconLeftClick", "menuItemName", menuItemName);
        }

        public void Ludp_WinEvent_IconRightClick(string menuItemName)
        {
            Track(WELVOROLudpConfig.WinEventSection, "IconRightClick", "menuItemName", menuItemName);
        }

        public void Ludp_WinEvent_Display()
        {
            Track(WELVOROLudpConfig.WinEventSection, "Display");
        }

        public void Ludp_WinEvent_TranslatorClick()
        {
            Track(WELVOROLudpConfig.WinEventSection, "TranslatorClick");
        }

        public void Ludp_WinEvent_SubtitleClick()
        {
            Track(WELVOROLudpConfig.WinEventSection, "SubtitleClick");
        }

        public void Ludp_WinEvent_VoiceToTextClick()
        {
            Track(WELVOROLudpConfig.WinEventSection, "VoiceToTextClick");
        }

        public void Ludp_WinEvent_NoteClick()
        {
            Track(WELVOROLudpConfig.WinEventSection, "NoteClick");
        }

        public void Ludp_WinEvent_SettingClick()
        {
            Track(WELVOROLudpConfig.WinEventSection, "SettingClick");
        }

        public void Ludp_WinEvent_QuitClick()
        {
            Track(WELVOROLudpConfig.WinEventSection, "QuitClick");
        }
        #endregion

        #region Toast_Ludp
        public void Ludp_Toast_Template1_Display(string id)
        {
            TrackPopup("Toast", "Template1_Display", "id", id);
        }

        public void Ludp_Toast_Template1_ButtonA_Click(string id)
        {
            Track("Toast", "Template1_ButtonA_Click", "id", id);
        }

        public void Ludp_Toast_Template1_ButtonB_Click(string id)
        {
            Track("Toast", "Template1_ButtonB_Click", "id", id);
        }

        public void Ludp_Toast_Template2_Display(string id)
        {
            TrackPopup("Toast", "Template2_Display", "id", id);
        }

        public void Ludp_Toast_Template2_Image_Click(string id)
        {
            Track("Toast", "Template2_Image_Click", "id", id);
        }

        public void Ludp_Toast_Template3_Display(string id)
        {
            TrackPopup("Toast", "Template3_Display", "id", id);
        }

        public void Ludp_Toast_Template3_ButtonA_Click(string id)
        {
            Track("Toast", "Template3_ButtonA_Click", "id", id);
        }

        public void Ludp_Toast_Template3_ButtonB_Click(string id)
        {
            Track("Toast", "Template3_ButtonB_Click", "id", id);
        }

        public void Ludp_Toast_Template4_Display(string id)
        {
            TrackPopup("Toast", "Template4_Display", "id", id);
        }

        public void Ludp_Toast_Template4_Button_Click(string id)
        {
            Track("Toast", "Template4_Button_Click", "id", id);
        }
        #endregion

        #region OOBE_Ludp
        public void Ludp_OOBE_PageDisplay(int pageNo)
        {
            Track("OOBE", "PageDisplay", "pageNo", pageNo.ToString(CultureInfo.InvariantCulture));
        }

        public void Ludp_OOBE_PageCloseClick(int pageNo)
        {
            Track("OOBE", "PageCloseClick", "pageNo", pageNo.ToString(CultureInfo.InvariantCulture));
        }

        public void Ludp_OOBE_Page6ChangeSetting()
        {
            Track("OOBE", "Page6ChangeSetting");
        }

        public void Ludp_OOBE_Page6NoConfirm()
        {
            Track("OOBE", "Page6NoConfirm");
        }

        public void Ludp_OOBE_Page6YesConfirm()
        {
            Track("OOBE", "Page6YesConfirm");
        }
        #endregion

        #region WinStore_Ludp
        public void Ludp_WinStore_Display()
        {
            Track("WinStore", "Display");
        }

        public void Ludp_WinStore_CloseClick()
        {
            Track("WinStore", "CloseClick");
        }

        public void Ludp_WinStore_BuyClick()
        {
            Track("WinStore", "BuyClick");
        }
        #endregion

        #region CUIRequest_Ludp
        public void Ludp_CUIRequest_RequestData(string name)
        {
            Track("CUIRequest", "RequestData", "name", name);
        }
        #endregion

        #region WLXLaunch_Ludp
        public void Ludp_Launch_ClientLaunch()
        {
            Track("Launch", "ClientLaunch");
        }
        #endregion

        #region Update_Ludp
        public void Ludp_Update_AutoUpdate()
        {
            Track("Update", "AutoUpdate");
        }

        public void Ludp_Update_UpdateToastDisplay()
        {
            TrackPopup("Update", "UpdateToastDisplay");
        }

        public void Ludp_Update_Check32Display()
        {
            Track("Update", "Check32Display");
        }

        public void Ludp_Update_Check32Confirm()
        {
            Track("Update", "Check32Confirm");
        }

        public void Ludp_Update_Check32Close()
        {
            Track("Update", "Check32Close");
        }

        public void Ludp_Update_CheckUwpDisplay()
        {
            Track("Update", "CheckUwpDisplay");
        }

        public void Ludp_Update_CheckUwpClose()
        {
            Track("Update", "CheckUwpClose");
        }

        public void Ludp_Update_CheckUwpConfirm()
        {
            Track("Update", "CheckUwpConfirm");
        }

        public void Ludp_Update_CheckUwpDetail()
        {
            Track("Update", "CheckUwpDetail");
        }

        public void Ludp_Update_UpdateDisplay()
        {
            Track("Update", "UpdateDisplay");
        }

        public void Ludp_Update_UpdateClose()
        {
            Track("Update", "UpdateClose");
        }

        public void Ludp_Update_CompleteDisplay()
        {
            Track("Update", "CompleteDisplay");
        }

        public void Ludp_Update_CompleteInstall()
        {
            Track("Update", "CompleteInstall");
        }

        public void Ludp_Update_CompleteCancle()
        {
            Track("Update", "CompleteCancle");
        }
        #endregion

        #region NoteEditor_Ludp
        public void Ludp_NoteEditor_Display(string page)
        {
            Track("NoteEditor", "Display", "page", page);
        }

        public void Ludp_NoteEditor_FunctionClick(string function)
        {
            Track("NoteEditor", "FunctionClick", "function", function);
        }
        #endregion
    }
}
