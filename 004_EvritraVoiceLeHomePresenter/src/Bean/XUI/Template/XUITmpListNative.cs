/*
 * Holds an XUITmpListNative template: the envelope and a Content with page settings, a refresh
 * button and a ContentlistNative holding a title and an element array. Unlike List2, List4 and
 * List5, this list carries no tip.
 */
namespace Evritra.Voice.LeHomePresenter.Bean.XUI.Template
{
  internal class XUITmpListNative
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
            public ContentlistNative contentListNative { get; set; }
            public string iconUrl { get; set; }
            public string pageId { get; set; }

            public string title { get; set; }
            public int autoBack { get; set; }
        }


        public class Btnrefresh
        {
            public string showButton { get; set; }
            public string title { get; set; }
            public string type { get; set; }
            public string token { get; set; }
        }


        public class ContentlistNative
        {
            public Elem[] elems { get; set; }
            public string title { get; set; }
        }


        /// <summary>
        /// Each element carries an image size and a corner icon but, unlike the List2 and List4
        /// elements, no corner text.
        /// </summary>
        public class Elem
        {
            public string imgUrl { get; set; }
            /// <summary>
            /// Sizes are ints, so a missing size reads as 0 rather than null.
            /// </summary>
            public int imgWidth { get; set; }
            public string img_corner_iconUrl { get; set; }
            public int orderNum { get; set; }
            public int imgHeight { get; set; }
            public string title { get; set; }
            public string type { get; set; }
            public string token { get; set; }
        }

    }


}
