/*
 * Holds an XUITmpList5 template: the usual envelope and Content, with a Contentlist5 of elements
 * and a tip. Its elements differ from the other list templates by carrying imgUrl3 and two titles
 * instead of image sizes and corner fields.
 */
namespace Evritra.Voice.LeHomePresenter.Bean.XUI.Template
{
  internal class XUITmpList5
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
            public Contentlist5 contentList5 { get; set; }
            public string iconUrl { get; set; }
            public string pageId { get; set; }

            public string title { get; set; }
            public int autoBack { get; set; }
        }


        /// <summary>
        /// Only showButton and type are present here; unlike the other refresh buttons, there is no
        /// title or token.
        /// </summary>
        public class Btnrefresh
        {
            public string showButton { get; set; }
            public string type { get; set; }
        }


        public class Contentlist5
        {
            public Elem[] elems { get; set; }
            public Tip tip { get; set; }
            public string title { get; set; }
        }


        public class Tip
        {
            public string query { get; set; }
            public string title { get; set; }
            public string type { get; set; }
        }

        public class Elem
        {
            /// <summary>
            /// This is the only image field; no width or height is carried.
            /// </summary>
            public string imgUrl3 { get; set; }
            public int orderNum { get; set; }
            public string title1 { get; set; }
            public string title2 { get; set; }
            public string type { get; set; }
            public string token { get; set; }
        }

    }

}
