using System;

namespace Evritra.Voice.Common.MediaCard
{
    public enum MessageInfoType
    {
        MediaCard,
        CommonCmd,
    }

    public enum ActionType
    {
        Pop,
        Play,
    }

    /// <summary>
    /// A card the voice service asks the client to show: the page to open and how to open it.
    /// </summary>
    public class MediaCardInfo
    {
        public string Type { get; set; }
        public string WebUrl { get; set; }
        public string Message { get; set; }
        public int DPIAdaptationIndex { get; set; }
        public bool IsXiaoxin { get; set; }
        public bool IsWebScriptAvailable { get; set; }
        public ActionType ActionType { get; set; }
        public double WebWidth { get; set; }
        public double WebHeight { get; set; }
    }

    public class CommonCommandInfo
    {
        public string Message { get; set; }
    }

    public class MediaCardMessageInfo
    {
        public MessageInfoType Type { get; set; }
        public MediaCardInfo MediaCardInfo { get; set; }
        public CommonCommandInfo CommonCmdInfo { get; set; }
    }

    public class MediaCardModuleEventArgs : EventArgs
    {
        public MediaCardMessageInfo Info { get; set; }
        public MessageCallback Callback { get; set; }
    }
}
