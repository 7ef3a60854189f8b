using Evritra.Voice.Common;

namespace Evritra.Voice.VoiceSpeechService.LCUIService

{
    /// <summary>
    /// Each method receives one kind of service message and forwards it to the controlling client.
    /// </summary>
    internal interface ILCUIService
    {
        /// <summary>
        /// 处理翻译服务接收到的消息，并转发给控制端
        /// </summary>
        /// <param name="message"></param>
        void ProcessTranslationMessage(ServiceMessage message);
        /// <summary>
        /// 处理字幕服务接收到的消息，并转发给控制端
        /// </summary>
        /// <param name="message"></param>
        void ProcessSubtitleMessage(ServiceMessage message);
        /// <summary>
        /// 处理语音输入服务接收到的消息，并转发给控制端
        /// </summary>
        /// <param name="message"></param>
        void ProcessVoiceinputMessage(ServiceMessage message);

        /// <summary>
        /// Handles messages from the quick-translation service, kept apart from the full
        /// translation path.
        /// </summary>
        void ProcessEasyTranslationMessage(ServiceMessage message);
    }
}
