/*
 * JSON shape of an audio play message: type and playBehavior at the top, and an audioItem pairing
 * a stream (URL, token, expected previous token, start offset) with cpInfo, whose content holds
 * the song's details.
 */
namespace Evritra.Voice.LeHomePresenter.Bean.XUI
{
    public class XUIAudioStartPlayer
    {

        public Audioitem audioItem { get; set; }
        public string type { get; set; }
        public string playBehavior { get; set; }

        public class Audioitem
        {
            public Stream stream { get; set; }
            public Cpinfo cpInfo { get; set; }
        }

        public class Stream
        {
            public string expectedPreviousToken { get; set; }
            /// <summary>
            /// Whole milliseconds as int; a missing key leaves 0.
            /// </summary>
            public int offsetInMilliseconds { get; set; }
            public string url { get; set; }
            public string token { get; set; }
        }

        public class Cpinfo
        {
            public string title { get; set; }
            public Content content { get; set; }
        }

        public class Content
        {
            public string songName { get; set; }
            /// <summary>
            /// orderType, playMode, playStatus and rate are int, while fileDuration is a string.
            /// </summary>
            public int orderType { get; set; }
            public string cpId { get; set; }
            public string songUrl { get; set; }
            public int playMode { get; set; }
            public string coverUrl { get; set; }
            public string listId { get; set; }
            public int playStatus { get; set; }
            public string input { get; set; }
            public int rate { get; set; }
            public string artistName { get; set; }
            public string reply { get; set; }
            public string songId { get; set; }
            public string fileDuration { get; set; }
            public string orderName { get; set; }
        }
    }
}
