/*
 * Calls the account, code-redeem, payment and notification HTTP services, keeping all state in
 * static fields: one set of service URLs and the token in CuiToken. SetLanguage, or one of the two
 * Load methods, must run and CuiToken must be set before a guarded request can send; otherwise it
 * returns null at once. Each guarded method runs a blocking HttpWebRequest inside Task.Run and
 * returns the response body as a string. Exceptions raised while sending or reading are logged and
 * swallowed, so the caller sees a failure as null. The toast and feedback calls hand their work to
 * the HttpRequest helper instead.
 */
using Evritra.Voice.Common;
using Evritra.Voice.Common.Http;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Evritra.Voice.VoiceViewModel
{
    /// <summary>
    /// Has only static members, so all callers share one URL set and one token. A later Load call
    /// or CuiToken assignment changes them for every request that follows.
    /// </summary>
    public class CuiRequestAgent
    {
        /// <summary>
        /// These endpoints are filled together by LoadUrlAliPrd or LoadUrlAliPvt and stay null
        /// until one of them runs. Each guarded request refuses to send while its own URL is blank.
        /// </summary>
        private static string _urlAccountInfo;
        private static string _urlVoiceToTextConfig;
        private static string _urlCodeCharge;
        private static string _urlWebpagePurchase;
        private static string _urlStoreAdAccessToken;
        private static string _urlStorePurchaseCharge;
        private static string _urlStorePurchaseFulfill;
        private static string _urlToast;
        private static string _urlFeedback;
        /// <summary>
        /// Token set from outside. While it is null or white space, each guarded request returns
        /// null without sending. The toast and feedback calls send it as it is, in a tokenCUI
        /// header.
        /// </summary>
        public static string CuiToken { get; set; }
        /// <summary>
        /// Only serverType picks the URL set. "pvt", "qa" or "dev", in any letter case, select the
        /// test hosts; any other value, such as "prd" or "", selects production. serverType must
        /// not be null, because Equals is called on it.
        /// </summary>
        public static void SetLanguage(string endpoint, string language, string serverType)
        {
            if (serverType.Equals("pvt", StringComparison.OrdinalIgnoreCase) || serverType.Equals("qa", StringComparison.OrdinalIgnoreCase)||serverType.Equals("dev", StringComparison.OrdinalIgnoreCase))
            {
                LoadUrlAliPvt();
            }
            else
            {
                LoadUrlAliPrd();
            }
        }
        /// <summary>
        /// Overwrites every endpoint field with the production hosts. Calling it again, or
        /// switching to LoadUrlAliPvt, replaces the whole set at once.
        /// </summary>
        public static void LoadUrlAliPrd()
        {
            _urlVoiceToTextConfig = "https://cuiapi.vendor.example/setting/v2.0/lang/config";
            _urlAccountInfo = "https://cuiapi.vendor.example/fusionservice/bsi/v1.0/accountInfo/v2.0";
            _urlCodeCharge = "https://cuiapi.vendor.example/fusionservice/coderedeem/v1.0";
            _urlWebpagePurchase = "https://smart.vendor.example/audioservice/ide/getPayURLById";
            _urlStoreAdAccessToken = "https://cuiapi.vendor.example/fusionservice/translatorpay/v1.2/mscollectiontoken";
            // The charge endpoint is a base path ending in a slash, and RequestPurchaseCharge
            // posts to it as it stands.
            _urlStorePurchaseCharge = "https://cuiapi.vendor.example/fusionservice/translatorpay/v1.2/";
            _urlStorePurchaseFulfill = "https://cuiapi.vendor.example/fusionservice/translatorpay/v1.2/querymsorders";
            _urlToast = "https://smart.vendor.example/audioservice/lvaauth/getNotify/";
            _urlFeedback = "https://smart.vendor.example/audioservice/lvaauth/feedback";
        }
        /// <summary>
        /// Fills the same fields as LoadUrlAliPrd, pointed at the test hosts. The webpage-purchase,
        /// toast and feedback entries use a different host and path from the others.
        /// </summary>
        public static void LoadUrlAliPvt()
        {
            _urlVoiceToTextConfig = "https://pvtcuiapi.vendor.example/setting/v2.0/lang/config";
            _urlAccountInfo = "https://pvtcuiapi.vendor.example/fusionservice/bsi/v1.0/accountInfo/v2.0";
            _urlCodeCharge = "https://pvtcuiapi.vendor.example/fusionservice/coderedeem/v1.0";
            _urlWebpagePurchase = "https://cmsdev.vendor.example/musicSearch/ide/getPayURLById";
            _urlStoreAdAccessToken = "https://pvtcuiapi.vendor.example/fusionservice/translatorpay/v1.2/mscollectiontoken";
            _urlStorePurchaseCharge = "https://pvtcuiapi.vendor.example/fusionservice/translatorpay/v1.2/";
            _urlStorePurchaseFulfill = "https://pvtcuiapi.vendor.example/fusionservice/translatorpay/v1.2/querymsorders";
            _urlToast = "https://cmsdev.vendor.example/musicSearch/lvaauth/getNotify/";
            _urlFeedback = "https://cmsdev.vendor.example/musicSearch/lvaauth/feedback";
        }

        /// <summary>
        /// GET form of the account query. It sends only the bearer token and returns the raw body,
        /// or null when the URL or token is blank or the request fails. HttpWebRequest raises
        /// WebException for error status codes, so those also end as null.
        /// </summary>
        public static async Task<string> GetAccountInformationV1()
        {
            if (string.IsNullOrWhiteSpace(_urlAccountInfo) || string.IsNullOrWhiteSpace(CuiToken))
            {
                return null;
            }
            string respString = null;
            // The blocking GetResponse call runs on a thread-pool thread, so the awaiting caller
            // is not held. respString is captured by the lambda and read after the await
            // completes.
            await Task.Run(() =>
             {
                 try
                 {
                     HttpWebRequest httpWebRequest1 = (HttpWebRequest)WebRequest.Create(_urlAccountInfo);
                     httpWebRequest1.Method = "GET";
                     httpWebRequest1.ContentType = "application/json;charset=UTF-8";
                     httpWebRequest1.Headers.Add("Authorization", "Bearer " + CuiToken);
                     using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest1.GetResponse())
                     {
                         using (Stream responseStream = httpWebResponse.GetResponseStream())
                         {
                             using (StreamReader streamReader = new StreamReader(responseStream, Encoding.GetEncoding("utf-8")))
                             {
                                 respString = streamReader.ReadToEnd();
                                 streamReader.Close();
                             }
                             httpWebResponse.Close();
                             responseStream.Close();
                         }
                     }
                     Evritra.Voice.Common.Logger.Instance.Info("CuiRequestAgent", "GetAccountInformationV1", respString);
                 }
                 catch (Exception ex)
                 {
                     respString = null;
                     Evritra.Voice.Common.Logger.Instance.Error("CuiRequestAgent", "GetAccountInformationV1", ex.Message);
                 }
             });
            return respString;
        }
        /// <summary>
        /// POST form of the same account endpoint, with the language in a JSON body: for lang "en"
        /// the body is {"language": "en"}. lang is inserted as written, with no escaping. Results
        /// and failures are handled as in GetAccountInformationV1.
        /// </summary>
        public static async Task<string> GetAccountInformation(string lang)
        {
            if (string.IsNullOrWhiteSpace(_urlAccountInfo) || string.IsNullOrWhiteSpace(CuiToken))
            {
                return null;
            }
            string respString = null;
            await Task.Run(() =>
            {
                try
                {
                    string requestBody = "{\"language\": \"" + lang + "\"}";
                    HttpWebRequest httpWebRequest1 = (HttpWebRequest)WebRequest.Create(_urlAccountInfo);
                    httpWebRequest1.Method = "POST";
                    httpWebRequest1.ContentType = "application/json;charset=UTF-8";
                    httpWebRequest1.Headers.Add("Authorization", "Bearer " + CuiToken);

                    // The body must be written and the request stream closed before GetResponse,
                    // which is what sends the request.
                    using (Stream requestStream = httpWebRequest1.GetRequestStream())
                    {
                        using (StreamWriter streamWriter = new StreamWriter(requestStream, Encoding.GetEncoding("utf-8")))
                        {
                            streamWriter.Write(requestBody);
                            streamWriter.Flush();
                            streamWriter.Close();
                        }
                    }
                    HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest1.GetResponse();
                    using (Stream responseStream = httpWebResponse.GetResponseStream())
                    {
                        using (StreamReader streamReader = new StreamReader(responseStream, Encoding.GetEncoding("utf-8")))
                        {
                            respString = streamReader.ReadToEnd();
                            httpWebResponse.Close();
                            streamReader.Close();
                            responseStream.Close();
                        }
                    }
                    Evritra.Voice.Common.Logger.Instance.Info("CuiRequestAgent", "GetAccountInformation", respString);
                }
                catch (Exception ex)
                {
                    respString = null;
                    Evritra.Voice.Common.Logger.Instance.Error("CuiRequestAgent", "GetAccountInformation", ex.Message);
                }
            });
            return respString;
        }

        /// <summary>
        /// Redeems a license code by posting it with the bearer token. Returns the service's reply
        /// text, or null on a blank URL or token or on failure. Building the body with JObject
        /// escapes the code, so a value such as AB"12 arrives as AB\"12.
        /// </summary>
        public static async Task<string> ChargebyCode(string code)
        {
            if (string.IsNullOrWhiteSpace(_urlCodeCharge) || string.IsNullOrWhiteSpace(CuiToken))
            {
                return null;
            }
            string respString = null;  
            await Task.Run(() =>
            { 
                // For code "AB12" this yields {"license_code":"AB12"}. Formatting.None keeps it on
                // one line.
                string requestString = new JObject { ["license_code"] = code }.ToString(Newtonsoft.Json.Formatting.None);
                try
                {

                    var httpWebRequest1 = (HttpWebRequest)WebRequest.Create(_urlCodeCharge);
                    httpWebRequest1.Method = "POST";
                    httpWebRequest1.ContentType = "application/json;charset=UTF-8";
                    httpWebRequest1.Headers.Add("Authorization", "Bearer " + CuiToken);
                    using (var streamWriter = new StreamWriter(httpWebRequest1.GetRequestStream(), Encoding.GetEncoding("utf-8")))
                    {
                        streamWriter.Write(requestString);
                        streamWriter.Flush();
                        streamWriter.Close();
                    }
                    var httpWebResponse = (HttpWebResponse)httpWebRequest1.GetResponse();
                    using (var responseStream = httpWebResponse.GetResponseStream())
                    {
                        using (var streamReader = new StreamReader(responseStream, Encoding.GetEncoding("utf-8")))
                        {
                            respString = streamReader.ReadToEnd();
                            httpWebResponse.Close();
                            streamReader.Close();
                            responseStream.Close();
                        }
                    }
                    Evritra.Voice.Common.Logger.Instance.Info("CuiRequestAgent", "ChargebyCode", " return " + respString);
                }
                catch (Exception ex)
                {
                    // Unlike the account calls, this catch leaves respString as it was. respString
                    // is only assigned once the whole body has been read, so a failure before that
                    // point still returns null.
                    Evritra.Voice.Common.Logger.Instance.Error("CuiRequestAgent", "ChargebyCode", ex.Message);
                }
            });
            return respString;
        }

        /// <summary>
        /// Asks the purchase-page service for a payment URL. It sends no Authorization header: the
        /// user name, user id, CUI token and account token from EvritraIDManager travel in a
        /// form-encoded body. The reply is JSON, and the method returns its res.url value, or null
        /// when the body is blank, the JSON does not parse or the request fails.
        /// </summary>
        public static async Task<string> GetWebpagePaymentAddress()
        {
            if (string.IsNullOrWhiteSpace(_urlWebpagePurchase) || string.IsNullOrWhiteSpace(CuiToken))
            {
                return null;
            }
            string webUrl = null;
            await Task.Run(() =>
             {

                 try
                 {
                     // Values are joined with & and = as they are, without URL encoding. For user
                     // "ann" with id "42" the body starts
                     // "evritraUsername=ann&evritraId=42&cuiToken=".
                     string postData = "evritraUsername=" + Evritra.Voice.Common.EvritraIDManager.Instance.GetUserName() + "&evritraId=" + Evritra.Voice.Common.EvritraIDManager.Instance.GetUserID() + "&cuiToken=" + CuiToken + "&evritraToken=" + Evritra.Voice.Common.EvritraIDManager.Instance.GetToken();
                     var request = (HttpWebRequest)WebRequest.Create(_urlWebpagePurchase);
                     request.Method = "POST";
                     request.ContentType = "application/x-www-form-urlencoded";
                     // The form body is written as UTF-8 bytes straight to the request stream.
                     var data = Encoding.UTF8.GetBytes(postData);
                     request.GetRequestStream().Write(data, 0, data.Length);
                     var response = (HttpWebResponse)request.GetResponse();

                     string respString = "";
                     using (var responseStream = response.GetResponseStream())
                     {
                         using (var streamReader = new StreamReader(responseStream, Encoding.GetEncoding("utf-8")))
                         {
                             respString = streamReader.ReadToEnd();
                             response.Close();
                             streamReader.Close();
                             responseStream.Close();
                         }
                     }
                     Evritra.Voice.Common.Logger.Instance.Info("CuiRequestAgent", "GetPaymentAddress", " response " + respString);
                     if (!string.IsNullOrWhiteSpace(respString))
                     {
                         JObject json = JObject.Parse(respString);
                         // For a reply {"res":{"url":"X"}} this yields "X". A missing res
                         // short-circuits the chain to null. A res without url makes ToString
                         // throw, and the catch leaves webUrl null.
                         webUrl = json?["res"]?["url"].ToString();
                     }
                 }
                 catch (Exception ex)
                 {
                     Evritra.Voice.Common.Logger.Instance.Error("CuiRequestAgent", "GetPaymentAddress", ex.Message);
                 }
             });
            return webUrl;
        }

        /// <summary>
        /// Fetches the store collection token with a GET and the bearer token, returning the raw
        /// body or null. Only the length of the body is logged, not its text.
        /// </summary>
        public static async Task<string> GetADAccessToken()
        {
            if (string.IsNullOrWhiteSpace(_urlStoreAdAccessToken) || string.IsNullOrWhiteSpace(CuiToken))
            {
                return null;
            }
            string respString = null; 
            await Task.Run(() =>
             {
                 try
                 {

                     HttpWebRequest httpWebRequest1 = (HttpWebRequest)WebRequest.Create(_urlStoreAdAccessToken);
                     httpWebRequest1.Method = "GET";
                     httpWebRequest1.ContentType = "application/json;charset=UTF-8";
                     httpWebRequest1.Headers.Add("Authorization", "Bearer " + CuiToken);
                     HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest1.GetResponse();
                     using (Stream responseStream = httpWebResponse.GetResponseStream())
                     {
                         using (StreamReader streamReader = new StreamReader(responseStream, Encoding.GetEncoding("utf-8")))
                         {
                             respString = streamReader.ReadToEnd();
                             httpWebResponse.Close();
                             streamReader.Close();
                             responseStream.Close();
                         }
                     }
                     Evritra.Voice.Common.Logger.Instance.Info("CuiRequestAgent", "GetADAccessToken", "Response length {0}", respString?.Length ?? 0);
                 }
                 catch (Exception ex)
                 {
                     respString = null;
                     Evritra.Voice.Common.Logger.Instance.Error("CuiRequestAgent", "GetADAccessToken", ex.Message);
                 }
             });
            return respString;
        }

        /// <summary>
        /// Posts the caller's string unchanged as a JSON body to the charge endpoint, so the caller
        /// must build and serialize the JSON. Returns the reply text, or null on a blank URL or
        /// token or on failure, with the same catch rule as ChargebyCode.
        /// </summary>
        public static async Task<string> RequestPurchaseCharge(string data)
        {
            if (string.IsNullOrWhiteSpace(_urlStorePurchaseCharge) || string.IsNullOrWhiteSpace(CuiToken))
            {
                return null;
            }
            string respString = null;
            await Task.Run(() =>
             {
                 string postData = data;
                 try
                 {
                     var request = (HttpWebRequest)WebRequest.Create(_urlStorePurchaseCharge);
                     request.Method = "POST";
                     request.ContentType = "application/json;charset=UTF-8";
                     request.Headers.Add("Authorization", "Bearer " + CuiToken);

                     using (var streamWriter = new StreamWriter(request.GetRequestStream(), Encoding.GetEncoding("utf-8")))
                     {
                         streamWriter.Write(postData);
                         streamWriter.Flush();
                         streamWriter.Close();
                     }
                     var httpResponse = (HttpWebResponse)request.GetResponse();
                     using (var responseStream = httpResponse.GetResponseStream())
                     {
                         using (var streamReader = new StreamReader(responseStream, Encoding.GetEncoding("utf-8")))
                         {
                             respString = streamReader.ReadToEnd();
                             httpResponse.Close();
                             streamReader.Close();
                             responseStream.Close();
                         }
                     }
                     Evritra.Voice.Common.Logger.Instance.Info("CuiRequestAgent", "PurchasePostRequest", respString);
                 }
                 catch (Exception ex)
                 {
                     Evritra.Voice.Common.Logger.Instance.Error("CuiRequestAgent", "PurchasePostRequest", ex.Message);
                 }
             });
            return respString;
        }

        /// <summary>
        /// Posts the caller's JSON to the order query endpoint and returns its reply, following the
        /// same flow as RequestPurchaseCharge. Here a blank URL or token is also logged before null
        /// is returned.
        /// </summary>
        public static async Task<string> QueryAndFulfillAddon(string data)
        {
            if (string.IsNullOrWhiteSpace(_urlStorePurchaseFulfill) || string.IsNullOrWhiteSpace(CuiToken))
            {
                Evritra.Voice.Common.Logger.Instance.Error("CuiRequestAgent", "QueryAndFulfillAddon", "Url or token is empty");
                return null;
            }
            string respString = null;
            await Task.Run(() =>
             {
                 string postData = data;
                 try
                 {
                     var request = (HttpWebRequest)WebRequest.Create(_urlStorePurchaseFulfill);
                     request.Method = "POST";
                     request.ContentType = "application/json;charset=UTF-8";
                     request.Headers.Add("Authorization", "Bearer " + CuiToken);
                     using (var streamWriter = new StreamWriter(request.GetRequestStream(), Encoding.GetEncoding("utf-8")))
                     {
                         streamWriter.Write(postData);
                         streamWriter.Flush();
                         streamWriter.Close();
                     }
                     var httpResponse = (HttpWebResponse)request.GetResponse();
                     using (var responseStream = httpResponse.GetResponseStream())
                     {
                         using (var streamReader = new StreamReader(responseStream, Encoding.GetEncoding("utf-8")))
                         {
                             respString = streamReader.ReadToEnd();
                             httpResponse.Close();
                             streamReader.Close();
                             responseStream.Close();
                         }
                     }
                     Evritra.Voice.Common.Logger.Instance.Info("CuiRequestAgent", "QueryAndFulfillAddon", respString);
                 }
                 catch (Exception ex)
                 {
                     Evritra.Voice.Common.Logger.Instance.Error("CuiRequestAgent", "QueryAndFulfillAddon", ex.Message);
                 }
             });
            return respString;
        }
        /// <summary>
        /// Sends a GET through HttpRequest to the toast endpoint. parameter is appended after "?"
        /// as it stands, so it must already be an encoded query string: "a=1&amp;b=2" gives the
        /// toast URL followed by ?a=1&amp;b=2. There is no blank check here. The token goes in a
        /// tokenCUI header rather than a Bearer Authorization header, and the result and failure
        /// handling come from HttpRequest.
        /// </summary>
        public static async Task<HttpResult> GetToastAsync(string parameter)
        {
            var url = _urlToast + "?" + parameter;
            var heads = new Dictionary<string, string>() { { "tokenCUI", CuiToken } };
            return await new HttpRequest(url, heads).GetRequestAsync();
        }
        /// <summary>
        /// Passes buffers and paths on to HttpRequest.UploadFilesRequestAsync for the feedback
        /// endpoint. As in GetToastAsync, parameter is the query string and the token goes in the
        /// tokenCUI header.
        /// </summary>
        public static async Task<HttpResult> PostFeedbackAsync(string parameter, List<byte[]> buffers, List<string> paths)
        {
            var url = _urlFeedback + "?" + parameter;
            var heads = new Dictionary<string, string>() { { "tokenCUI", CuiToken } };
            return await new HttpRequest(url, heads).UploadFilesRequestAsync(buffers, paths);
        }
    }
}
