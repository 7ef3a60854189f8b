/*
 * Plain JSON-bound classes for the screen templates, one outer class per template kind, each with
 * the same top level of type, version, content and token. Template.OnTemplateHandler reads the
 * payload's "type" string and binds the whole JSON into the matching class, so property names here
 * are spelled as the JSON keys, lower camel case included. Each outer class nests its own Content
 * and item classes, so the many Content types are distinct and not interchangeable. Most leaf
 * values are strings, even flag-like ones; only a few fields are int.
 */
using System.Runtime.CompilerServices;

namespace Evritra.Voice.LeHomePresenter.Bean.XUI.Template
{
    /// <summary>
    /// Bound from payloads whose type is "AudioPlayer1"; Template.AudioTemplateQueue reads
    /// contentAudioPlayer1.playBehavior to decide whether it replaces the current audio template or
    /// is parked behind it.
    /// </summary>
    class XUITmpAudioPlayer1
    {
        public string type { get; set; }
        public string version { get; set; }
        public Content content { get; set; }
        /// <summary>
        /// Returned by Template.GetTemplateToken when this template's page is entered or left, as
        /// with the token of the other template classes here; EnterTemplateEvent compares it with
        /// the home token.
        /// </summary>
        public string token { get; set; }


        public class Content
        {
            public string skillId { get; set; }
            public string backGroundUrl { get; set; }
            /// <summary>
            /// Nested object; a payload without a btnPlayList key leaves it null.
            /// </summary>
            public Btnplaylist btnPlayList { get; set; }
            public string launchMode { get; set; }
            public Contentaudioplayer1 contentAudioPlayer1 { get; set; }
            public string iconUrl { get; set; }
            public string pageId { get; set; }
            public string title { get; set; }
        }

        public class Btnplaylist
        {
            /// <summary>
            /// Held as a string, not bool, so the JSON value binds as text.
            /// </summary>
            public string showButton { get; set; }
            public string title { get; set; }
            public string type { get; set; }
            public string token { get; set; }
        }

        public class Contentaudioplayer1
        {
            public string imgUrl { get; set; }
            public string showPlayModeBtn { get; set; }
            public string audioUrl { get; set; }
            public string audioId { get; set; }
            /// <summary>
            /// Array of this class's own Tiplist; each entry here also carries a queryId.
            /// </summary>
            public Tiplist[] tipList { get; set; }
            public string memo { get; set; }
            public string title { get; set; }
            public string fileDuration { get; set; }
            /// <summary>
            /// Compared in Template.AudioTemplateQueue against "REPLACE_ALL" and
            /// "REPLACE_ENQUEUED"; any other value, or none, only parks the template as the backup
            /// while another audio template is current.
            /// </summary>
            public string playBehavior { get; set; }
            /// <summary>
            /// On a "REPLACE_ENQUEUED" update of the same player type, this value is copied onto
            /// the current template before it is relaunched.
            /// </summary>
            public string playMode { get; set; }
        }

        public class Tiplist
        {
            public string query { get; set; }
            public string title { get; set; }
            public string type { get; set; }
            public string queryId { get; set; }
        }

    }

    /// <summary>
    /// Bound from "AudioPlayer2" payloads and handled by the same queue logic as AudioPlayer1; its
    /// content has no play-list button or pageId, and adds autoBack.
    /// </summary>
    class XUITmpAudioPlayer2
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
            public string iconUrl { get; set; }
            public string title { get; set; } //speciall this not support at phone
                                              //add audo back
            public int autoBack { get; set; }
            public Contentaudioplayer2 contentAudioPlayer2 { get; set; }
        }

        public class Contentaudioplayer2
        {
            public string imgUrl { get; set; }
            public string showPlayModeBtn { get; set; }
            public string audioUrl { get; set; }
            public string audioId { get; set; }
            /// <summary>
            /// Entries of this Tiplist have query, title and type but no queryId.
            /// </summary>
            public Tiplist[] tipList { get; set; }
            public string memo { get; set; }
            public string title { get; set; }
            public string fileDuration { get; set; }
            public string playBehavior { get; set; }
            public string playMode { get; set; }
        }

        public class Tiplist
        {
            public string query { get; set; }
            public string title { get; set; }
            public string type { get; set; }
        }

    }

    /// <summary>
    /// Bound from "Body1" payloads and launched directly, without touching the audio slots in
    /// Template.
    /// </summary>
    class XUITmpBody1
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
            public string pageId { get; set; }
            public string title { get; set; } //speciall this not support at phone
                                              //add audo back
            public int autoBack { get; set; }
            public Contentbody1 contentBody1 { get; set; }
        }

        public class Contentbody1
        {
            public string imgUrl { get; set; }
            public string subTitle1 { get; set; }
            /// <summary>
            /// Untyped elements: the JSON items are not bound to a typed tip class.
            /// </summary>
            public object[] tipList { get; set; }
            public string memo { get; set; }
            public string title { get; set; }
        }

    }

    /// <summary>
    /// Bound from "Body2" payloads; same as Body1 minus pageId, image and subtitle.
    /// </summary>
    class XUITmpBody2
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
            public string title { get; set; } //speciall this not support at phone
                                              //add audo back
            public int autoBack { get; set; }
            public Contentbody2 contentBody2 { get; set; }
        }

        public class Contentbody2
        {
            public object[] tipList { get; set; }
            public string memo { get; set; }
            public string title { get; set; }
        }

    }


    /// <summary>
    /// Bound from "Dialog" payloads; contentDialog holds an actionType, a title and an ordered
    /// dialogList.
    /// </summary>
    class XUITmpDialog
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
            public string iconUrl { get; set; }
            public string pageId { get; set; }
            public string title { get; set; } //special this not support at phone
                                              //add audo back
            public int autoBack { get; set; }
            public Contentdialog contentDialog { get; set; }
        }

        public class Contentdialog
        {
            public string actionType { get; set; }
            public Dialoglist[] dialogList { get; set; }
            public string title { get; set; }
        }

        public class Dialoglist
        {
            public string site { get; set; }
            public string dialogText { get; set; }
            public string headImgUrl { get; set; }
            public string name { get; set; }
        }

    }

    /// <summary>
    /// Bound from "H5" payloads; its only content-specific data is the single URL inside contentH5.
    /// </summary>
    class XUITmpH5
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
            public Contenth5 contentH5 { get; set; }
            public string pageId { get; set; }
            public string title { get; set; } //speciall this not support at phone
                                              //add audo back
            public int autoBack { get; set; }
        }

        public class Contenth5
        {
            public string URL { get; set; }
        }
    }

    /// <summary>
    /// Bound from "ImagePlayer1" payloads; imgList holds the images, with prePageToken and
    /// nextPageToken beside it.
    /// </summary>
    class XUITmpImagePlayer1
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
            public string title { get; set; } //special this not support at phone
                                              //add audo back
            public int autoBack { get; set; }
            public Contentimageplayer1 contentImagePlayer1 { get; set; }
        }

        public class Contentimageplayer1
        {
            /// <summary>
            /// One of the few int fields in this file; a missing key leaves it at 0.
            /// </summary>
            public int showIndex { get; set; }
            public string cpId { get; set; }
            public string nextPageToken { get; set; }
            public object[] tipList { get; set; }
            public string prePageToken { get; set; }
            public string insertDirect { get; set; }
            /// <summary>
            /// Left null when the payload has no imgList key.
            /// </summary>
            public Imglist[] imgList { get; set; }
        }

        public class Imglist
        {
            public string imgUrl { get; set; }
            public string imgId { get; set; }
            public string thumbUrl { get; set; }
            public string title { get; set; }
        }
    }

    /// <summary>
    /// Bound from "List1" payloads; contentList1 is an array of Contentlist1 entries, each with its
    /// own elems, tip and title.
    /// </summary>
    class XUITmpList1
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
            /// Same string-field shape as AudioPlayer1's Btnplaylist, but a separate nested type.
            /// </summary>
            public Btnrefresh btnRefresh { get; set; }
            public string launchMode { get; set; }
            public string iconUrl { get; set; }
            public string pageId { get; set; }
            public string title { get; set; } //speciall this not support at phone
                                              //add audo back
            public int autoBack { get; set; }
            public Contentlist1[] contentList1 { get; set; }
        }

        public class Btnrefresh
        {
            public string showButton { get; set; }
            public string title { get; set; }
            public string type { get; set; }
            public string token { get; set; }
        }

        public class Contentlist1
        {
            /// <summary>
            /// Left null when an entry has no elems key.
            /// </summary>
            public Elem[] elems { get; set; }
            public Tip tip { get; set; }
            public string title { get; set; }
        }

        public class Tip
        {
            public string query { get; set; }
            public string title { get; set; }
            public string type { get; set; }
            public string queryId { get; set; }
        }

        public class Elem
        {
            public string imgUrl { get; set; }
            /// <summary>
            /// imgWidth, orderNum and imgHeight are int; the remaining Elem fields are strings.
            /// </summary>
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
