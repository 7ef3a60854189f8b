using Evritra.Voice.Common;

namespace Evritra.Voice.Message
{
    public enum ChannelState
    {
        Stopped,
        Started,
    }

    /// <summary>
    /// TODO(008): the client end of the voice-service channel.
    /// </summary>
    public class ChannelClient
    {
        private static readonly ChannelClient _sInstance = new ChannelClient();

        public static ChannelClient Instance
        {
            get { return _sInstance; }
        }

        public ChannelState State { get; private set; }

        public bool SendMessage(string message, MessageCallback callback, bool isSync)
        {
            return false;
        }
    }

    public static class MessageAssembler
    {
        /// <summary>
        /// TODO(008): the JSON reply to a service operation.
        /// </summary>
        public static string ResponseStatus(ServiceType type, string action, int status, string keyword, string response, string data)
        {
            return null;
        }
    }
}
