using System;

namespace Evritra.Voice.Common
{
    /// <summary>
    /// A message between the client and the voice service: what it is about (Msg), what to do
    /// (Command) and the request or reply it carries (Content).
    /// </summary>
    public class MessageBase
    {
        public string Msg { get; set; }
        public string Command { get; set; }
        public ContentData Content { get; set; }
    }

    /// <summary>
    /// A message the client sends to the service.
    /// </summary>
    public class ClientMessage : MessageBase
    {
    }

    /// <summary>
    /// A message the service sends to the client.
    /// </summary>
    public class ServiceMessage : MessageBase
    {
    }

    /// <summary>
    /// The payload of a message, with its name and type.
    /// </summary>
    public class ContentData
    {
        public string Name { get; set; }
        public object Content { get; set; }
        public Type ContentType { get; set; }
    }

    public enum ServiceType
    {
        MediaCard,
    }

    public enum MsgFinishReason
    {
        Completed,
        Failed,
    }

    public delegate void MessageCallback(MsgFinishReason reason, string msg);
}
