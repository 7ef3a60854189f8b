namespace Evritra.Voice.Localization.PresenterDisplay {
    /// <summary>
    ///   強類型資源類別，用於查詢當地語系化字串等等。
    /// </summary>
    // 這個類別是自動產生，利用如 StronglyTypedResourceBuilder
    // 的類別透過類似 ResGen 或 Visual Studio 的工具來產生。
    // 若要加入或移除成員，編輯您的 .ResX 檔然後重新執行 ResGen
    // (以 /str 作為命令選項)，或重建您的 VS 專案。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class StringResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StringResources() {
        }
        
        /// <summary>
        ///   傳回這個類別使用的快取的 ResourceManager 執行個體。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Evritra.Voice.Localization.PresenterDisplay.StringResources", typeof(StringResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   覆寫目前執行緒的 CurrentUICulture 屬性，對象是
        ///   使用這個強類型資源類別的所有資源查詢。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Account_Occupied {
            get {
                return ResourceManager.GetString("Account_Occupied", resourceCulture);
            }
        }
        
        public static string Application_Back {
            get {
                return ResourceManager.GetString("Application_Back", resourceCulture);
            }
        }
        
        public static string Application_Unauthorized {
            get {
                return ResourceManager.GetString("Application_Unauthorized", resourceCulture);
            }
        }
        
        public static string ApplicationName {
            get {
                return ResourceManager.GetString("ApplicationName", resourceCulture);
            }
        }
        
        public static string Area_CN {
            get {
                return ResourceManager.GetString("Area_CN", resourceCulture);
            }
        }
        
        public static string Area_EU {
            get {
                return ResourceManager.GetString("Area_EU", resourceCulture);
            }
        }
        
        public static string Area_NA {
            get {
                return ResourceManager.GetString("Area_NA", resourceCulture);
            }
        }
        
        public static string AutoSave {
            get {
                return ResourceManager.GetString("AutoSave", resourceCulture);
            }
        }
        
        public static string Both {
            get {
                return ResourceManager.GetString("Both", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string ChangeTheme {
            get {
                return ResourceManager.GetString("ChangeTheme", resourceCulture);
            }
        }
        
        public static string CheckUpdate {
            get {
                return ResourceManager.GetString("CheckUpdate", resourceCulture);
            }
        }
        
        public static string CloseWindow {
            get {
                return ResourceManager.GetString("CloseWindow", resourceCulture);
            }
        }
        
        public static string CompleteOOBE_ConfirmWindow_Cancel {
            get {
                return ResourceManager.GetString("CompleteOOBE_ConfirmWindow_Cancel", resourceCulture);
            }
        }
        
        public static string CompleteOOBE_ConfirmWindow_OK {
            get {
                return ResourceManager.GetString("CompleteOOBE_ConfirmWindow_OK", resourceCulture);
            }
        }
        
        public static string ContextMenu_Title {
            get {
                return ResourceManager.GetString("ContextMenu_Title", resourceCulture);
            }
        }
        
        public static string ContextMenu_Title_Menu {
            get {
                return ResourceManager.GetString("ContextMenu_Title_Menu", resourceCulture);
            }
        }
        
        public static string ContextMenu_Title_MicrophoneUnavailable {
            get {
                return ResourceManager.GetString("ContextMenu_Title_MicrophoneUnavailable", resourceCulture);
            }
        }
        
        public static string ContextMenu_Title_Offline {
            get {
                return ResourceManager.GetString("ContextMenu_Title_Offline", resourceCulture);
            }
        }
        
        public static string ContextMenu_Title_Sub1 {
            get {
                return ResourceManager.GetString("ContextMenu_Title_Sub1", resourceCulture);
            }
        }
        
        public static string ContextMenu_Title_Sub2 {
            get {
                return ResourceManager.GetString("ContextMenu_Title_Sub2", resourceCulture);
            }
        }
        
        public static string ContextMenu_Title_Subtitle {
            get {
                return ResourceManager.GetString("ContextMenu_Title_Subtitle", resourceCulture);
            }
        }
        
        public static string ContextMenu_Title_Translator {
            get {
                return ResourceManager.GetString("ContextMenu_Title_Translator", resourceCulture);
            }
        }
        
        public static string ContextMenu_Title_VoiceToText {
            get {
                return ResourceManager.GetString("ContextMenu_Title_VoiceToText", resourceCulture);
            }
        }
        
        public static string ContextMenuItem_EasyTranslation {
            get {
                return ResourceManager.GetString("ContextMenuItem_EasyTranslation", resourceCulture);
            }
        }
        
        public static string ContextMenuItem_EasyTranslation_Hover {
            get {
                return ResourceManager.GetString("ContextMenuItem_EasyTranslation_Hover", resourceCulture);
            }
        }
        
        public static string ContextMenuItem_Editor {
            get {
                return ResourceManager.GetString("ContextMenuItem_Editor", resourceCulture);
            }
        }
        
        public static string ContextMenuItem_Editor_Hover {
            get {
                return ResourceManager.GetString("ContextMenuItem_Editor_Hover", resourceCulture);
            }
        }
        
        public static string ContextMenuItem_Exit {
            get {
                return ResourceManager.GetString("ContextMenuItem_Exit", resourceCulture);
            }
        }
        
        public static string ContextMenuItem_Exit_Hover {
            get {
                return ResourceManager.GetString("ContextMenuItem_Exit_Hover", resourceCulture);
            }
        }
        
        public static string ContextMenuItem_Settings {
            get {
                return ResourceManager.GetString("ContextMenuItem_Settings", resourceCulture);
            }
        }
        
        public static string ContextMenuItem_Settings_Hover {
            get {
                return ResourceManager.GetString("ContextMenuItem_Settings_Hover", resourceCulture);
            }
        }
        
        public static string ContextMenuItem_Subtitle {
            get {
                return ResourceManager.GetString("ContextMenuItem_Subtitle", resourceCulture);
            }
        }
        
        public static string ContextMenuItem_Subtitle_Hover {
            get {
                return ResourceManager.GetString("ContextMenuItem_Subtitle_Hover", resourceCulture);
            }
        }
        
        public static string ContextMenuItem_Translation {
            get {
                return ResourceManager.GetString("ContextMenuItem_Translation", resourceCulture);
            }
        }
        
        public static string ContextMenuItem_Translation_Hover {
            get {
                return ResourceManager.GetString("ContextMenuItem_Translation_Hover", resourceCulture);
            }
        }
        
        public static string ContextMenuItem_VoiceInput {
            get {
                return ResourceManager.GetString("ContextMenuItem_VoiceInput", resourceCulture);
            }
        }
        
        public static string ContextMenuItem_VoiceInput_Hover {
            get {
                return ResourceManager.GetString("ContextMenuItem_VoiceInput_Hover", resourceCulture);
            }
        }
        
        public static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }
        
        public static string CopyToCb {
            get {
                return ResourceManager.GetString("CopyToCb", resourceCulture);
            }
        }
        
        public static string CustomToastWindow_Close_ToolTip {
            get {
                return ResourceManager.GetString("CustomToastWindow_Close_ToolTip", resourceCulture);
            }
        }
        
        public static string Default_ErrorMessage {
            get {
                return ResourceManager.GetString("Default_ErrorMessage", resourceCulture);
            }
        }
        
        public static string Dialog_Button_Continue {
            get {
                return ResourceManager.GetString("Dialog_Button_Continue", resourceCulture);
            }
        }
        
        public static string Dialog_BuyNow {
            get {
                return ResourceManager.GetString("Dialog_BuyNow", resourceCulture);
            }
        }
        
        public static string Dialog_BuyNowCancel {
            get {
                return ResourceManager.GetString("Dialog_BuyNowCancel", resourceCulture);
            }
        }
        
        public static string Dialog_ClientRestart_Cancel {
            get {
                return ResourceManager.GetString("Dialog_ClientRestart_Cancel", resourceCulture);
            }
        }
        
        public static string Dialog_ClientRestart_ErrorMsg {
            get {
                return ResourceManager.GetString("Dialog_ClientRestart_ErrorMsg", resourceCulture);
            }
        }
        
        public static string Dialog_ClientRestart_Msg {
            get {
                return ResourceManager.GetString("Dialog_ClientRestart_Msg", resourceCulture);
            }
        }
        
        public static string Dialog_ClientRestart_Restart {
            get {
                return ResourceManager.GetString("Dialog_ClientRestart_Restart", resourceCulture);
            }
        }
        
        public static string Dialog_ClientRestart_SubMsg {
            get {
                return ResourceManager.GetString("Dialog_ClientRestart_SubMsg", resourceCulture);
            }
        }
        
        public static string Dialog_CompleteOOBE_Confirm_Msg {
            get {
                return ResourceManager.GetString("Dialog_CompleteOOBE_Confirm_Msg", resourceCulture);
            }
        }
        
        public static string Dialog_Confirm_Title {
            get {
                return ResourceManager.GetString("Dialog_Confirm_Title", resourceCulture);
            }
        }
        
        public static string Dialog_Connection_Connect {
            get {
                return ResourceManager.GetString("Dialog_Connection_Connect", resourceCulture);
            }
        }
        
        public static string Dialog_Connection_Connect_Msg {
            get {
                return ResourceManager.GetString("Dialog_Connection_Connect_Msg", resourceCulture);
            }
        }
        
        public static string Dialog_Connection_Exit {
            get {
                return ResourceManager.GetString("Dialog_Connection_Exit", resourceCulture);
            }
        }
        
        public static string Dialog_Connection_Title {
            get {
                return ResourceManager.GetString("Dialog_Connection_Title", resourceCulture);
            }
        }
        
        public static string Dialog_Login {
            get {
                return ResourceManager.GetString("Dialog_Login", resourceCulture);
            }
        }
        
        public static string Dialog_MuteMic_CancelBtn {
            get {
                return ResourceManager.GetString("Dialog_MuteMic_CancelBtn", resourceCulture);
            }
        }
        
        public static string Dialog_MuteMic_CloseBtn {
            get {
                return ResourceManager.GetString("Dialog_MuteMic_CloseBtn", resourceCulture);
            }
        }
        
        public static string Dialog_NoteEditor_NotSave {
            get {
                return ResourceManager.GetString("Dialog_NoteEditor_NotSave", resourceCulture);
            }
        }
        
        public static string Dialog_NoteEditor_Save {
            get {
                return ResourceManager.GetString("Dialog_NoteEditor_Save", resourceCulture);
            }
        }
        
        public static string Dialog_OK {
            get {
                return ResourceManager.GetString("Dialog_OK", resourceCulture);
            }
        }
        
        public static string Dialog_Reconnection_Exit {
            get {
                return ResourceManager.GetString("Dialog_Reconnection_Exit", resourceCulture);
            }
        }
        
        public static string Dialog_Reconnection_Reconnect {
            get {
                return ResourceManager.GetString("Dialog_Reconnection_Reconnect", resourceCulture);
            }
        }
        
        public static string Dialog_Reconnection_Restart_Msg {
            get {
                return ResourceManager.GetString("Dialog_Reconnection_Restart_Msg", resourceCulture);
            }
        }
        
        public static string Dialog_Reconnection_Title {
            get {
                return ResourceManager.GetString("Dialog_Reconnection_Title", resourceCulture);
            }
        }
        
        public static string Dialog_Upgrade_UWP_Cancel {
            get {
                return ResourceManager.GetString("Dialog_Upgrade_UWP_Cancel", resourceCulture);
            }
        }
        
        public static string Dialog_Upgrade_UWP_NewVersionDetected_Msg {
            get {
                return ResourceManager.GetString("Dialog_Upgrade_UWP_NewVersionDetected_Msg", resourceCulture);
            }
        }
        
        public static string Dialog_Upgrade_UWP_OK {
            get {
                return ResourceManager.GetString("Dialog_Upgrade_UWP_OK", resourceCulture);
            }
        }
        
        public static string EasyTranslator_CloseConfrim_Sub {
            get {
                return ResourceManager.GetString("EasyTranslator_CloseConfrim_Sub", resourceCulture);
            }
        }
        
        public static string EasyTranslator_EndButton_Hover {
            get {
                return ResourceManager.GetString("EasyTranslator_EndButton_Hover", resourceCulture);
            }
        }
        
        public static string EasyTranslator_EndConfrim_Sub {
            get {
                return ResourceManager.GetString("EasyTranslator_EndConfrim_Sub", resourceCulture);
            }
        }
        
        public static string EasyTranslator_FloatText1 {
            get {
                return ResourceManager.GetString("EasyTranslator_FloatText1", resourceCulture);
            }
        }
        
        public static string EasyTranslator_PauseButton_Hover {
            get {
                return ResourceManager.GetString("EasyTranslator_PauseButton_Hover", resourceCulture);
            }
        }
        
        public static string EasyTranslator_StartButton_Hover {
            get {
                return ResourceManager.GetString("EasyTranslator_StartButton_Hover", resourceCulture);
            }
        }
        
        public static string EULAPath {
            get {
                return ResourceManager.GetString("EULAPath", resourceCulture);
            }
        }
        
        public static string Exchange {
            get {
                return ResourceManager.GetString("Exchange", resourceCulture);
            }
        }
        
        public static string Feedback {
            get {
                return ResourceManager.GetString("Feedback", resourceCulture);
            }
        }
        
        public static string Feedback_Cancle {
            get {
                return ResourceManager.GetString("Feedback_Cancle", resourceCulture);
            }
        }
        
        public static string Feedback_Contact {
            get {
                return ResourceManager.GetString("Feedback_Contact", resourceCulture);
            }
        }
        
        public static string Feedback_Content {
            get {
                return ResourceManager.GetString("Feedback_Content", resourceCulture);
            }
        }
        
        public static string Feedback_ImageLimitTip {
            get {
                return ResourceManager.GetString("Feedback_ImageLimitTip", resourceCulture);
            }
        }
        
        public static string Feedback_LeaveText {
            get {
                return ResourceManager.GetString("Feedback_LeaveText", resourceCulture);
            }
        }
        
        public static string Feedback_LikeText {
            get {
                return ResourceManager.GetString("Feedback_LikeText", resourceCulture);
            }
        }
        
        public static string Feedback_PromptText {
            get {
                return ResourceManager.GetString("Feedback_PromptText", resourceCulture);
            }
        }
        
        public static string Feedback_SendFail {
            get {
                return ResourceManager.GetString("Feedback_SendFail", resourceCulture);
            }
        }
        
        public static string Feedback_SendSuccess {
            get {
                return ResourceManager.GetString("Feedback_SendSuccess", resourceCulture);
            }
        }
        
        public static string Feedback_Title {
            get {
                return ResourceManager.GetString("Feedback_Title", resourceCulture);
            }
        }
        
        public static string Feedback_Upload {
            get {
                return ResourceManager.GetString("Feedback_Upload", resourceCulture);
            }
        }
        
        public static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }
        
        public static string History_NoText {
            get {
                return ResourceManager.GetString("History_NoText", resourceCulture);
            }
        }
        
        public static string HourStr {
            get {
                return ResourceManager.GetString("HourStr", resourceCulture);
            }
        }
        
        public static string IAP_Buy {
            get {
                return ResourceManager.GetString("IAP_Buy", resourceCulture);
            }
        }
        
        public static string IAP_CategoryA {
            get {
                return ResourceManager.GetString("IAP_CategoryA", resourceCulture);
            }
        }
        
        public static string IAP_CategoryADesc {
            get {
                return ResourceManager.GetString("IAP_CategoryADesc", resourceCulture);
            }
        }
        
        public static string IAP_Charging {
            get {
                return ResourceManager.GetString("IAP_Charging", resourceCulture);
            }
        }
        
        public static string IAP_ChargingException {
            get {
                return ResourceManager.GetString("IAP_ChargingException", resourceCulture);
            }
        }
        
        public static string IAP_ChargingException_Detail {
            get {
                return ResourceManager.GetString("IAP_ChargingException_Detail", resourceCulture);
            }
        }
        
        public static string IAP_ChargingFail {
            get {
                return ResourceManager.GetString("IAP_ChargingFail", resourceCulture);
            }
        }
        
        public static string IAP_ChargingSucceed {
            get {
                return ResourceManager.GetString("IAP_ChargingSucceed", resourceCulture);
            }
        }
        
        public static string IAP_Loading {
            get {
                return ResourceManager.GetString("IAP_Loading", resourceCulture);
            }
        }
        
        public static string IAP_LoadProductFail {
            get {
                return ResourceManager.GetString("IAP_LoadProductFail", resourceCulture);
            }
        }
        
        public static string IAP_WindowTitle {
            get {
                return ResourceManager.GetString("IAP_WindowTitle", resourceCulture);
            }
        }
        
        public static string IndividualCenter {
            get {
                return ResourceManager.GetString("IndividualCenter", resourceCulture);
            }
        }
        
        public static string InputSoundDevice {
            get {
                return ResourceManager.GetString("InputSoundDevice", resourceCulture);
            }
        }
        
        public static string InstallService_RightNow {
            get {
                return ResourceManager.GetString("InstallService_RightNow", resourceCulture);
            }
        }
        
        public static string InstallServicePrompt {
            get {
                return ResourceManager.GetString("InstallServicePrompt", resourceCulture);
            }
        }
        
        public static string LastTimePrompt {
            get {
                return ResourceManager.GetString("LastTimePrompt", resourceCulture);
            }
        }
        
        public static string EvritraID_Error_0008 {
            get {
                return ResourceManager.GetString("EvritraID_Error_0008", resourceCulture);
            }
        }
        
        public static string EvritraID_Error_1001 {
            get {
                return ResourceManager.GetString("EvritraID_Error_1001", resourceCulture);
            }
        }
        
        public static string EvritraID_Error_1002 {
            get {
                return ResourceManager.GetString("EvritraID_Error_1002", resourceCulture);
            }
        }
        
        public static string EvritraID_Error_1003 {
            get {
                return ResourceManager.GetString("EvritraID_Error_1003", resourceCulture);
            }
        }
        
        public static string EvritraID_Error_1004 {
            get {
                return ResourceManager.GetString("EvritraID_Error_1004", resourceCulture);
            }
        }
        
        public static string EvritraID_Error_Default {
            get {
                return ResourceManager.GetString("EvritraID_Error_Default", resourceCulture);
            }
        }
        
        public static string EvritraID_Error_InvalidURL {
            get {
                return ResourceManager.GetString("EvritraID_Error_InvalidURL", resourceCulture);
            }
        }
        
        public static string EvritraTranslate {
            get {
                return ResourceManager.GetString("EvritraTranslate", resourceCulture);
            }
        }
        
        public static string License_Agreement {
            get {
                return ResourceManager.GetString("License_Agreement", resourceCulture);
            }
        }
        
        public static string Logout {
            get {
                return ResourceManager.GetString("Logout", resourceCulture);
            }
        }
        
        public static string MaxSizeWindow {
            get {
                return ResourceManager.GetString("MaxSizeWindow", resourceCulture);
            }
        }
        
        public static string Micphone {
            get {
                return ResourceManager.GetString("Micphone", resourceCulture);
            }
        }
        
        public static string MicrophoneOff {
            get {
                return ResourceManager.GetString("MicrophoneOff", resourceCulture);
            }
        }
        
        public static string MicrophoneOn {
            get {
                return ResourceManager.GetString("MicrophoneOn", resourceCulture);
            }
        }
        
        public static string MicrophoneSpeaker {
            get {
                return ResourceManager.GetString("MicrophoneSpeaker", resourceCulture);
            }
        }
        
        public static string MinSizeWindow {
            get {
                return ResourceManager.GetString("MinSizeWindow", resourceCulture);
            }
        }
        
        public static string MinutesStr {
            get {
                return ResourceManager.GetString("MinutesStr", resourceCulture);
            }
        }
        
        public static string NetWorkErrorMsg {
            get {
                return ResourceManager.GetString("NetWorkErrorMsg", resourceCulture);
            }
        }
        
        public static string NetWorkErrorMsg2 {
            get {
                return ResourceManager.GetString("NetWorkErrorMsg2", resourceCulture);
            }
        }
        
        public static string NormalWindow {
            get {
                return ResourceManager.GetString("NormalWindow", resourceCulture);
            }
        }
        
        public static string NoteEditor_All {
            get {
                return ResourceManager.GetString("NoteEditor_All", resourceCulture);
            }
        }
        
        public static string NoteEditor_AudioNullText {
            get {
                return ResourceManager.GetString("NoteEditor_AudioNullText", resourceCulture);
            }
        }
        
        public static string NoteEditor_Compose {
            get {
                return ResourceManager.GetString("NoteEditor_Compose", resourceCulture);
            }
        }
        
        public static string NoteEditor_Copy {
            get {
                return ResourceManager.GetString("NoteEditor_Copy", resourceCulture);
            }
        }
        
        public static string NoteEditor_CopyText {
            get {
                return ResourceManager.GetString("NoteEditor_CopyText", resourceCulture);
            }
        }
        
        public static string NoteEditor_Delete {
            get {
                return ResourceManager.GetString("NoteEditor_Delete", resourceCulture);
            }
        }
        
        public static string NoteEditor_DeleteText {
            get {
                return ResourceManager.GetString("NoteEditor_DeleteText", resourceCulture);
            }
        }
        
        public static string NoteEditor_DeleteText_Tip {
            get {
                return ResourceManager.GetString("NoteEditor_DeleteText_Tip", resourceCulture);
            }
        }
        
        public static string NoteEditor_EmptyText {
            get {
                return ResourceManager.GetString("NoteEditor_EmptyText", resourceCulture);
            }
        }
        
        public static string NoteEditor_EmptyText_Title {
            get {
                return ResourceManager.GetString("NoteEditor_EmptyText_Title", resourceCulture);
            }
        }
        
        public static string NoteEditor_Export {
            get {
                return ResourceManager.GetString("NoteEditor_Export", resourceCulture);
            }
        }
        
        public static string NoteEditor_ExportAudio {
            get {
                return ResourceManager.GetString("NoteEditor_ExportAudio", resourceCulture);
            }
        }
        
        public static string NoteEditor_ExportCSV {
            get {
                return ResourceManager.GetString("NoteEditor_ExportCSV", resourceCulture);
            }
        }
        
        public static string NoteEditor_ExportExcel {
            get {
                return ResourceManager.GetString("NoteEditor_ExportExcel", resourceCulture);
            }
        }
        
        public static string NoteEditor_ExportToCSV_Fail {
            get {
                return ResourceManager.GetString("NoteEditor_ExportToCSV_Fail", resourceCulture);
            }
        }
        
        public static string NoteEditor_ExportToCSV_Success {
            get {
                return ResourceManager.GetString("NoteEditor_ExportToCSV_Success", resourceCulture);
            }
        }
        
        public static string NoteEditor_ExportToExcel_Fail {
            get {
                return ResourceManager.GetString("NoteEditor_ExportToExcel_Fail", resourceCulture);
            }
        }
        
        public static string NoteEditor_ExportToExcel_Success {
            get {
                return ResourceManager.GetString("NoteEditor_ExportToExcel_Success", resourceCulture);
            }
        }
        
        public static string NoteEditor_ExportToExcel_Unregiste {
            get {
                return ResourceManager.GetString("NoteEditor_ExportToExcel_Unregiste", resourceCulture);
            }
        }
        
        public static string NoteEditor_ExportToWord_Fail {
            get {
                return ResourceManager.GetString("NoteEditor_ExportToWord_Fail", resourceCulture);
            }
        }
        
        public static string NoteEditor_ExportToWord_Success {
            get {
                return ResourceManager.GetString("NoteEditor_ExportToWord_Success", resourceCulture);
            }
        }
        
        public static string NoteEditor_ExportWord {
            get {
                return ResourceManager.GetString("NoteEditor_ExportWord", resourceCulture);
            }
        }
        
        public static string NoteEditor_Find {
            get {
                return ResourceManager.GetString("NoteEditor_Find", resourceCulture);
            }
        }
        
        public static string NoteEditor_Highlight {
            get {
                return ResourceManager.GetString("NoteEditor_Highlight", resourceCulture);
            }
        }
        
        public static string NoteEditor_Mode_Original {
            get {
                return ResourceManager.GetString("NoteEditor_Mode_Original", resourceCulture);
            }
        }
        
        public static string NoteEditor_Mode_OriginalTranslation {
            get {
                return ResourceManager.GetString("NoteEditor_Mode_OriginalTranslation", resourceCulture);
            }
        }
        
        public static string NoteEditor_Mode_Translation {
            get {
                return ResourceManager.GetString("NoteEditor_Mode_Translation", resourceCulture);
            }
        }
        
        public static string NoteEditor_Month_April {
            get {
                return ResourceManager.GetString("NoteEditor_Month_April", resourceCulture);
            }
        }
        
        public static string NoteEditor_Month_August {
            get {
                return ResourceManager.GetString("NoteEditor_Month_August", resourceCulture);
            }
        }
        
        public static string NoteEditor_Month_December {
            get {
                return ResourceManager.GetString("NoteEditor_Month_December", resourceCulture);
            }
        }
        
        public static string NoteEditor_Month_February {
            get {
                return ResourceManager.GetString("NoteEditor_Month_February", resourceCulture);
            }
        }
        
        public static string NoteEditor_Month_January {
            get {
                return ResourceManager.GetString("NoteEditor_Month_January", resourceCulture);
            }
        }
        
        public static string NoteEditor_Month_July {
            get {
                return ResourceManager.GetString("NoteEditor_Month_July", resourceCulture);
            }
        }
        
        public static string NoteEditor_Month_June {
            get {
                return ResourceManager.GetString("NoteEditor_Month_June", resourceCulture);
            }
        }
        
        public static string NoteEditor_Month_March {
            get {
                return ResourceManager.GetString("NoteEditor_Month_March", resourceCulture);
            }
        }
        
        public static string NoteEditor_Month_May {
            get {
                return ResourceManager.GetString("NoteEditor_Month_May", resourceCulture);
            }
        }
        
        public static string NoteEditor_Month_November {
            get {
                return ResourceManager.GetString("NoteEditor_Month_November", resourceCulture);
            }
        }
        
        public static string NoteEditor_Month_October {
            get {
                return ResourceManager.GetString("NoteEditor_Month_October", resourceCulture);
            }
        }
        
        public static string NoteEditor_Month_Septemper {
            get {
                return ResourceManager.GetString("NoteEditor_Month_Septemper", resourceCulture);
            }
        }
        
        public static string NoteEditor_OnlyAudio {
            get {
                return ResourceManager.GetString("NoteEditor_OnlyAudio", resourceCulture);
            }
        }
        
        public static string NoteEditor_OpenFolder {
            get {
                return ResourceManager.GetString("NoteEditor_OpenFolder", resourceCulture);
            }
        }
        
        public static string NoteEditor_OrdinalNumeral_Nd {
            get {
                return ResourceManager.GetString("NoteEditor_OrdinalNumeral_Nd", resourceCulture);
            }
        }
        
        public static string NoteEditor_OrdinalNumeral_Rd {
            get {
                return ResourceManager.GetString("NoteEditor_OrdinalNumeral_Rd", resourceCulture);
            }
        }
        
        public static string NoteEditor_OrdinalNumeral_St {
            get {
                return ResourceManager.GetString("NoteEditor_OrdinalNumeral_St", resourceCulture);
            }
        }
        
        public static string NoteEditor_OrdinalNumeral_Th {
            get {
                return ResourceManager.GetString("NoteEditor_OrdinalNumeral_Th", resourceCulture);
            }
        }
        
        public static string NoteEditor_Paragraph_Copy {
            get {
                return ResourceManager.GetString("NoteEditor_Paragraph_Copy", resourceCulture);
            }
        }
        
        public static string NoteEditor_Paragraph_Delete {
            get {
                return ResourceManager.GetString("NoteEditor_Paragraph_Delete", resourceCulture);
            }
        }
        
        public static string NoteEditor_PlayClip {
            get {
                return ResourceManager.GetString("NoteEditor_PlayClip", resourceCulture);
            }
        }
        
        public static string NoteEditor_Redo {
            get {
                return ResourceManager.GetString("NoteEditor_Redo", resourceCulture);
            }
        }
        
        public static string NoteEditor_Rename_Invalid {
            get {
                return ResourceManager.GetString("NoteEditor_Rename_Invalid", resourceCulture);
            }
        }
        
        public static string NoteEditor_SavePrompt {
            get {
                return ResourceManager.GetString("NoteEditor_SavePrompt", resourceCulture);
            }
        }
        
        public static string NoteEditor_Subtitle_NavText {
            get {
                return ResourceManager.GetString("NoteEditor_Subtitle_NavText", resourceCulture);
            }
        }
        
        public static string NoteEditor_Translate {
            get {
                return ResourceManager.GetString("NoteEditor_Translate", resourceCulture);
            }
        }
        
        public static string NoteEditor_Translate_Faild {
            get {
                return ResourceManager.GetString("NoteEditor_Translate_Faild", resourceCulture);
            }
        }
        
        public static string NoteEditor_Translate_Success {
            get {
                return ResourceManager.GetString("NoteEditor_Translate_Success", resourceCulture);
            }
        }
        
        public static string NoteEditor_Translator_NavText {
            get {
                return ResourceManager.GetString("NoteEditor_Translator_NavText", resourceCulture);
            }
        }
        
        public static string NoteEditor_Undo {
            get {
                return ResourceManager.GetString("NoteEditor_Undo", resourceCulture);
            }
        }
        
        public static string NoteEditor_Week_Friday {
            get {
                return ResourceManager.GetString("NoteEditor_Week_Friday", resourceCulture);
            }
        }
        
        public static string NoteEditor_Week_Monday {
            get {
                return ResourceManager.GetString("NoteEditor_Week_Monday", resourceCulture);
            }
        }
        
        public static string NoteEditor_Week_Saturday {
            get {
                return ResourceManager.GetString("NoteEditor_Week_Saturday", resourceCulture);
            }
        }
        
        public static string NoteEditor_Week_Sunday {
            get {
                return ResourceManager.GetString("NoteEditor_Week_Sunday", resourceCulture);
            }
        }
        
        public static string NoteEditor_Week_Thursday {
            get {
                return ResourceManager.GetString("NoteEditor_Week_Thursday", resourceCulture);
            }
        }
        
        public static string NoteEditor_Week_Tuesday {
            get {
                return ResourceManager.GetString("NoteEditor_Week_Tuesday", resourceCulture);
            }
        }
        
        public static string NoteEditor_Week_Wednesday {
            get {
                return ResourceManager.GetString("NoteEditor_Week_Wednesday", resourceCulture);
            }
        }
        
        public static string Notify_MicrophoneMute {
            get {
                return ResourceManager.GetString("Notify_MicrophoneMute", resourceCulture);
            }
        }
        
        public static string Notify_MicrophoneMuteAction {
            get {
                return ResourceManager.GetString("Notify_MicrophoneMuteAction", resourceCulture);
            }
        }
        
        public static string NoTimeLeave {
            get {
                return ResourceManager.GetString("NoTimeLeave", resourceCulture);
            }
        }
        
        public static string NoTimeLeave_OffLine {
            get {
                return ResourceManager.GetString("NoTimeLeave_OffLine", resourceCulture);
            }
        }
        
        public static string NoTranslateRecordTip {
            get {
                return ResourceManager.GetString("NoTranslateRecordTip", resourceCulture);
            }
        }
        
        public static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        
        public static string OpenPurchasePageFailed {
            get {
                return ResourceManager.GetString("OpenPurchasePageFailed", resourceCulture);
            }
        }
        
        public static string OpenSourceCode {
            get {
                return ResourceManager.GetString("OpenSourceCode", resourceCulture);
            }
        }
        
        public static string OpenSourceTitle {
            get {
                return ResourceManager.GetString("OpenSourceTitle", resourceCulture);
            }
        }
        
        public static string OutputSoundDevice {
            get {
                return ResourceManager.GetString("OutputSoundDevice", resourceCulture);
            }
        }
        
        public static string PleaseLogin {
            get {
                return ResourceManager.GetString("PleaseLogin", resourceCulture);
            }
        }
        
        public static string PreviewSpeakerVoice {
            get {
                return ResourceManager.GetString("PreviewSpeakerVoice", resourceCulture);
            }
        }
        
        public static string PrivacyLinkAddress {
            get {
                return ResourceManager.GetString("PrivacyLinkAddress", resourceCulture);
            }
        }
        
        public static string PrivacyLinkAddress_ChinaEndPoint {
            get {
                return ResourceManager.GetString("PrivacyLinkAddress_ChinaEndPoint", resourceCulture);
            }
        }
        
        public static string PrivateDeclare {
            get {
                return ResourceManager.GetString("PrivateDeclare", resourceCulture);
            }
        }
        
        public static string ResoteWindow {
            get {
                return ResourceManager.GetString("ResoteWindow", resourceCulture);
            }
        }
        
        public static string SaveFailedPrompt {
            get {
                return ResourceManager.GetString("SaveFailedPrompt", resourceCulture);
            }
        }
        
        public static string SavePrompt {
            get {
                return ResourceManager.GetString("SavePrompt", resourceCulture);
            }
        }
        
        public static string SaveRecording {
            get {
                return ResourceManager.GetString("SaveRecording", resourceCulture);
            }
        }
        
        public static string SaveTranscribeTextFile {
            get {
                return ResourceManager.GetString("SaveTranscribeTextFile", resourceCulture);
            }
        }
        
        public static string Service_Connection_Reset {
            get {
                return ResourceManager.GetString("Service_Connection_Reset", resourceCulture);
            }
        }
        
        public static string ServiceExpiredReminder {
            get {
                return ResourceManager.GetString("ServiceExpiredReminder", resourceCulture);
            }
        }
        
        public static string ServiceExpiredReminderForUnLogin {
            get {
                return ResourceManager.GetString("ServiceExpiredReminderForUnLogin", resourceCulture);
            }
        }
        
        public static string ServiceInstall_No_Thanks {
            get {
                return ResourceManager.GetString("ServiceInstall_No_Thanks", resourceCulture);
            }
        }
        
        public static string Set {
            get {
                return ResourceManager.GetString("Set", resourceCulture);
            }
        }
        
        public static string Setting {
            get {
                return ResourceManager.GetString("Setting", resourceCulture);
            }
        }
        
        public static string Setting_AboutTab {
            get {
                return ResourceManager.GetString("Setting_AboutTab", resourceCulture);
            }
        }
        
        public static string Setting_AccountBalance {
            get {
                return ResourceManager.GetString("Setting_AccountBalance", resourceCulture);
            }
        }
        
        public static string Setting_AccountDetail {
            get {
                return ResourceManager.GetString("Setting_AccountDetail", resourceCulture);
            }
        }
        
        public static string Setting_AccountInfo_Fail {
            get {
                return ResourceManager.GetString("Setting_AccountInfo_Fail", resourceCulture);
            }
        }
        
        public static string Setting_AccountTime {
            get {
                return ResourceManager.GetString("Setting_AccountTime", resourceCulture);
            }
        }
        
        public static string Setting_ActivationCode {
            get {
                return ResourceManager.GetString("Setting_ActivationCode", resourceCulture);
            }
        }
        
        public static string Setting_ActivationCode_Commit {
            get {
                return ResourceManager.GetString("Setting_ActivationCode_Commit", resourceCulture);
            }
        }
        
        public static string Setting_ActivationCode_ErrorCode {
            get {
                return ResourceManager.GetString("Setting_ActivationCode_ErrorCode", resourceCulture);
            }
        }
        
        public static string Setting_ActivationCode_ErrorExpired {
            get {
                return ResourceManager.GetString("Setting_ActivationCode_ErrorExpired", resourceCulture);
            }
        }
        
        public static string Setting_ActivationCode_ErrorForbid {
            get {
                return ResourceManager.GetString("Setting_ActivationCode_ErrorForbid", resourceCulture);
            }
        }
        
        public static string Setting_ActivationCode_ErrorUsed {
            get {
                return ResourceManager.GetString("Setting_ActivationCode_ErrorUsed", resourceCulture);
            }
        }
        
        public static string Setting_ActivationCode_Help {
            get {
                return ResourceManager.GetString("Setting_ActivationCode_Help", resourceCulture);
            }
        }
        
        public static string Setting_ActivationCode_OK {
            get {
                return ResourceManager.GetString("Setting_ActivationCode_OK", resourceCulture);
            }
        }
        
        public static string Setting_ActivationCode_PlaceHolder {
            get {
                return ResourceManager.GetString("Setting_ActivationCode_PlaceHolder", resourceCulture);
            }
        }
        
        public static string Setting_ActivationCode_Retry {
            get {
                return ResourceManager.GetString("Setting_ActivationCode_Retry", resourceCulture);
            }
        }
        
        public static string Setting_ActivationCode_Success {
            get {
                return ResourceManager.GetString("Setting_ActivationCode_Success", resourceCulture);
            }
        }
        
        public static string Setting_AddMoreTime {
            get {
                return ResourceManager.GetString("Setting_AddMoreTime", resourceCulture);
            }
        }
        
        public static string Setting_AppPowerOn {
            get {
                return ResourceManager.GetString("Setting_AppPowerOn", resourceCulture);
            }
        }
        
        public static string Setting_AreaLanguage {
            get {
                return ResourceManager.GetString("Setting_AreaLanguage", resourceCulture);
            }
        }
        
        public static string Setting_Assist {
            get {
                return ResourceManager.GetString("Setting_Assist", resourceCulture);
            }
        }
        
        public static string Setting_AutoUpdate {
            get {
                return ResourceManager.GetString("Setting_AutoUpdate", resourceCulture);
            }
        }
        
        public static string Setting_AutoUpdateCheck {
            get {
                return ResourceManager.GetString("Setting_AutoUpdateCheck", resourceCulture);
            }
        }
        
        public static string Setting_Buy {
            get {
                return ResourceManager.GetString("Setting_Buy", resourceCulture);
            }
        }
        
        public static string Setting_Change {
            get {
                return ResourceManager.GetString("Setting_Change", resourceCulture);
            }
        }
        
        public static string Setting_Check {
            get {
                return ResourceManager.GetString("Setting_Check", resourceCulture);
            }
        }
        
        public static string Setting_CheckAccountExplain {
            get {
                return ResourceManager.GetString("Setting_CheckAccountExplain", resourceCulture);
            }
        }
        
        public static string Setting_Commit {
            get {
                return ResourceManager.GetString("Setting_Commit", resourceCulture);
            }
        }
        
        public static string Setting_CurrentServer {
            get {
                return ResourceManager.GetString("Setting_CurrentServer", resourceCulture);
            }
        }
        
        public static string Setting_Customize {
            get {
                return ResourceManager.GetString("Setting_Customize", resourceCulture);
            }
        }
        
        public static string Setting_CustomizeHoldplace {
            get {
                return ResourceManager.GetString("Setting_CustomizeHoldplace", resourceCulture);
            }
        }
        
        public static string Setting_DeviceTime {
            get {
                return ResourceManager.GetString("Setting_DeviceTime", resourceCulture);
            }
        }
        
        public static string Setting_Edit {
            get {
                return ResourceManager.GetString("Setting_Edit", resourceCulture);
            }
        }
        
        public static string Setting_Feedback {
            get {
                return ResourceManager.GetString("Setting_Feedback", resourceCulture);
            }
        }
        
        public static string Setting_GenericTab {
            get {
                return ResourceManager.GetString("Setting_GenericTab", resourceCulture);
            }
        }
        
        public static string Setting_LaunchOOBE {
            get {
                return ResourceManager.GetString("Setting_LaunchOOBE", resourceCulture);
            }
        }
        
        public static string Setting_LeftButtonClick {
            get {
                return ResourceManager.GetString("Setting_LeftButtonClick", resourceCulture);
            }
        }
        
        public static string Setting_LessThan {
            get {
                return ResourceManager.GetString("Setting_LessThan", resourceCulture);
            }
        }
        
        public static string Setting_Menu {
            get {
                return ResourceManager.GetString("Setting_Menu", resourceCulture);
            }
        }
        
        public static string Setting_PriorityDeduct {
            get {
                return ResourceManager.GetString("Setting_PriorityDeduct", resourceCulture);
            }
        }
        
        public static string Setting_PurchaseTranslateBalance {
            get {
                return ResourceManager.GetString("Setting_PurchaseTranslateBalance", resourceCulture);
            }
        }
        
        public static string Setting_QuickStart {
            get {
                return ResourceManager.GetString("Setting_QuickStart", resourceCulture);
            }
        }
        
        public static string Setting_RightButtonClick {
            get {
                return ResourceManager.GetString("Setting_RightButtonClick", resourceCulture);
            }
        }
        
        public static string Setting_SkypeMeetingReminder {
            get {
                return ResourceManager.GetString("Setting_SkypeMeetingReminder", resourceCulture);
            }
        }
        
        public static string Setting_SkypeMeetingReminderRemarks {
            get {
                return ResourceManager.GetString("Setting_SkypeMeetingReminderRemarks", resourceCulture);
            }
        }
        
        public static string Setting_SubtitlePath {
            get {
                return ResourceManager.GetString("Setting_SubtitlePath", resourceCulture);
            }
        }
        
        public static string Setting_ThinkPlus_Check {
            get {
                return ResourceManager.GetString("Setting_ThinkPlus_Check", resourceCulture);
            }
        }
        
        public static string Setting_ThinkPlus_CheckUpdate {
            get {
                return ResourceManager.GetString("Setting_ThinkPlus_CheckUpdate", resourceCulture);
            }
        }
        
        public static string Setting_ThinkPlus_DeviceGuide {
            get {
                return ResourceManager.GetString("Setting_ThinkPlus_DeviceGuide", resourceCulture);
            }
        }
        
        public static string Setting_ThinkPlus_DeviceUpdate {
            get {
                return ResourceManager.GetString("Setting_ThinkPlus_DeviceUpdate", resourceCulture);
            }
        }
        
        public static string Setting_ThinkPlus_Guide {
            get {
                return ResourceManager.GetString("Setting_ThinkPlus_Guide", resourceCulture);
            }
        }
        
        public static string Setting_ThinkPlus_HIkey {
            get {
                return ResourceManager.GetString("Setting_ThinkPlus_HIkey", resourceCulture);
            }
        }
        
        public static string Setting_ThinkPlus_HotLine {
            get {
                return ResourceManager.GetString("Setting_ThinkPlus_HotLine", resourceCulture);
            }
        }
        
        public static string Setting_ThinkPlus_Problem {
            get {
                return ResourceManager.GetString("Setting_ThinkPlus_Problem", resourceCulture);
            }
        }
        
        public static string Setting_ThinkPlusTab {
            get {
                return ResourceManager.GetString("Setting_ThinkPlusTab", resourceCulture);
            }
        }
        
        public static string Setting_ToneSelect {
            get {
                return ResourceManager.GetString("Setting_ToneSelect", resourceCulture);
            }
        }
        
        public static string Setting_TranslatePath {
            get {
                return ResourceManager.GetString("Setting_TranslatePath", resourceCulture);
            }
        }
        
        public static string Setting_TranslationTab {
            get {
                return ResourceManager.GetString("Setting_TranslationTab", resourceCulture);
            }
        }
        
        public static string Setting_TriggerWordSelect {
            get {
                return ResourceManager.GetString("Setting_TriggerWordSelect", resourceCulture);
            }
        }
        
        public static string Setting_UpdateSetup {
            get {
                return ResourceManager.GetString("Setting_UpdateSetup", resourceCulture);
            }
        }
        
        public static string Setting_UpdateTip {
            get {
                return ResourceManager.GetString("Setting_UpdateTip", resourceCulture);
            }
        }
        
        public static string Setting_UserExperiencePlan {
            get {
                return ResourceManager.GetString("Setting_UserExperiencePlan", resourceCulture);
            }
        }
        
        public static string Setting_View {
            get {
                return ResourceManager.GetString("Setting_View", resourceCulture);
            }
        }
        
        public static string Setting_VoiceTab {
            get {
                return ResourceManager.GetString("Setting_VoiceTab", resourceCulture);
            }
        }
        
        public static string Setting_VoIP {
            get {
                return ResourceManager.GetString("Setting_VoIP", resourceCulture);
            }
        }
        
        public static string Setting_VoIP_ChangeFailed {
            get {
                return ResourceManager.GetString("Setting_VoIP_ChangeFailed", resourceCulture);
            }
        }
        
        public static string Setting_WakeupTrigger {
            get {
                return ResourceManager.GetString("Setting_WakeupTrigger", resourceCulture);
            }
        }
        
        public static string Setting_WovDisableDescription {
            get {
                return ResourceManager.GetString("Setting_WovDisableDescription", resourceCulture);
            }
        }
        
        public static string Setting_WovOnDescription {
            get {
                return ResourceManager.GetString("Setting_WovOnDescription", resourceCulture);
            }
        }
        
        public static string Single_Source {
            get {
                return ResourceManager.GetString("Single_Source", resourceCulture);
            }
        }
        
        public static string Single_Target {
            get {
                return ResourceManager.GetString("Single_Target", resourceCulture);
            }
        }
        
        public static string SoundDevice_Change_Prompt {
            get {
                return ResourceManager.GetString("SoundDevice_Change_Prompt", resourceCulture);
            }
        }
        
        public static string SoundDevice_OpenPage {
            get {
                return ResourceManager.GetString("SoundDevice_OpenPage", resourceCulture);
            }
        }
        
        public static string SoundDevice_Output_DefaultChanged {
            get {
                return ResourceManager.GetString("SoundDevice_Output_DefaultChanged", resourceCulture);
            }
        }
        
        public static string SoundDevice_Output_NoDevice {
            get {
                return ResourceManager.GetString("SoundDevice_Output_NoDevice", resourceCulture);
            }
        }
        
        public static string SoundInputDevice_OpenPage {
            get {
                return ResourceManager.GetString("SoundInputDevice_OpenPage", resourceCulture);
            }
        }
        
        public static string SoundSetting {
            get {
                return ResourceManager.GetString("SoundSetting", resourceCulture);
            }
        }
        
        public static string Speaker {
            get {
                return ResourceManager.GetString("Speaker", resourceCulture);
            }
        }
        
        public static string StartVoiceTranslate {
            get {
                return ResourceManager.GetString("StartVoiceTranslate", resourceCulture);
            }
        }
        
        public static string Stick {
            get {
                return ResourceManager.GetString("Stick", resourceCulture);
            }
        }
        
        public static string StopVoiceTranslate {
            get {
                return ResourceManager.GetString("StopVoiceTranslate", resourceCulture);
            }
        }
        
        public static string Subtitle_CloseConfrim_MainMessage {
            get {
                return ResourceManager.GetString("Subtitle_CloseConfrim_MainMessage", resourceCulture);
            }
        }
        
        public static string Subtitle_FontColor {
            get {
                return ResourceManager.GetString("Subtitle_FontColor", resourceCulture);
            }
        }
        
        public static string Subtitle_Recoginizing_Prompt {
            get {
                return ResourceManager.GetString("Subtitle_Recoginizing_Prompt", resourceCulture);
            }
        }
        
        public static string Subtitle_StartPrompt {
            get {
                return ResourceManager.GetString("Subtitle_StartPrompt", resourceCulture);
            }
        }
        
        public static string Subtitle_StopStatus_Prompt {
            get {
                return ResourceManager.GetString("Subtitle_StopStatus_Prompt", resourceCulture);
            }
        }
        
        public static string Subtitle_Tools_FontColor_BlueSky {
            get {
                return ResourceManager.GetString("Subtitle_Tools_FontColor_BlueSky", resourceCulture);
            }
        }
        
        public static string Subtitle_Tools_FontColor_Green {
            get {
                return ResourceManager.GetString("Subtitle_Tools_FontColor_Green", resourceCulture);
            }
        }
        
        public static string Subtitle_Tools_FontColor_Pink {
            get {
                return ResourceManager.GetString("Subtitle_Tools_FontColor_Pink", resourceCulture);
            }
        }
        
        public static string Subtitle_Tools_FontColor_Red {
            get {
                return ResourceManager.GetString("Subtitle_Tools_FontColor_Red", resourceCulture);
            }
        }
        
        public static string Subtitle_Tools_FontColor_SilverGray {
            get {
                return ResourceManager.GetString("Subtitle_Tools_FontColor_SilverGray", resourceCulture);
            }
        }
        
        public static string Subtitle_Tools_FontColor_Yellow {
            get {
                return ResourceManager.GetString("Subtitle_Tools_FontColor_Yellow", resourceCulture);
            }
        }
        
        public static string Subtitle_Tools_FontSize_Bigger {
            get {
                return ResourceManager.GetString("Subtitle_Tools_FontSize_Bigger", resourceCulture);
            }
        }
        
        public static string Subtitle_Tools_FontSize_Smaller {
            get {
                return ResourceManager.GetString("Subtitle_Tools_FontSize_Smaller", resourceCulture);
            }
        }
        
        public static string Subtitle_ToolsLock_Hover {
            get {
                return ResourceManager.GetString("Subtitle_ToolsLock_Hover", resourceCulture);
            }
        }
        
        public static string Subtitle_ToolsUnlock_Hover {
            get {
                return ResourceManager.GetString("Subtitle_ToolsUnlock_Hover", resourceCulture);
            }
        }
        
        public static string TooLongTimePrompt {
            get {
                return ResourceManager.GetString("TooLongTimePrompt", resourceCulture);
            }
        }
        
        public static string TranslateTimeoutPrompt {
            get {
                return ResourceManager.GetString("TranslateTimeoutPrompt", resourceCulture);
            }
        }
        
        public static string TranslateTimeoutPrompt_LinkText {
            get {
                return ResourceManager.GetString("TranslateTimeoutPrompt_LinkText", resourceCulture);
            }
        }
        
        public static string Translator_CloseConfrim_Sub {
            get {
                return ResourceManager.GetString("Translator_CloseConfrim_Sub", resourceCulture);
            }
        }
        
        public static string Translator_DispalyFontSize_Label {
            get {
                return ResourceManager.GetString("Translator_DispalyFontSize_Label", resourceCulture);
            }
        }
        
        public static string Translator_DisplayFontSize_Hover {
            get {
                return ResourceManager.GetString("Translator_DisplayFontSize_Hover", resourceCulture);
            }
        }
        
        public static string Translator_DisplayMode_Hover {
            get {
                return ResourceManager.GetString("Translator_DisplayMode_Hover", resourceCulture);
            }
        }
        
        public static string Translator_DisplayMode_Label {
            get {
                return ResourceManager.GetString("Translator_DisplayMode_Label", resourceCulture);
            }
        }
        
        public static string Translator_EndButton_Hover {
            get {
                return ResourceManager.GetString("Translator_EndButton_Hover", resourceCulture);
            }
        }
        
        public static string Translator_EndConfrim_Sub {
            get {
                return ResourceManager.GetString("Translator_EndConfrim_Sub", resourceCulture);
            }
        }
        
        public static string Translator_FloatText1 {
            get {
                return ResourceManager.GetString("Translator_FloatText1", resourceCulture);
            }
        }
        
        public static string Translator_MicphoneClose_Sub {
            get {
                return ResourceManager.GetString("Translator_MicphoneClose_Sub", resourceCulture);
            }
        }
        
        public static string Translator_MicphoneOff_Hover {
            get {
                return ResourceManager.GetString("Translator_MicphoneOff_Hover", resourceCulture);
            }
        }
        
        public static string Translator_MicphoneOn_Hover {
            get {
                return ResourceManager.GetString("Translator_MicphoneOn_Hover", resourceCulture);
            }
        }
        
        public static string Translator_PauseButton_Hover {
            get {
                return ResourceManager.GetString("Translator_PauseButton_Hover", resourceCulture);
            }
        }
        
        public static string Translator_Sesstion_Close {
            get {
                return ResourceManager.GetString("Translator_Sesstion_Close", resourceCulture);
            }
        }
        
        public static string Translator_Sesstion_End {
            get {
                return ResourceManager.GetString("Translator_Sesstion_End", resourceCulture);
            }
        }
        
        public static string Translator_StartButton_Hover {
            get {
                return ResourceManager.GetString("Translator_StartButton_Hover", resourceCulture);
            }
        }
        
        public static string Translator_TimeoutPrompt {
            get {
                return ResourceManager.GetString("Translator_TimeoutPrompt", resourceCulture);
            }
        }
        
        public static string TranslatorHistory {
            get {
                return ResourceManager.GetString("TranslatorHistory", resourceCulture);
            }
        }
        
        public static string UnStick {
            get {
                return ResourceManager.GetString("UnStick", resourceCulture);
            }
        }
        
        public static string Update {
            get {
                return ResourceManager.GetString("Update", resourceCulture);
            }
        }
        
        public static string UpdateServicePrompt {
            get {
                return ResourceManager.GetString("UpdateServicePrompt", resourceCulture);
            }
        }
        
        public static string UWPUpgrade_Content {
            get {
                return ResourceManager.GetString("UWPUpgrade_Content", resourceCulture);
            }
        }
        
        public static string UWPUpgrade_Download {
            get {
                return ResourceManager.GetString("UWPUpgrade_Download", resourceCulture);
            }
        }
        
        public static string UWPUpgrade_PromptLaterCheckBoxText {
            get {
                return ResourceManager.GetString("UWPUpgrade_PromptLaterCheckBoxText", resourceCulture);
            }
        }
        
        public static string UWPUpgrade_SubContent {
            get {
                return ResourceManager.GetString("UWPUpgrade_SubContent", resourceCulture);
            }
        }
        
        public static string UWPUpgrade_ViewDetail {
            get {
                return ResourceManager.GetString("UWPUpgrade_ViewDetail", resourceCulture);
            }
        }
        
        public static string UWPUpgradeProgress_Content_Canceled {
            get {
                return ResourceManager.GetString("UWPUpgradeProgress_Content_Canceled", resourceCulture);
            }
        }
        
        public static string UWPUpgradeProgress_Content_Completed {
            get {
                return ResourceManager.GetString("UWPUpgradeProgress_Content_Completed", resourceCulture);
            }
        }
        
        public static string UWPUpgradeProgress_Content_Deploying {
            get {
                return ResourceManager.GetString("UWPUpgradeProgress_Content_Deploying", resourceCulture);
            }
        }
        
        public static string UWPUpgradeProgress_Content_Downloading {
            get {
                return ResourceManager.GetString("UWPUpgradeProgress_Content_Downloading", resourceCulture);
            }
        }
        
        public static string UWPUpgradeProgress_Content_NoPackageUpdates {
            get {
                return ResourceManager.GetString("UWPUpgradeProgress_Content_NoPackageUpdates", resourceCulture);
            }
        }
        
        public static string UWPUpgradeProgress_Content_NotCompleted {
            get {
                return ResourceManager.GetString("UWPUpgradeProgress_Content_NotCompleted", resourceCulture);
            }
        }
        
        public static string VoiceActivate_Cancel_Content {
            get {
                return ResourceManager.GetString("VoiceActivate_Cancel_Content", resourceCulture);
            }
        }
        
        public static string VoiceActivate_OK_Content {
            get {
                return ResourceManager.GetString("VoiceActivate_OK_Content", resourceCulture);
            }
        }
        
        public static string VoiceModeInput {
            get {
                return ResourceManager.GetString("VoiceModeInput", resourceCulture);
            }
        }
        
        public static string VoiceModeMic {
            get {
                return ResourceManager.GetString("VoiceModeMic", resourceCulture);
            }
        }
        
        public static string VoIP_InstallMicrosftTeamsPrompt {
            get {
                return ResourceManager.GetString("VoIP_InstallMicrosftTeamsPrompt", resourceCulture);
            }
        }
    }
}
