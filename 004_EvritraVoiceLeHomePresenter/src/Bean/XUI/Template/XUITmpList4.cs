/*
 * Holds an XUITmpList4 template as data-only classes. The envelope of type, version and token
 * wraps a Content with page settings, a refresh button and a Contentlist4, which adds its own
 * title to an element array and a tip. Its nested types are distinct from the same-named ones in
 * other template classes, even where the properties match, so values cannot be passed across
 * without copying.
 */
namespace Evritra.Voice.LeHomePresenter.Bean.XUI.Template
{
  internal class XUITmpList4
    {

        public string type { get; set; }
        public string version { get; set; }
        public Content content { get; set; }
        public string token { get; set; }

        public class Content
        {
            public string skillId { get; set; }
            public string backGroundUrl { get; set; }
            public Btnrefresh btnRefresh { get; set; }
            public string launchMode { get; set; }
            public Contentlist4 contentList4 { get; set; }
            public string iconUrl { get; set; }

            public string title { get; set; }
            public int autoBack { get; set; }
            public string pageId { get; set; }
        }


        public class Btnrefresh
        {
            public string showButton { get; set; }
            public string title { get; set; }
            public string type { get; set; }
            public string token { get; set; }
        }


        public class Contentlist4
        {
            public Elem[] elems { get; set; }
            public Tip tip { get; set; }
            public string title { get; set; }
        }


        public class Tip
        {
            public string query { get; set; }
            public string title { get; set; }
            /// <summary>
            /// This Tip carries queryId in place of the type field used by the List2 and List3
            /// tips.
            /// </summary>
            public string queryId { get; set; }
        }

        public class Elem
        {
            public string imgUrl { get; set; }
            public int imgWidth { get; set; }
            public string img_corner_iconUrl { get; set; }
            public int orderNum { get; set; }
            public int imgHeight { get; set; }
            public string title { get; set; }
            public string type { get; set; }
            public string img_corner_text { get; set; }
            public string token { get; set; }
        }

    }

}
