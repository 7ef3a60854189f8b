/*
 * Holds the text and options of a toast notification and exposes its link and close clicks as
 * commands that call whatever actions the caller assigned.
 */
using Evritra.Voice.Common.LUDP;
using System;

namespace Evritra.Voice.VoiceViewModel
{
    public class NotificationInfo
    {
        public NotificationInfo()
        {
            // Both commands can always run; each handler invokes its action only if one is set,
            // and otherwise the click does nothing.
            HyperLinkCommand = new DelegateCommand(OnHyperLinkClick, (Object b) => true);
            CloseNotificationCommand = new DelegateCommand(OnCloseNotification, (Object b) => true);
            // Every new instance records a toast display event for the main window, even if it is
            // never shown.
            LudpWapper.Instance.TrackPopup("MainWindow", "ToastDisplay", "Type", null);
        }
        public string PreText { get; set; }
        public string LinkText { get; set; }
        public bool AutoHide { get; set; }
        public int AutoHideTime { get; set; }

        /// <summary>
        /// auto restart when windows restart
        /// </summary>
        public bool AutoRestart { get; set; }

        /// <summary>
        /// put delegate here, so UI can call it.
        /// </summary>
        public Action HyperLinkAction { get; set; }

        /// <summary>
        /// put delegate here for close.
        /// </summary>
        public Action CloseNotifiCationAction { get; set; }
        public DelegateCommand HyperLinkCommand { get; set; }
        public DelegateCommand CloseNotificationCommand { get; set; }

        private void OnHyperLinkClick(Object obj)
        {
            HyperLinkAction?.Invoke();
        }

        private void OnCloseNotification(Object obj)
        {
            CloseNotifiCationAction?.Invoke();
        }
    }

}
