using System;
using System.Threading.Tasks;

namespace Evritra.Voice.Common
{
    public class EvritraIDData
    {
    }

    /// <summary>
    /// TODO(008): stand-in of the sign-in service (signed out).
    /// </summary>
    public class EvritraIDManager
    {
        private static readonly EvritraIDManager _sInstance = new EvritraIDManager();

        public static EvritraIDManager Instance { get { return _sInstance; } }

        public event Action<int> RefreshTokenEvent;

        public void SubscribeCallbackEvent(Action<string, int> onLogin, Action<int> onLogout) { }
        public void UnSubscribeCallback(Action<string, int> onLogin, Action<int> onLogout) { }
        public Task InitialEvritraIDInstance() { return Task.CompletedTask; }
        public void RefreshToken() { }
        public EvritraIDData GetEvritraIDData() { return null; }
        public string GetUserName() { return string.Empty; }
        public string GetUserID() { return string.Empty; }
        public string GetToken() { return string.Empty; }
    }
}
