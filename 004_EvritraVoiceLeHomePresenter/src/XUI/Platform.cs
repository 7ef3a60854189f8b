/*
 * Holds fixed, read-only strings and numbers shared across the presenter. Platform groups the
 * service endpoints and client identity values. OptDef groups the option keys that are passed with
 * values to LeHomeManager.VSIOpt_Helper, as UWPFramework does with VCNINFO and XUIClient does with
 * FROM_TOKEN and TO_TOKEN. PlayMode lists the playback mode names, and AudioPlayer1 takes LOOP as
 * its starting mode. All of them are static readonly, so they are read at run time and cannot be
 * changed after the type is initialized.
 */
namespace Evritra.Voice.LeHomePresenter.XUI
{
    public class Platform
    {
        /// <summary>
        /// The endpoints for getting an auth token and for opening the voice service connection.
        /// </summary>
        public static readonly string URL_GET_TOKEN = "https://auth.assistant-cloud.example:443/auth/v1/token";
        public static readonly string URL_VSI_CONNECT = "https://connect.assistant-cloud.example:443";

        /// <summary>
        /// The endpoints for weather data and voice-type settings. URL_VOICE_TYPE and URL_VOICE_SET
        /// hold the same string, so which operation is meant comes only from the caller.
        /// </summary>
        public static readonly string URL_WEATHER = "https://pubservice.assistant-cloud.example/pub-services/weather/outer/v1.0/anyday";
        public static readonly string URL_VOICE_LIST = "https://api.assistant-cloud.example/setting/v1.0/voicetype/list";
        public static readonly string URL_VOICE_TYPE = "https://api.assistant-cloud.example/setting/v1.0/voicetype";
        public static readonly string URL_VOICE_SET = "https://api.assistant-cloud.example/setting/v1.0/voicetype";

        /// <summary>
        /// Client identity values shared by any code that reads them. They are kept as fields here
        /// and not read from configuration.
        /// </summary>
        public static readonly string PRODUCT_ID = "YOUR_PRODUCT_ID";
        public static readonly string CLIENT_KEY = "YOUR_CLIENT_KEY";
        public static readonly string API_VERSION = "v20180430";
        public static readonly string VENDOR = "evritra";
        public static readonly string CS_TYPE = "xiaoxin";
        public static readonly uint LOG_LEVEL = 2;
    }

    /// <summary>
    /// Key names for options. Each key is paired with a value when it is set, so the exact string
    /// here is what the receiving side sees.
    /// </summary>
    public class OptDef
    {
        public static readonly string VSI_OPTION_POSTVOICE = "postvoice";
        public static readonly string VSI_OPTION_USEENC = "voiceenc";
        public static readonly string VSI_OPTION_NEEDASRRESULT = "NeedAsrResult";
        public static readonly string VSI_OPTION_TOKEN = "token";
        public static readonly string TRANS_MODE = "mode";
        #region voice trans params
        /// <summary>
        /// Keys for voice translation: the source and target languages and which real-time and
        /// final results or audio are asked for.
        /// </summary>
        public static readonly string LANGUAGE_SOURCE = "source";
        public static readonly string LANGUAGE_TARGET = "target";
        public static readonly string NEED_RTASR_RESULT = "needRTASRResult";
        public static readonly string NEED_RTTRANS_RESULT = "needRTTransResult";
        public static readonly string NEED_RTTRANS_AUDIO = "needRTTransAudio";
        public static readonly string NEED_FINAL_RESULT_AUDIO = "needFinalResultAudio";
        #endregion
        #region packet agent
        /// <summary>
        /// Keys used by the packet agent section for product, group id and duration in
        /// milliseconds.
        /// </summary>
        public static readonly string SERVER_PRODUCT = "servProduct";
        public static readonly string PRINT_GROUP_ID = "groupId";
        public static readonly string PRINT_DURATION = "durationInMilliseconds";
        #endregion packet agent

        #region launch & exit skill
        /// <summary>
        /// Keys for the token, name, query and action id that go with launching a skill, and for
        /// the token and name when leaving one.
        /// </summary>
        public static readonly string LAUNCH_SKILL_TOKEN = "launchskill_token";
        public static readonly string LAUNCH_SKILL_NAME = "launchskill_name";
        public static readonly string LAUNCH_SKILL_QUERY = "launchskill_query";
        public static readonly string LAUNCH_SKILL_ACTIONID = "launchskill_actionid";
        public static readonly string EXIT_SKILL_TOKEN = "exitskill_token";
        public static readonly string EXIT_SKILL_NAME = "exitskill_name";
        #endregion

        #region monitor
        public static readonly string MONITOR_NEED_ASR = "needASRResult";
        #endregion monitor
        #region innerAudioPlayer
        /// <summary>
        /// Keys that carry the audio player's error message and error type.
        /// </summary>
        public static readonly string AUDIOPLAYER_ERROR_MESSAGE = "AudioPlayerErrorMessage";
        public static readonly string AUDIOPLAYER_ERROR_TYPE = "AudioPlayerErrorType";
        #endregion

        #region innerScrollView
        /// <summary>
        /// Keys for element-selection events: the element token, the template it belongs to, and a
        /// timestamp.
        /// </summary>
        public static readonly string ELEMENTSELECTED_ELEMENTTOKEN = "ElementSelectedToken";
        public static readonly string ELEMENTSELECTED_TEMPLATETOKEN = "ElementSelectedTemplateToken";
        public static readonly string ELEMENTSELECTED_TIMESTAMP = "ElementSelectedTimeStamp";
        #endregion

        #region template
        /// <summary>
        /// Keys for template appeared, disappeared and rendering-failed events, and for selecting
        /// elements by voice query.
        /// </summary>
        public static readonly string TEMPLATE_APPEARED_TOKEN = "TemplatAppearedToken";
        public static readonly string TEMPLATE_DISAPPEARED_TOKEN = "TemplatDisappearedToken";
        public static readonly string TEMPLATE_RENDERINGFAILED_TOKEN = "TemplateRenderingFailedToken";
        public static readonly string TEMPLATE_RENDERINGFAILED_CODE = "TemplateRenderingFailedCode";
        public static readonly string TEMPLATE_RENDERINGFAILED_DESCRIPTION = "TemplateRenderingFailedDescription";
        public static readonly string QUERY_ELEMENT_SELECTED_TEMPLATE_TOKEN = "QueryElementSelectedToken";
        public static readonly string QUERY_ELEMENT_SELECTED_TEMPLATE_TIMESTAMP = "QueryElementSelectedTimeStamp";
        public static readonly string QUERY_ELEMENT_SELECTED_TEMPLATE_QUERY = "QueryElementSelectedQuery";
        public static readonly string ELEMENT_SELECTED_METADATA_TYPE = "element_selected_metadata_type";
        public static readonly string ELEMENT_SELECTED_METADATA_CONTENT = "element_selected_metadata_content";
        public static readonly string VCNINFO = "vcninfo";

        /// <summary>
        /// Read by XUIClient.EventTemplateSwitch to pass the tokens of the template being left and
        /// the one being entered.
        /// </summary>
        public static readonly string FROM_TOKEN = "fromToken";
        public static readonly string TO_TOKEN = "toToken";
        public static readonly string TTS_TEXT_CONTEXT = "tts_text_context";
        #endregion
        #region deviceControl
        public static readonly string DEVICE_CONTROLLER_TOKEN = "DeviceControllerToken";
        #endregion
        #region Playbackcontroller
        /// <summary>
        /// Keys for the playback controller's token, its offset in milliseconds, and its play mode.
        /// </summary>
        public static readonly string PLAYBACK_CONTROLLER_TOKEN = "PlayBackControllerToken";
        public static readonly string PLAYBACK_CONTROLLER_OFFSET = "PlayBackControllerOffsetInMilliseconds";
        public static readonly string PLAYBACK_CONTROLLER_MODE = "PlayBackControllerPlayMode";
        #endregion
        #region Video template
        /// <summary>
        /// Keys for the video player's token, offset, and error details.
        /// </summary>
        public static readonly string VIDEO_PLAYER_TOKEN = "video_player_token";
        public static readonly string VIDEO_PLAYER_OFFSETINMILLISECONDS = "video_player_offsetinmilliseconds";
        public static readonly string VIDEO_PLAYER_ERROR_TYPE = "video_player_error_type";
        public static readonly string VIDEO_PLAYER_ERROR_MESSAGE = "video_player_error_message";
        #endregion
    }
    /// <summary>
    /// Play mode names kept as strings. AudioPlayer1 holds its mode as one of these strings.
    /// </summary>
    public class PlayMode {
        public static readonly string LOOP = "LOOP";
        public static readonly string SHUFFLE = "SHUFFLE";
        public static readonly string REPEAT = "REPEAT";
        public static readonly string ORDER = "ORDER";
    }
}
