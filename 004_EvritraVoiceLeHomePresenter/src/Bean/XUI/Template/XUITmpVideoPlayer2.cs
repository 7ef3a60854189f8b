/*
 * Holds an XUITmpVideoPlayer2 template: the envelope and a Content that carries its playlist
 * directly as a Playlist array, next to a Contentvideoplayer2 for the current video. The video
 * block offers a second URL, videoUrl_FLV, beside videoUrl.
 */
namespace Evritra.Voice.LeHomePresenter.Bean.XUI.Template
{
  internal class XUITmpVideoPlayer2
    {

        public string type { get; set; }
        public string version { get; set; }
        public Content content { get; set; }
        public string token { get; set; }

        public class Content
        {
            public string skillId { get; set; }
            public string backGroundUrl { get; set; }
            /// <summary>
            /// Null when unset; each entry names a resource by resId, with its artist and order.
            /// </summary>
            public Playlist[] playList { get; set; }
            public string launchMode { get; set; }
            public string iconUrl { get; set; }
            public string title { get; set; }
            /// <summary>
            /// Stored as an int, so an absent value reads as 0.
            /// </summary>
            public int autoBack { get; set; }
            public Contentvideoplayer2 contentVideoPlayer2 { get; set; }
        }


        public class Contentvideoplayer2
        {
            public string showPlayModeBtn { get; set; }
            public string videoUrl { get; set; }
            public string videoUrl_FLV { get; set; }
            /// <summary>
            /// Elements are untyped objects, so readers must inspect or cast each one.
            /// </summary>
            public object[] tipList { get; set; }
            public string videoId { get; set; }
            public string title { get; set; }
            public string playBehavior { get; set; }
            public string playMode { get; set; }
        }


        public class Playlist
        {
            public string imgUrl { get; set; }
            public int orderNum { get; set; }
            public string artistName { get; set; }
            public string title { get; set; }
            public string type { get; set; }
            public string resId { get; set; }
            public string connerText { get; set; }
            public string token { get; set; }
        }

    }


}
