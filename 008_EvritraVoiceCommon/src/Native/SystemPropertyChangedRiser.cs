using System;

namespace Evritra.Voice.Common
{
    /// <summary>
    /// Where the notifiers of system settings report a change ("microphone", "bluetooth",
    /// "brightness", ...) and where the view models listen. The delegates are plain fields so that
    /// a notifier in another part can raise them.
    /// </summary>
    public static class SystemPropertyChangedRiser
    {
        public static Action<string, int> SystemPropertyChangedEvent;

        public static Action<string, AudioSessionState> AudioSessionCreated;
    }
}
