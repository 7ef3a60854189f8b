// Stand-in for the client of the product's sign-in service (the account SDK), which can't be had:
// the user is always signed out. No login or logout callback ever comes, no token is refreshed,
// and the user's name, id and token are empty, so every signed-in request is skipped or refused
// by the server as anonymous.
using System;
using System.Threading.Tasks;

namespace Evritra.Voice.Common
{
    /// <summary>
    /// The signed-in user's account record; there is none while signed out.
    /// </summary>
    public class EvritraIDData
    {
    }

    public class EvritraIDManager
    {
        private static readonly EvritraIDManager _sInstance = new EvritraIDManager();

        public static EvritraIDManager Instance { get { return _sInstance; } }

#pragma warning disable CS0067 // signed out: no token is ever refreshed
        public event Action<int> RefreshTokenEvent;
#pragma warning restore CS0067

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
