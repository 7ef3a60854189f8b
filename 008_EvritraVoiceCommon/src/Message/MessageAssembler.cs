using Evritra.Voice.Common;
using Newtonsoft.Json.Linq;

namespace Evritra.Voice.Message
{
    /// <summary>
    /// Builds the messages the client sends back on the voice-service channel.
    /// </summary>
    public static class MessageAssembler
    {
        /// <summary>
        /// The reply to a service operation: which service and action it answers, its status
        /// (0 done, otherwise failed), the keyword it concerns, the text for the user and any data.
        /// </summary>
        public static string ResponseStatus(ServiceType type, string action, int status, string keyword, string response, string data)
        {
            JObject reply = new JObject
            {
                { "type", type.ToString() },
                { "action", action },
                { "status", status },
                { "keyword", keyword },
                { "response", response },
                { "data", data },
            };
            return reply.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
