/*
 * Base type for per-service handlers that the controller keys by service name. A subclass
 * overrides ParseMessage, and ResponseOfOperation forwards a status reply to the controller
 * singleton.
 */
using Evritra.Voice.Common;
using Evritra.Voice.VoiceClientModule;

namespace Evritra.Voice.VoiceClientModule.Module
{
    class ModuleClient
    {
        #region constant
        private static string ClassName = typeof(ModuleClient).Name;
        #endregion

        #region public interface
        public ServiceType Type { get; set; }

        /// <summary>
        /// The default accepts any message without acting on it, so a subclass that does not
        /// override it reports success.
        /// </summary>
        public virtual bool ParseMessage(string message, MessageCallback callback)
        {
            return true;
        }

        public void ResponseOfOperation(ServiceType type,
            string action,
            int status,
            MessageCallback callback,
            string keyword,
            string response = "",
            string data = "")
        {
            VoiceClientModuleController.Instance.ResponseOfOperation(type, action,status , callback, keyword, response, data);
        }
        #endregion
    }
}
