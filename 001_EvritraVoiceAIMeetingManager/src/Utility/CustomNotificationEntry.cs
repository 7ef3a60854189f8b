/*
 * Lazily creates one shared wrapper that passes notification setup and upgrade toast requests
 * straight through to NotificationAgent.Instance, adding no logic of its own.
 */
using Evritra.Voice.Notification;

namespace Evritra.Voice.AIMeetingManager.Utility
{
    public class CustomNotificationEntry
    {
        private const string ClassName = "CustomNotificationEntry";
        private static readonly object _lock = new object();
        private static CustomNotificationEntry _instance = null;

        private CustomNotificationEntry() { }

        public static CustomNotificationEntry Instance
        {
            get
            {
                // The outer null check skips the lock once the instance exists, and the inner
                // check inside the lock stops two threads that both saw null from each creating an
                // instance.
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new CustomNotificationEntry();
                        }
                    }
                }
                return _instance;
            }
        }

        public void Init()
        {
            NotificationAgent.Instance.Init();
        }

        public void ShowUWPUpgradeToast(string title, string content, string btnContent = null)
        {
            NotificationAgent.Instance.ShowUWPUpgradeToast(title, content, btnContent);
        }
    }
}
