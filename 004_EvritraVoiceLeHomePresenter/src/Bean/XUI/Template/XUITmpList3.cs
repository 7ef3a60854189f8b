/*
 * Holds an XUITmpList3 template: the same envelope of type, version and token, with a Content
 * whose contentList3 is a single block. That block holds an image, a title and an array of Tiplist
 * entries rather than a list of elements.
 */
namespace Evritra.Voice.LeHomePresenter.Bean.XUI.Template
{
  internal class XUITmpList3
    {
        public string type { get; set; }
        public string version { get; set; }
        public Content content { get; set; }
        public string token { get; set; }

        public class Content
        {
            public string skillId { get; set; }
            public string backGroundUrl { get; set; }
            public string launchMode { get; set; }

            public Contentlist3 contentList3 { get; set; }
            public string iconUrl { get; set; }
            public string title { get; set; }
            public int autoBack { get; set; }
        }



        public class Contentlist3
        {
            public string imgUrl { get; set; }
            /// <summary>
            /// Null when unset; each entry is a query, a title and a type.
            /// </summary>
            public Tiplist[] tipList { get; set; }
            public string title { get; set; }
        }

        public class Tiplist
        {
            public string query { get; set; }
            public string title { get; set; }
            public string type { get; set; }
        }






    }
}
