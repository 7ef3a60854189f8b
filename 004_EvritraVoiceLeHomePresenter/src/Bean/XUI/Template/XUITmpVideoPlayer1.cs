/*
 * Holds an XUITmpVideoPlayer1 template: the envelope and a Content with page settings, a playlist
 * button and a Contentvideoplayer1. That block describes one video by URL, id, title, duration and
 * cover image, plus a play behavior, a play mode and an array of tips. All values are plain
 * settable properties with no checks.
 */
namespace Evritra.Voice.LeHomePresenter.Bean.XUI.Template
{
  internal class XUITmpVideoPlayer1
    {
        public string type { get; set; }
        public string version { get; set; }
        public Content content { get; set; }
        public string token { get; set; }

        public class Content
        {
            public string skillId { get; set; }
            public string backGroundUrl { get; set; }
            public Btnplaylist btnPlayList { get; set; }
            public string launchMode { get; set; }
            public string iconUrl { get; set; }
            public string pageId { get; set; }
            public string title { get; set; }
            public int autoBack { get; set; }
            public Contentvideoplayer1 contentVideoPlayer1 { get; set; }
        }


        public class Btnplaylist
        {
            public string showButton { get; set; }
            public string title { get; set; }
            public string type { get; set; }
            public string token { get; set; }
        }


        public class Contentvideoplayer1
        {
            /// <summary>
            /// This flag is held as text, like the button's showButton, so it is compared as a
            /// string.
            /// </summary>
            public string showPlayModeBtn { get; set; }
            public string imgUrl { get; set; }
            public string videoUrl { get; set; }
            public Tiplist[] tipList { get; set; }
            public string memo { get; set; }
            public string videoId { get; set; }
            public string title { get; set; }
            public string fileDuration { get; set; }
            public string playBehavior { get; set; }
            /// <summary>
            /// playBehavior and playMode are free strings; no set of allowed values is enforced
            /// here.
            /// </summary>
            public string playMode { get; set; }
        }


        public class Tiplist
        {
            public string query { get; set; }
            public string title { get; set; }
            public string type { get; set; }
            /// <summary>
            /// Tips here carry both a type and a queryId.
            /// </summary>
            public string queryId { get; set; }
        }

    }

}
