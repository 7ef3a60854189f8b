namespace Evritra.Voice.VoiceViewModel
{
    /// <summary>
    /// save as session 状态
    /// </summary>
    public enum TranscrribeSessionStatus
    {
        /// <summary>
        /// 开始一段session
        /// </summary>
        Start,

        /// <summary>
        /// 结束一段session
        /// </summary>
        End,

        /// <summary>
        /// 暂停转录
        /// </summary>
        Pause
    }
}
