namespace Evritra.Voice.VoiceViewModel.Model.Translator
{
    /// <summary>
    /// One saved translation entry, pairing a text file and an audio file by name and path.
    /// IsSupportVoice marks whether the language supports voice.
    /// </summary>
    public class TranslatorHistoryRecordItem
    {
        /// <summary>
        /// 文本文件名
        /// </summary>
        public string TextName { get; set; }

        /// <summary>
        /// 文本文件路径
        /// </summary>
        public string TextNamePath { get; set; }

        /// <summary>
        /// 音频文件名
        /// </summary>
        public string AudioName { get; set; }

        /// <summary>
        /// 音频文件路径
        /// </summary>
        public string AudioNamePath { get; set; }

        /// <summary>
        /// 是不是支持语音的语言
        /// </summary>
        public bool IsSupportVoice { get; set; }
    }
}
