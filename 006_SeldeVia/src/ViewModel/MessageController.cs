/*
 * Provides one lazily created instance that sends text messages to the window titled
 * "GlobalPresenter_PRC". Startup's checkonly path and UpdateWindowViewModel use it to report
 * whether a new version was found or installed.
 */
using System;
using SeldeVia.Common;
using Evritra.Voice.Common;

namespace SeldeVia.ViewModel
{
    //global message controller
    internal class MessageController
    {
        //instance singleton
        private static readonly string ClassName = "MessageController";
        private static MessageController _sInstance;
        private static readonly object _sLock = new object();
        private MessageController() { }
        public static MessageController Instance
        {
            get
            {
                if (_sInstance == null)
                {
                    lock (_sLock)
                    {
                        // Checked again inside the lock so two threads that both passed the outer
                        // check create only one instance.
                        if (_sInstance == null)
                        {
                            _sInstance = new MessageController();
                        }
                    }
                }
                return _sInstance;
            }
        }

        /// <summary>
        /// Send message to other app
        /// </summary>
        /// <param name="message"></param>
        public void SendMessageToClient(string message)
        {
            try
            {
                string windowName = "GlobalPresenter_PRC";
                IntPtr ptr = NativeHelper.FindWindow(null, windowName);
                var ret = NativeHelper.SendMessage(ptr.ToInt32(), message);
                Logger.Instance.Info(ClassName, "SendMessageToClient", $"Ret={ret}.");
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so callers carry on whether or not the
                // message was delivered.
                Logger.Instance.Error(ClassName, "SendMessageToClient", $"Exception={ex.Message}.");
            }
        }
    }
}
