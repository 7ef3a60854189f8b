using System;

namespace Evritra.Voice.Common.LUDP
{
    /// <summary>
    /// The client's telemetry events: each member tracks its event, under its section as the
    /// category, through LudpWapper as a user action, so the user's UserExperiencePlan choice
    /// applies.
    /// </summary>
    public class WELVOROLudp
    {
        private static readonly string ClassName = "WELVOROLudp";

        private static readonly WELVOROLudp _sInstance = new WELVOROLudp();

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
        #endregion

        #region WELVORO_Translator_Ludp
        public void Ludp_Translator_Display()
        {
            Track(WELVOROLudpConfig.TranslatorSection, "Display");
        }

        public void Ludp_Translator_CloseClick()
        {
            Track(WELVOROLudpConfig.TranslatorSection, "CloseClick");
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
        #endregion

        #region Setting_Ludp
        public void Ludp_Setting_FeedbackClick()
        {
            Track(WELVOROLudpConfig.SettingSection, "FeedbackClick");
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
