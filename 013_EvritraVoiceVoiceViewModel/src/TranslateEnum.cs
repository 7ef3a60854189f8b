namespace Evritra.Voice.VoiceViewModel
{
    /// <summary>
    /// 翻译模式
    /// </summary>
    public enum TranslateMode
    {
        /// <summary>
        /// 翻译模式
        /// </summary>
        Translate,

        /// <summary>
        /// 字幕模式
        /// </summary>
        Subtitle,
        
        /// <summary>
        /// 语转文模式
        /// </summary>
        VoiceToText
    }

    /// <summary>
    /// 翻译界面显示模式
    /// </summary>
    public enum TranslateDisplayMode
    {
        /// <summary>
        /// 源显示
        /// </summary>
        Single_Source,

        /// <summary>
        /// 目标显示
        /// </summary>
        Single_Target,

        /// <summary>
        /// 双语显示
        /// </summary>
        Both,

        /// <summary>
        /// Full transcript (translator window option)
        /// </summary>
        Total,

        /// <summary>
        /// Interpreter view (translator window option)
        /// </summary>
        Interpreter,

        /// <summary>
        /// Subtitle view (translator window option)
        /// </summary>
        Subtitle
    }
}
