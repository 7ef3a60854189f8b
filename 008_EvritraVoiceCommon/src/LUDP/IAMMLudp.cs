/*
 * Declares the contract for Ludp reporting. It has void methods, one for each display, click or
 * setting change it names, grouped by screen: translator, subtitle, voice-to-text, settings,
 * popups, tray menu, toasts, OOBE pages, store, update dialogs and note editor. It also has eleven
 * bool flags, each paired by name with a DateTimeOffset. No member returns a value, so callers get
 * nothing back and each implementation decides what a call records. Every method takes at most two
 * arguments.
 */
using System;

namespace Evritra.Voice.Common.LUDP
{
    /// <summary>
    /// Implementers must supply every member below. The properties are all read-write, so a flag
    /// and its timestamp can be set separately, and nothing here keeps them consistent.
    /// </summary>
    public interface IAMMLudp
    {
        #region WELVORO_LudpConfig
        /// <summary>
        /// Each flag pairs with the DateTimeOffset of matching name below, for example
        /// IsTranslatorDisplayFT with TranslatorDisplayFT. IsSeetingDisplayFT pairs with the
        /// property spelled SettingDisplayFT.
        /// </summary>
        bool IsTranslatorDisplayFT { get; set; }
        bool IsTranslatorTranslationStartClickFT { get; set; }
        bool IsSubtitleDisplayFT { get; set; }
        bool IsSubtitleTranslationStartClickFT { get; set; }
        bool IsVoiceToTextDisplayFT { get; set; }
        bool IsVoiceToTextVoiceStartClickFT { get; set; }
        bool IsVoiceServiceTriggerFT { get; set; }
        bool IsVoiceServiceDisplayFT { get; set; }
        bool IsVoiceServiceVoiceStartClickFT { get; set; }
        bool IsVoiceServiceInputTextClickFT { get; set; }
        bool IsSeetingDisplayFT { get; set; }

        /// <summary>
        /// DateTimeOffset keeps the UTC offset with each value, so stored times compare correctly
        /// across time zones. The names parallel the _FirstTime keys in WELVOROLudpConfig, such as
        /// Translator_Display_FirstTime.
        /// </summary>
        DateTimeOffset TranslatorDisplayFT { get; set; }
        DateTimeOffset TranslatorTranslationStartClickFT { get; set; }
        DateTimeOffset SubtitleDisplayFT { get; set; }
        DateTimeOffset SubtitleTranslationStartClickFT { get; set; }
        DateTimeOffset VoiceToTextDisplayFT { get; set; }
        DateTimeOffset VoiceToTextVoiceStartClickFT { get; set; }
        DateTimeOffset VoiceServiceTriggerFT { get; set; }
        DateTimeOffset VoiceServiceDisplayFT { get; set; }
        DateTimeOffset VoiceServiceVoiceStartClickFT { get; set; }
        DateTimeOffset VoiceServiceInputTextClickFT { get; set; }
        DateTimeOffset SettingDisplayFT { get; set; }
        #endregion

        #region WELVORO_Translator_Ludp
        void Ludp_Translator_Display();
        void Ludp_Translator_CloseClick();
        void Ludp_Translator_SourceLanguageClick();
        void Ludp_Translator_DestinationLanguageClick();
        /// <summary>
        /// outputStatus is a free string; the interface fixes no set of allowed values.
        /// </summary>
        void Ludp_Translator_OutputClick(string outputStatus);
        void Ludp_Translator_MicStopClick();
        void Ludp_Translator_MicStartClick();
        void Ludp_Translator_StickOnClick();
        void Ludp_Translator_StickOffClick();
        void Ludp_Translator_SettingClick();
        void Ludp_Translator_ScreenClick();
        void Ludp_Translator_EnlargeClick();
        void Ludp_Translator_ReduceClick();
        /// <summary>
        /// Both strings come in source, destination order, and a call site that swaps them still
        /// compiles.
        /// </summary>
        void Ludp_Translator_TranslationStartClick(string sourceConfigur, string destinationConfigur);
        /// <summary>
        /// span is a double with no unit fixed here; pause and stop each pass their own span.
        /// </summary>
        void Ludp_Translator_TranslationPauseClick(double span);
        void Ludp_Translator_TranslationStopClick(double span);
        void Ludp_Translator_ToastDisplay(string toast);
        /// <summary>
        /// bool? carries three states, true, false and null, so an implementation must handle null
        /// as well as the two checkbox values; the same holds for the audio and scene methods
        /// below.
        /// </summary>
        void Ludp_Translator_SaveText(bool? isCheck);
        void Ludp_Translator_SaveAudio(bool? isCheck);
        void Ludp_Translator_HaveFunScenes(bool? isCheck);
        void Ludp_Translator_OfficeScenes(bool? isCheck);
        #endregion

        #region WELVORO_Subtitle_Ludp
        /// <summary>
        /// The subtitle group mirrors the translator one but has no mic, stick or pause methods,
        /// and adds ColourClick.
        /// </summary>
        void Ludp_Subtitle_Display();
        void Ludp_Subtitle_CloseClick();
        void Ludp_Subtitle_SourceLanguageClick();
        void Ludp_Subtitle_DestinationLanguageClick();
        void Ludp_Subtitle_OutputClick(string outputConfigur);
        void Ludp_Subtitle_ColourClick(string color);
        void Ludp_Subtitle_EnlargeClick();
        void Ludp_Subtitle_ReduceClick();
        void Ludp_Subtitle_SettingClick();
        void Ludp_Subtitle_ScreenClick();
        void Ludp_Subtitle_TranslationStartClick(string sourceConfigur, string destinationConfigur);
        void Ludp_Subtitle_TranslationStopClick(double span);
        void Ludp_Subtitle_ToastDisplay(string toast);
        void Ludp_Subtitle_SaveText(bool? isCheck);
        void Ludp_Subtitle_SaveAudio(bool? isCheck);
        void Ludp_Subtitle_HaveFunScenes(bool? isCheck);
        void Ludp_Subtitle_OfficeScenes(bool? isCheck);
        #endregion

        #region VoiceToText_Ludp
        void Ludp_VoiceToText_Display();
        void Ludp_VoiceToText_CloseClick();
        void Ludp_VoiceToText_SourceLanguageClick();
        void Ludp_VoiceToText_DestinationLanguageClick();
        void Ludp_VoiceToText_SettingClick();
        /// <summary>
        /// VoiceToText has no save or scene methods; its start and stop take the same argument
        /// shapes as the translator's start and stop.
        /// </summary>
        void Ludp_VoiceToText_VoiceStartClick(string sourceConfigure, string destinationConfigur);
        void Ludp_VoiceToText_VoiceStopClick(double span);
        void Ludp_VoiceToText_ToastDisplay(string toast);
        #endregion

        #region Setting_Ludp
        void Ludp_Setting_Display();
        void Ludp_Setting_CloseClick();
        void Ludp_Setting_UpdateClick();
        void Ludp_Setting_ClickIconFunction(string function);
        void Ludp_Setting_FeedbackClick();
        /// <summary>
        /// AutoLaunchClick and CheckUpdate take a plain bool, unlike the nullable bool used by the
        /// translator and subtitle checkbox methods.
        /// </summary>
        void Ludp_Setting_AutoLaunchClick(bool isOn);
        void Ludp_Setting_KeyShortcut(string function);
        void Ludp_Setting_DetailClick();
        void Ludp_Setting_BuyClick();
        void Ludp_Setting_TranslatorSavePath();
        void Ludp_Setting_SubtitleSavePath();
        void Ludp_Setting_UpdateSetting(string type);
        void Ludp_Setting_CheckUpdate(bool isOn);
        #endregion

        #region InsufficientPopup_Ludp
        void Ludp_InsufficientPopup_Popup(string mode);
        void Ludp_InsufficientPopup_PurchaseClick();
        void Ludp_InsufficientPopup_NextClick();
        void Ludp_InsufficientPopup_CloseClick();
        #endregion

        #region Quit_Ludp
        void Ludp_Quit_IconClick();
        #endregion

        #region WinEvent_Ludp
        /// <summary>
        /// Only the left and right icon clicks carry an argument, the menu item name; the other
        /// WinEvent methods take none.
        /// </summary>
        void Ludp_WinEvent_IconLeftClick(string menuItemName);
        void Ludp_WinEvent_IconRightClick(string menuItemName);
        void Ludp_WinEvent_Display();
        void Ludp_WinEvent_TranslatorClick();
        void Ludp_WinEvent_SubtitleClick();
        void Ludp_WinEvent_VoiceToTextClick();
        void Ludp_WinEvent_NoteClick();
        void Ludp_WinEvent_SettingClick();
        void Ludp_WinEvent_QuitClick();
        #endregion

        #region Toast_Ludp
        /// <summary>
        /// Every toast method takes the toast id as a string. The templates differ in controls:
        /// templates 1 and 3 have buttons A and B, template 2 has an image, and template 4 has one
        /// button.
        /// </summary>
        void Ludp_Toast_Template1_Display(string id);
        void Ludp_Toast_Template1_ButtonA_Click(string id);
        void Ludp_Toast_Template1_ButtonB_Click(string id);

        void Ludp_Toast_Template2_Display(string id);
        void Ludp_Toast_Template2_Image_Click(string id);

        void Ludp_Toast_Template3_Display(string id);
        void Ludp_Toast_Template3_ButtonA_Click(string id);
        void Ludp_Toast_Template3_ButtonB_Click(string id);

        void Ludp_Toast_Template4_Display(string id);
        void Ludp_Toast_Template4_Button_Click(string id);
        #endregion

        #region OOBE_Ludp
        /// <summary>
        /// pageNo is a plain int with no range fixed here; page 6 also has its own three methods
        /// below.
        /// </summary>
        void Ludp_OOBE_PageDisplay(int pageNo);
        void Ludp_OOBE_PageCloseClick(int pageNo);
        void Ludp_OOBE_Page6ChangeSetting();
        void Ludp_OOBE_Page6NoConfirm();
        void Ludp_OOBE_Page6YesConfirm();
        #endregion

        #region WinStore_Ludp
        void Ludp_WinStore_Display();
        void Ludp_WinStore_CloseClick();
        void Ludp_WinStore_BuyClick();
        #endregion

        #region CUIRequest_Ludp
        /// <summary>
        /// The requested data is identified only by the name string.
        /// </summary>
        void Ludp_CUIRequest_RequestData(string name);
        #endregion

        #region WLXLaunch_Ludp
        void Ludp_Launch_ClientLaunch();
        #endregion

        #region Update_Ludp
        /// <summary>
        /// Update methods take no arguments, so each dialog (Check32, CheckUwp, Update, Complete)
        /// has separate methods for its display, close and confirming actions.
        /// </summary>
        void Ludp_Update_AutoUpdate();
        void Ludp_Update_UpdateToastDisplay();
        void Ludp_Update_Check32Display();
        void Ludp_Update_Check32Confirm();
        void Ludp_Update_Check32Close();
        void Ludp_Update_CheckUwpDisplay();
        void Ludp_Update_CheckUwpClose();
        void Ludp_Update_CheckUwpConfirm();
        void Ludp_Update_CheckUwpDetail();
        void Ludp_Update_UpdateDisplay();
        void Ludp_Update_UpdateClose();
        void Ludp_Update_CompleteDisplay();
        void Ludp_Update_CompleteInstall();
        void Ludp_Update_CompleteCancle();
        #endregion

        #region NoteEditor_Ludp
        /// <summary>
        /// page and function are free strings, like the other string arguments in this interface.
        /// </summary>
        void Ludp_NoteEditor_Display(string page);
        void Ludp_NoteEditor_FunctionClick(string function);
        #endregion
    }
}
