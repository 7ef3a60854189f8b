// Stand-in for the system controller of the voice client (Evritra.Voice.SystemController), which
// is not in the repository: the client's enabled state is not passed on, and no Win32 hot key is
// registered, so starting or stopping the VoIP hot keys always succeeds.
namespace Evritra.Voice.SystemController
{
    public class ServerMessageController
    {
        private static readonly ServerMessageController _sInstance = new ServerMessageController();

        public static ServerMessageController Instance
        {
            get { return _sInstance; }
        }

        public void UpdateWELVOROEnable(bool isEnabled)
        {
        }
    }

    public class HotKeyManager
    {
        private static readonly HotKeyManager _sInstance = new HotKeyManager();

        public static HotKeyManager Instance
        {
            get { return _sInstance; }
        }

        public bool StartVoIP()
        {
            return true;
        }

        public bool StopVoIP()
        {
            return true;
        }
    }
}
