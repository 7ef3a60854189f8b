/*
 * JSON shape of an audio stop message: a modelName plus content holding an action and messageId.
 */
namespace Evritra.Voice.LeHomePresenter.Bean.XUI
{
    public class XUIAudioStopPlayer
    {

        public string modelName { get; set; }
        public Content content { get; set; }

        public class Content
        {
            public string action { get; set; }
            public string messageId { get; set; }
        }
    }
}
