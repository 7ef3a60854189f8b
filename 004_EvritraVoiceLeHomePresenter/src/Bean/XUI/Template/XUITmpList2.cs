/*
 * Holds one XUITmpList2 template as plain settable properties. An envelope of type, version and
 * token wraps a Content body, which carries page settings, a refresh button and a Contentlist2 of
 * image elements plus a tip. No member has logic, so these classes only carry data between
 * whatever fills them and whatever reads them.
 */
namespace Evritra.Voice.LeHomePresenter.Bean.XUI.Template
    {
      internal class XUITmpList2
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
                public string iconUrl { get; set; }
                public string pageId { get; set; }
                public string title { get; set; }
                /// <summary>
                /// Stored as an int, so a value that is never set reads as 0.
                /// </summary>
                public int autoBack { get; set; }
                public Contentlist2 contentList2 { get; set; }
            }
    
            public class Btnrefresh
            {
                /// <summary>
                /// Kept as text rather than bool, so callers compare strings to decide whether to
                /// show the button.
                /// </summary>
                public string showButton { get; set; }
                public string title { get; set; }
                public string type { get; set; }
                public string token { get; set; }
            }
    
            public class Contentlist2
            {
                /// <summary>
                /// Null until set, so readers must check it before indexing or looping.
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
    
            public     class Elem
            {
                public string imgUrl { get; set; }
                public int imgWidth { get; set; }
                public string img_corner_iconUrl { get; set; }
                public string memo { get; set; }
                /// <summary>
                /// Order is held as data only; nothing here sorts elems by it.
                /// </summary>
                public int orderNum { get; set; }
                public int imgHeight { get; set; }
                public string title { get; set; }
                public string type { get; set; }
                public string img_corner_text { get; set; }
                public string token { get; set; }
        }            


    }
}
