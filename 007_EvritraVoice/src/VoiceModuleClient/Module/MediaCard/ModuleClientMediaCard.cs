/*
 * Turns a raw JSON command for the media card service into a MediaCardMessageInfo and hands it to
 * the controller's MediaCardModuleEvent. ParseMessage calls ParseMessageInfo, which reads
 * content.module. H5_CARD_RENDERER builds a MediaCardInfo with a normalized type, a web address
 * from CombineUrl, a DPI index, an action and a size, while common wraps the content text as a
 * command. Any other input gives null, and ParseMessage then replies through ResponseOfOperation
 * that the feature is unavailable. For Robot cards CombineUrl appends query data, in one case an
 * RSA-encrypted payload from RSAEncryptHelper.
 */
using Evritra.Voice.Common;
using Evritra.Voice.Common.MediaCard;
using Evritra.Voice.VoiceClientModule;
using Evritra.Voice.VoiceClientModule.Module;
using Newtonsoft.Json.Linq;
using System;
using System.Web;

namespace Evritra.Voice.VoiceModuleClient.Module.MediaCard
{
    /// <summary>
    /// Maps a few raw mediaInfo.type values to the names the rest of the parser compares against.
    /// </summary>
    class MediaCardTypeConverter
    {
        /// <summary>
        /// Matching is exact and case-sensitive: "csRobot" becomes "Robot" and "VodForEvritraCS"
        /// becomes "Vod", while "CSROBOT" or "video" pass through unchanged.
        /// </summary>
        public static string TypeNormalization(string type)
        {
            string newType;
            switch (type)
            {
                case "radio":
                    newType = "Radio";
                    break;
                case "csRobot":
                    newType = "Robot";
                    break;
                case "VodForEvritraCS":
                    newType = "Vod";
                    break;
                default:
                    newType = type;
                    break;
            }

            return newType;
        }
    }
    /// <summary>
    /// Singleton handler registered under "mediacard" in the controller. It keeps only static
    /// fields, so one instance serves every request.
    /// </summary>
    class ModuleClientMediaCard:ModuleClient
    {
        #region private field
        private static ModuleClientMediaCard _sInstance;
        private static object _sLock = new object();
        private static string ClassName = typeof(ModuleClientMediaCard).Name;
        #endregion

        #region private constructor
        /// <summary>
        /// Records ServiceType.MediaCard in the inherited Type property.
        /// </summary>
        private ModuleClientMediaCard()
        {
            Type = ServiceType.MediaCard;
        }
        #endregion
        #region public interface
      
        #region public interface
        /// <summary>
        /// Same double-checked locking as the controller: the inner null test under _sLock keeps
        /// racing first callers to one instance.
        /// </summary>
        public static ModuleClientMediaCard Instance
        {
            get
            {
                if (_sInstance == null)
                {
                    lock (_sLock)
                    {
                        if (_sInstance == null)
                        {
                            _sInstance = new ModuleClientMediaCard();
                        }
                    }
                }

                return _sInstance;
            }
        }
        #endregion
        /// <summary>
        /// Returns true both when the card event fires and when an unavailable reply is sent. Only
        /// an exception returns false, which ProcessOperation passes on.
        /// </summary>
        public override bool ParseMessage(string message, MessageCallback callback)
        {
            Logger.Instance.Info(ClassName, "ParseMessage", "Begin");

            bool result = true;
            try
            {
                //生成MediaCardMessageInfo对象
                MediaCardMessageInfo messageInfo = ParseMessageInfo(message);
                // Null covers empty input, bad JSON, missing content or module, and unknown
                // modules. The caller still gets a status 1 reply with keyword mediacard and
                // action unknown.
                if(messageInfo==null)
                {
                    String keyword = "mediacard";
                    String action = "unknown";
                    String response = "该功能暂时不可用";
                    ResponseOfOperation(ServiceType.MediaCard, action, 1, callback, keyword, response);
                }
                else
                {
                    // The event carries the callback so the subscriber can answer the request; no
                    // reply is sent here.
                    VoiceClientModuleController.Instance.MediaCardEventExecute(messageInfo, callback);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "ParseMessage", "Failed for {0}", ex.Message);
                return false;
            }

            Logger.Instance.Info(ClassName, "ParseMessage", "End");

            return result;
        }


        #endregion


        #region private method
        /// <summary>
        /// Any exception, such as JObject.Parse failing on text that is not a JSON object, is
        /// logged and turned into null, so callers only check for null.
        /// </summary>
        private MediaCardMessageInfo ParseMessageInfo(string message)
        {
            try
            {
                if(string.IsNullOrEmpty(message))
                {
                    Logger.Instance.Error(ClassName, "ParseMessageInfo", "message is null or empty");
                    return null;
                }
                JObject jObject = JObject.Parse(message);
                if (jObject == null)
                {
                    Logger.Instance.Error(ClassName, "ParseMessageInfo", "jObject is null");
                    return null;
                }

                JToken jContent = jObject["content"];
                if (jContent == null)
                {
                    Logger.Instance.Error(ClassName, "ParseMessageInfo", "jContent is null");
                    return null;
                }

                // A missing module key or an empty value stops parsing here.
                string sModule = jContent["module"]?.ToString();
                if (string.IsNullOrEmpty(sModule))
                {
                    Logger.Instance.Error(ClassName, "ParseMessageInfo", "sModule is null or empty");
                    return null;
                }

                MediaCardMessageInfo messageInfo = new MediaCardMessageInfo();
                //H5 command
                if (sModule.Equals("H5_CARD_RENDERER", StringComparison.OrdinalIgnoreCase))
                {
                    messageInfo.Type = MessageInfoType.MediaCard;

                    //get the mediaInfo type
                    string sOrigialType = jContent["mediaInfo"]?["type"]?.ToString();
                    MediaCardInfo mediaCardInfo = new MediaCardInfo();
                    // A missing or empty mediaInfo.type becomes "unknown", which later falls into
                    // the DPI index 0 branch.
                    if (!string.IsNullOrEmpty(sOrigialType))
                        mediaCardInfo.Type = MediaCardTypeConverter.TypeNormalization(sOrigialType);
                    else
                        mediaCardInfo.Type = "unknown";

                    // CombineUrl needs the normalized type, so Type must be set before this call.
                    mediaCardInfo.WebUrl = CombineUrl(jContent, mediaCardInfo.Type);

                    // The comparison is case-insensitive, so a raw "robot" that the converter
                    // leaves as is still counts as Robot. Robot gets index 1 when isXiaoxin is the
                    // text true in any case, else 2. Vod gets 1, and every other type gets 0.
                    if(mediaCardInfo.Type.Equals("Robot", StringComparison.OrdinalIgnoreCase))
                    {
                        string isXiaoxin = jContent["mediaInfo"]?["content"]?["isXiaoxin"]?.ToString();
                        if(!string.IsNullOrEmpty(isXiaoxin) && isXiaoxin.Equals("true", StringComparison.OrdinalIgnoreCase))
                        {
                            mediaCardInfo.DPIAdaptationIndex = 1;
                            mediaCardInfo.IsXiaoxin = true;
                        }
                        else
                        {
                            mediaCardInfo.DPIAdaptationIndex = 2;
                        }
                    }
                    else if(mediaCardInfo.Type.Equals("Vod", StringComparison.OrdinalIgnoreCase))
                    {
                        mediaCardInfo.DPIAdaptationIndex = 1;
                    }
                    else
                    {
                        mediaCardInfo.DPIAdaptationIndex = 0;
                    }

                    //get the action type, default actionType is pop.
                    string sAction = jContent["action"]?.ToString();
                    // Only action "play", in any case, gives Play with web script enabled.
                    // Anything else, including a missing action, gives Pop without script.
                    if (!string.IsNullOrEmpty(sAction) && sAction.Equals("play", StringComparison.OrdinalIgnoreCase))
                    {
                        mediaCardInfo.ActionType = ActionType.Play;
                        mediaCardInfo.IsWebScriptAvailable = true;
                    }
                    else
                    {
                        mediaCardInfo.ActionType = ActionType.Pop;
                        mediaCardInfo.IsWebScriptAvailable = false;
                    }

                    string sWidth = jContent["entryPage"]?["width"]?.ToString();
                    double width;
                    // Width and height fall back to 380 and 600 when missing or not numeric, and
                    // TryParse uses the current culture. Example: entryPage {"width":"420"} gives
                    // WebWidth 420 and WebHeight 600.
                    if (!string.IsNullOrEmpty(sWidth) && double.TryParse(sWidth, out width))
                    {
                        mediaCardInfo.WebWidth = width;
                    }
                    else
                    {
                        mediaCardInfo.WebWidth = 380; //default value whith 380
                    }

                    string sHeight = jContent["entryPage"]?["height"]?.ToString();
                    double height;
                    if (!string.IsNullOrEmpty(sHeight) && double.TryParse(sHeight, out height))
                    {
                        mediaCardInfo.WebHeight = height;
                    }
                    else
                    {
                        mediaCardInfo.WebHeight = 600; //default value whith 600
                    }
                    // The whole content object is kept as JSON text alongside the extracted
                    // fields.
                    mediaCardInfo.Message = jContent.ToString();
                    messageInfo.MediaCardInfo = mediaCardInfo;
                }
                //commom command
                else if (sModule.Equals("common", StringComparison.OrdinalIgnoreCase))
                {                
                    // For module common only the content text is kept; no other field is read.
                    messageInfo.Type = MessageInfoType.CommonCmd;
                    messageInfo.CommonCmdInfo = new CommonCommandInfo { Message = jContent.ToString() };
                }
                else
                {
                    Logger.Instance.Error(ClassName, "ParseMessageInfo", "unknown command");
                    return null;
                }
                return messageInfo;
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ClassName, "ParseMessageInfo", "Exception={0}", ex.Message);
                return null;
            }
            
        }

        /// <summary>
        /// For every type but Robot, returns entryPage.url unchanged, or null when it is absent.
        /// For Robot it appends a query string with a channel value and either plain serial and
        /// question fields or one encrypted data field.
        /// </summary>
        private string CombineUrl(JToken jContent, string sType)
        {
            string url = jContent["entryPage"]?["url"]?.ToString();
            if (!string.IsNullOrEmpty(sType) && sType.Equals("Robot", StringComparison.OrdinalIgnoreCase))
            {
                string isXiaoxin = jContent["mediaInfo"]?["content"]?["isXiaoxin"]?.ToString();
                string input = jContent["mediaInfo"]?["content"]?["input"]?.ToString();                
                // The product serial number is read before the branch because both query forms
                // carry it.
                string sn = NativeWrapper.GetProductSN();
                if (!string.IsNullOrEmpty(isXiaoxin) && isXiaoxin.Equals("true", StringComparison.OrdinalIgnoreCase))
                {
                    // Serial and question are URL-encoded so characters such as & or spaces cannot
                    // break the query string.
                    sn = System.Web.HttpUtility.UrlEncode(sn);
                    string firstQuestion = System.Web.HttpUtility.UrlEncode(input);
                    url = string.Format("{0}?channel=xiangguanjia&sn={1}&version=&ver_gj=&firstQuestion={2}&opentag=false", url, sn, firstQuestion);
                }
                else
                {
                    // Builds twelve comma-separated fields in a fixed order, most of them set to
                    // the literal text null. The question is URL-encoded first, so a comma in it
                    // becomes %2C and cannot add a field.
                    string Age = "null";
                    string BirthDate = "null";
                    string SerialNo = sn;
                    string PersonName = "null";
                    string CustomerNo = "null";
                    string NickName = "null";
                    string PhoneNumber = "null";
                    string Account = "null";
                    string Reserved = "null";
                    string StatementDateTime = DateTime.Now.ToString();
                    string FirstQuestion = HttpUtility.UrlEncode(input);
                    string Opentag = "false";
                    // RSAEncrypt returns null on failure; UrlEncode then yields null, and the data
                    // parameter is formatted as empty.
                    string encryptMsg = RSAEncryptHelper.RSAEncrypt($"{Age},{BirthDate},{SerialNo},{PersonName},{CustomerNo},{NickName},{PhoneNumber},{Account},{Reserved},{StatementDateTime},{FirstQuestion},{Opentag}");
                    // Base64 text can contain +, / and =, which must be percent-encoded to survive
                    // in a query string.
                    encryptMsg = HttpUtility.UrlEncode(encryptMsg);
                    url = string.Format("{0}?channel=xiangguanjia&data={1}", url, encryptMsg);
                }
            }

            return url;
        }
        #endregion
    }
}
