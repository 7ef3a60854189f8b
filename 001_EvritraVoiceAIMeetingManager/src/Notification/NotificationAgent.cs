using System;
using Evritra.Voice.Common;
using Microsoft.Toolkit.Uwp.Notifications;

namespace Evritra.Voice.Notification
{
    /// <summary>
    /// Windows toast notifications of the client, through the Windows Community Toolkit.
    /// </summary>
    public class NotificationAgent
    {
        private const string ClassName = "NotificationAgent";
        private static readonly object _lock = new object();
        private static NotificationAgent _instance = null;

        private NotificationAgent() { }

        public static NotificationAgent Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new NotificationAgent();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Called before the first toast; the toasts need nothing set up beforehand.
        /// </summary>
        public void Init()
        {
            Logger.Instance.Info(ClassName, "Init", "Begin");
            Logger.Instance.Info(ClassName, "Init", "End");
        }

        /// <summary>
        /// Shows a toast with a title and a text line, and a button when btnContent is given.
        /// </summary>
        public void ShowUWPUpgradeToast(string title, string content, string btnContent)
        {
            Logger.Instance.Info(ClassName, "ShowUWPUpgradeToast", "Begin");
            try
            {
                var builder = new ToastContentBuilder().AddText(title).AddText(content);
                if (btnContent != null)
                {
                    builder.AddButton(new ToastButton().SetContent(btnContent).AddArgument("action", "upgrade"));
                }
                builder.Show();
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "ShowUWPUpgradeToast", "Failed for {0}", ex.Message);
            }
            Logger.Instance.Info(ClassName, "ShowUWPUpgradeToast", "End");
        }
    }
}
