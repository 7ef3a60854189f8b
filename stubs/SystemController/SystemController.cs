// Stand-in for the system controller of the voice client (Evritra.Voice.SystemController), which
// is not in the repository: the state pushed to the voice service is kept here, and the VoIP hot
// keys are only marked as started or stopped (no Win32 hot key is registered).
namespace Evritra.Voice.SystemController
{
    public class ServerMessageController
    {
        private static readonly ServerMessageController _sInstance = new ServerMessageController();

        public static ServerMessageController Instance
        {
            get { return _sInstance; }
        }

        public bool IsWELVOROEnabled { get; private set; }

        public void UpdateWELVOROEnable(bool isEnabled)
        {
            IsWELVOROEnabled = isEnabled;
        }
    }

    public class HotKeyManager
    {
        private static readonly HotKeyManager _sInstance = new HotKeyManager();

        public static HotKeyManager Instance
        {
            get { return _sInstance; }
        }

        public bool IsVoIPStarted { get; private set; }

        public bool StartVoIP()
        {
            IsVoIPStarted = true;
            return true;
        }

        public bool StopVoIP()
        {
            IsVoIPStarted = false;
            return true;
        }
    }
}
