// Stand-in for the client end of the channel to the voice service. The service (the server of
// this channel) is not in the repository, so nothing is carried anywhere: the channel counts as
// started and takes every message.
using Evritra.Voice.Common;

namespace Evritra.Voice.Message
{
    public enum ChannelState
    {
        Started,
    }

    public class ChannelClient
    {
        private static readonly ChannelClient _sInstance = new ChannelClient();

        public static ChannelClient Instance
        {
            get { return _sInstance; }
        }

        public ChannelState State
        {
            get { return ChannelState.Started; }
        }

        public bool SendMessage(string message, MessageCallback callback, bool isSync)
        {
            return true;
        }
    }
}
