/*
 * Holds an XUITmpPlayList template: the envelope plus a Content whose Contentplayerlist pairs an
 * array of track elements with a tip. Each element names a resource by resId, with its artist,
 * title and duration.
 */
namespace Evritra.Voice.LeHomePresenter.Bean.XUI.Template
{
  internal class XUITmpPlayList
    {
        public string type { get; set; }
        public string version { get; set; }
        public Content content { get; set; }
        public string token { get; set; }

        public class Content
        {

            public Contentplayerlist contentPlayerList { get; set; }
            public string skillId { get; set; }
            public string backGroundUrl { get; set; }
            public string launchMode { get; set; }
            public string iconUrl { get; set; }
            public string pageId { get; set; }

            public string title { get; set; }
            public int autoBack { get; set; }
        }



        public class Contentplayerlist
        {
            /// <summary>
            /// Null until set, so check it before iterating.
            /// </summary>
            public Elem[] elems { get; set; }
            public Tip tip { get; set; }
        }


        public class Tip
        {
            public string query { get; set; }
            public string title { get; set; }
            public string type { get; set; }
        }

        public class Elem
        {
            public string imgUrl { get; set; }
            public int orderNum { get; set; }
            public string artistName { get; set; }
            public string title { get; set; }
            public string type { get; set; }
            /// <summary>
            /// resId is a string, not a number, so identifiers are compared as text.
            /// </summary>
            public string resId { get; set; }
            /// <summary>
            /// Duration is text, so any arithmetic needs parsing first, and an unset value is null.
            /// </summary>
            public string fileDuration { get; set; }
            public string token { get; set; }
        }

    }

}
