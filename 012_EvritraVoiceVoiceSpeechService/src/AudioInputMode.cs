namespace Evritra.Voice.VoiceSpeechService
{
    /// <summary>
    /// 输入模式
    /// </summary>
    public enum AudioInputMode
    {
        /// <summary>
        /// 未设置模式
        /// </summary>
        AUDIO_INPUT_NONE = 0,
        /// <summary>
        /// 监听音频流数据
        /// </summary>
        AUDIO_INPUT_WAVEIN = 0x01,
        /// <summary>
        /// 监听语音输入统一接口输出的数据
        /// </summary>
        AUDIO_INPUT_SPEECHMODE = 0x02,
        /// <summary>
        /// 同时监听音频流数据和语音输入统一接口输出的数据
        /// </summary>
        AUDIO_INPUT_BOTH = (AUDIO_INPUT_WAVEIN | AUDIO_INPUT_SPEECHMODE)
    }
}
