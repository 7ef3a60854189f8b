namespace Evritra.Voice.VoiceViewModel
{
    /// <summary>
    /// The views the view layer opens or closes on ChangeViewEvent/CloseViewEvent, and the
    /// dialogs asked for through ShowMessageDialogEvent.
    /// </summary>
    public enum ViewType
    {
        NULL,
        Menu,
        Subtitle,
        SubtitleDirectly,
        AiSubtitle,
        VoiceInputMothed,
        VoiceInputFromTranslation,
        TranscribeMain,
        TranscribeMainFromTaskbar,
        Translator,
        TranslateNormalWindow,
        EasyTranslatorWindow,
        AudioTranslation,
        SubtitleModeViewType,
        VoiceModeViewTYpe,
        SettingView,
        SettingV2,
        SettingInTranslate,
        TVSSetting,
        MainSetting,
        MainPageMainPanel,
        StoreProduct,
        AccountInfo,
        SourceLibrary,
        ActivationCode,
        RatingPrompt,
        CustomToast,
        OpenOOBEConfirm,
        OpenMeetingNotify,
        FeedbackSuggestWindow,
        FeedbackInMainWindow,
        NoteEditor,
        NoteEditorWindow,
        NoteEditorListWindow,
        NoteEditorMsgBox
    }

    /// <summary>
    /// The kind of message box a ChangeViewEventArgs asks for.
    /// </summary>
    public enum Dialog_Type
    {
        None,
        WELVOROSaveNote
    }
}
