/*
 * Lists the speech service backends; None, valued zero, is the default.
 */
namespace Evritra.Voice.VoiceSpeechService
{
    /// <summary>
    /// 语音服务类型
    /// </summary>
    public enum SpeechServiceType
    {
        None = 0,
        Microsoft = 1,
        LCUI = 2
    }
}
