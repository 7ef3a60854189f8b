/*
 * Static client for a set of HTTP endpoints covering account information, language and
 * translation-field settings, code redemption, purchase and fulfilment, notifications and
 * feedback. SetLanguage stores the locale values and fills the shared static URL fields from one
 * of two tables. CuiToken must also be set, because most request methods return null at once when
 * their URL or the token is blank. Each of those methods builds an HttpWebRequest, writes a JSON
 * or form body for POSTs, reads the whole response as UTF-8 text and returns it, logging through
 * Logger and ending in null on most failures. The Task-returning ones run this blocking work
 * inside Task.Run, while GetToastAsync and PostFeedbackAsync hand the request to HttpRequest and
 * return its HttpResult.
 */
using Evritra.Voice.Common.Http;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace Evritra.Voice.Common
{
    /// <summary>
    /// All state is static, so every caller shares one token, one locale pair and one URL table;
    /// setting CuiToken or calling SetLanguage affects any request that reads them afterward.
    /// </summary>
    public class CuiRequestAgent
    {
        /// <summary>
        /// The URL fields stay null until LoadUrlAliPrd or LoadUrlAliPvt runs; while a field is
        /// null, the guarded request method that uses it returns null without any network call.
        /// </summary>
        private static string _urlAccountInfo;
        private static string _urlVoiceToTextConfig;
        private static string _urlCodeCharge;
        private static string _urlWebpagePurchase;

        /*Microsoft Store purchase related*/
        private static string _urlStoreAdAccessToken;
        /// <summary>
        /// RequestPurchaseCharge posts to this URL as stored, without appending any path or query.
        /// </summary>
        private static string _urlStorePurchaseCharge;
        private static string _urlStorePurchaseFulfill;

        /// <summary>
        /// _urlToast and _urlFeedback get no blank check before use; GetToastAsync and
        /// PostFeedbackAsync append '?' and the caller's parameter directly to them.
        /// </summary>
        private static string _urlToast;
        /// <summary>
        /// 发送反馈Url地址
        /// </summary>
        private static string _urlFeedback;

        /// <summary>
        /// Used only by GetTranslationField, which posts a fixed locale body to it.
        /// </summary>
        private static string _urlTransField;

        #region properties

        /// <summary>
        /// Sent three ways: as a Bearer Authorization header by most methods, as a tokenCUI header
        /// by GetToastAsync and PostFeedbackAsync, and as a form field by GetWebpagePaymentAddress.
        /// </summary>
        public static string CuiToken { get; set; }
        /// <summary>
        /// Set from SetLanguage's endpoint argument and sent as the locale query value by
        /// GetTranslationLanguages.
        /// </summary>
        public static string Endpoint { get; set; }
        /// <summary>
        /// Set from SetLanguage's language argument and inserted into the JSON body of
        /// GetAccountInformationAsync.
        /// </summary>
        public static string Language { get; set; }

        #endregion

        /// <summary>
        /// Must run before the guarded requests can do anything, since it fills the URL fields
        /// unless a Load method is called directly. serverType is compared ignoring case: "pvt",
        /// "QA" or "Dev" select the pvt table, and anything else, including an empty string,
        /// selects the production table. A null serverType throws NullReferenceException at the
        /// first Equals call, after Endpoint and Language have already been assigned.
        /// </summary>
        public static void SetLanguage(string endpoint, string language, string serverType)
        {
            Endpoint = endpoint;
            Language = language;

            if (serverType.Equals("pvt", StringComparison.OrdinalIgnoreCase) ||
                serverType.Equals("qa", StringComparison.OrdinalIgnoreCase) ||
                serverType.Equals("dev", StringComparison.OrdinalIgnoreCase))
            {
                LoadUrlAliPvt();
            }
            else
            {
                LoadUrlAliPrd();
            }
        }

        #region urls

        /// <summary>
        /// Overwrites all ten URL fields with the production set, so switching back from the pvt
        /// set leaves no stale entry behind.
        /// </summary>
        public static void LoadUrlAliPrd()
        {
            _urlVoiceToTextConfig = "https://cuiapi.example/setting/v2.0/lang/config";
            _urlAccountInfo = "https://cuiapi.example/fusionservice/bsi/v1.0/accountInfo/v2.0";
            _urlCodeCharge = "https://cuiapi.example/fusionservice/coderedeem/v1.0";
            _urlWebpagePurchase = "https://smart.example/audioservice/ide/getPayURLById";

            _urlStoreAdAccessToken = "https://cuiapi.example/fusionservice/translatorpay/v1.2/mscollectiontoken";
            _urlStorePurchaseCharge = "https://cuiapi.example/fusionservice/translatorpay/v1.2/";
            _urlStorePurchaseFulfill = "https://cuiapi.example/fusionservice/translatorpay/v1.2/querymsorders";
            _urlTransField = "https://cuiapi.example/fusionservice/translation/verticalfield/v1.0/";
            _urlToast = "https://smart.example/audioservice/lvaauth/getNotify/";
            _urlFeedback = "https://smart.example/audioservice/lvaauth/feedback";
        }

        /// <summary>
        /// Assigns the same ten fields as LoadUrlAliPrd with the pvt values; being public, it can
        /// also be called directly to switch tables without touching Endpoint or Language.
        /// </summary>
        public static void LoadUrlAliPvt()
        {
            _urlVoiceToTextConfig = "https://pvtcuiapi.example/setting/v2.0/lang/config";
            _urlAccountInfo = "https://pvtcuiapi.example/fusionservice/bsi/v1.0/accountInfo/v2.0";
            _urlCodeCharge = "https://pvtcuiapi.example/fusionservice/coderedeem/v1.0";
            _urlWebpagePurchase = "https://cmsdev.example/musicSearch/ide/getPayURLById";

            _urlStoreAdAccessToken = "https://pvtcuiapi.example/fusionservice/translatorpay/v1.2/mscollectiontoken";
            _urlStorePurchaseCharge = "https://pvtcuiapi.example/fusionservice/translatorpay/v1.2/";
            _urlStorePurchaseFulfill = "https://pvtcuiapi.example/fusionservice/translatorpay/v1.2/querymsorders";
            _urlTransField = "https://pvtcuiapi.example/fusionservice/translation/verticalfield/v1.0/";
            _urlToast = "https://cmsdev.example/musicSearch/lvaauth/getNotify/";
            _urlFeedback = "https://cmsdev.example/musicSearch/lvaauth/feedback";
        }

        #endregion

        /// <summary>
        /// GET variant of the account query: it sends no body, so Language plays no part, unlike
        /// GetAccountInformationAsync, which POSTs to the same URL. Returns the raw response text,
        /// or null when the URL or token is blank or any step throws.
        /// </summary>
        public static async Task<string> GetAccountInformationV1()
        {
            if (string.IsNullOrWhiteSpace(_urlAccountInfo) || string.IsNullOrWhiteSpace(CuiToken)) return null;

            string respString = null;
            // The blocking HttpWebRequest calls run on a thread-pool thread; respString is
            // captured by the lambda and read only after the await completes, so the caller sees
            // its final value.
            await Task.Run(() =>
            {
                try
                {
                    var myRequest = (HttpWebRequest)WebRequest.Create(_urlAccountInfo);
                    myRequest.Method = "GET";
                    myRequest.ContentType = "application/json;charset=UTF-8";
                    myRequest.Headers.Add("Authorization", "Bearer " + CuiToken);

                    // GetResponse throws WebException for error status codes such as 401 or 500,
                    // so those cases land in the outer catch and yield null rather than the error
                    // body.
                    using (var myResponse = (HttpWebResponse)myRequest.GetResponse())
                    using (var mystream = myResponse.GetResponseStream())
                    using (var sr = new StreamReader(mystream, Encoding.GetEncoding("utf-8")))
                    {
                        // A failure while reading is logged here and not rethrown, so respString
                        // stays null and execution continues to the Info log below.
                        try
                        {
                            respString = sr.ReadToEnd();
                        }
                        catch (Exception e)
                        {
                            Logger.Instance.Error(nameof(CuiRequestAgent), nameof(GetAccountInformationV1), "Failed for " + e.Message);
                        }
                        finally
                        {
                            // These explicit Close and Dispose calls run first; the using
                            // statements then dispose the same objects again when their blocks
                            // exit.
                            myResponse.Close();
                            myResponse.Dispose();
                            sr.Close();
                            sr.Dispose();
                            mystream.Close();
                            mystream.Dispose();
                        }
                    }
                    // Passes the full response text to the Info log, or null when reading failed.
                    Logger.Instance.Info(nameof(CuiRequestAgent), nameof(GetAccountInformationV1), respString);
                }
                catch (Exception ex)
                {
                    // Forces null even if the exception came after the body was read, such as from
                    // the Info log call, so the caller never gets a value from a failed run.
                    respString = null;
                    Logger.Instance.Error(nameof(CuiRequestAgent), nameof(GetAccountInformationV1), ex.Message);
                }
            });

            return respString;
        }

        /// <summary>
        /// Get server side account information.
        /// </summary>
        /// <returns></returns>
        public static async Task<string> GetAccountInformationAsync()
        {
            if (string.IsNullOrWhiteSpace(_urlAccountInfo) || string.IsNullOrWhiteSpace(CuiToken)) return null;
            string respString = null;
            await Task.Run(() =>
            {
                try
                {
                    // With Language "en-US" the body is {"language": "en-US"}; a null Language
                    // yields an empty value, because string concatenation treats null as empty.
                    string body = "{\"language\": \"" + Language + "\"}";
                    var myRequest = (HttpWebRequest)WebRequest.Create(_urlAccountInfo);
                    myRequest.Method = "POST";
                    myRequest.ContentType = "application/json;charset=UTF-8";
                    myRequest.Headers.Add("Authorization", "Bearer " + CuiToken);

                    // The writer is flushed and closed in the finally block below before
                    // GetResponse is called, so the whole body has been handed to the request
                    // stream before the response is requested.
                    using (var myStream = myRequest.GetRequestStream())
                    using (var myStreamWriter = new StreamWriter(myStream, Encoding.GetEncoding("utf-8")))
                    {
                        try
                        {
                            // A failed write is only logged; execution still goes on to
                            // GetResponse.
                            myStreamWriter.Write(body);
                        }
                        catch (Exception e)
                        {
                            Logger.Instance.Error(nameof(CuiRequestAgent), "GetAccountInformation",
                                "myStreamWriter write Failed for " + e.Message);
                        }
                        finally
                        {
                            myStreamWriter.Flush();
                            myStreamWriter.Close();
                            myStreamWriter.Dispose();
                        }
                    }

                    {
                        // myResponse is declared outside the using statements, so its Close and
                        // Dispose happen only in the finally block below.
                        var myResponse = (HttpWebResponse)myRequest.GetResponse();

                        using (var mystream = myResponse.GetResponseStream())
                        using (var sr = new StreamReader(mystream, Encoding.GetEncoding("utf-8")))
                        {
                            try
                            {
                                respString = sr.ReadToEnd();
                            }
                            catch (Exception e)
                            {
                                Logger.Instance.Error(nameof(CuiRequestAgent), "GetAccountInformation", "Failed for " + e.Message);
                            }
                            finally
                            {
                                myResponse.Close();
                                myResponse.Dispose();
                                sr.Close();
                                sr.Dispose();
                                mystream.Close();
                                mystream.Dispose();
                            }
                        }

                        Logger.Instance.Info(nameof(CuiRequestAgent), "GetAccountInformation", respString);
                    }
                }
                catch (Exception ex)
                {
                    respString = null;
                    Logger.Instance.Error(nameof(CuiRequestAgent), "GetAccountInformation", ex.Message);
                }
            });
            return respString;
        }

        /// <summary>
        /// Synchronous, unlike the Task-returning methods: the GET and the full read block the
        /// calling thread. Returns the raw configuration text, or null if the URL or token is blank
        /// or any step throws.
        /// </summary>
        public static string GetTranslationLanguages()
        {
            if (string.IsNullOrWhiteSpace(_urlVoiceToTextConfig) || string.IsNullOrWhiteSpace(CuiToken)) return null;
            string strResult = null;
            try
            {
                // With Endpoint "en-US", the query becomes "?client_cap=quatavik_level_1&locale=en-US".
                // The value is appended without URL encoding, so it must not contain '&', '#' or
                // spaces.
                var myRequest =
                    (HttpWebRequest) WebRequest.Create(_urlVoiceToTextConfig+ "?client_cap=quatavik_level_1&locale=" + Endpoint);

                myRequest.Method = "GET";
                myRequest.ContentType = "application/json;charset=UTF-8";
                myRequest.Headers.Add("Authorization", "Bearer " + CuiToken);

                // An error status makes GetResponse throw, which skips the read and ends in the
                // outer catch with a null result.
                var myResponse = (HttpWebResponse)myRequest.GetResponse();

                using (var myStream = myResponse.GetResponseStream())
                using (var sr = new StreamReader(myStream, Encoding.GetEncoding("utf-8")))

                {
                    try
                    {
                        strResult = sr.ReadToEnd();
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.Error(nameof(CuiRequestAgent), nameof(GetTranslationLanguages), "Failed for " + e.Message);
                    }
                    finally
                    {
                        myResponse.Close();
                        myResponse.Dispose();
                        sr.Close();
                        sr.Dispose();
                        myStream.Close();
                        myStream.Dispose();
                    }
                }
                Logger.Instance.Info(nameof(CuiRequestAgent), nameof(GetTranslationLanguages), strResult);
            }
            catch (Exception ex)
            {
                strResult = null;
                Logger.Instance.Error(nameof(CuiRequestAgent), nameof(GetTranslationLanguages), ex.Message);
            }
            return strResult;
        }

        /// <summary>
        /// Also synchronous. The locale in the body is fixed and follows neither Language nor
        /// Endpoint, so every call sends the same body and differs only in the token.
        /// </summary>
        public static string GetTranslationField()
        {
            if (string.IsNullOrWhiteSpace(_urlTransField) || string.IsNullOrWhiteSpace(CuiToken)) return null;

            //JSON body needs data
            string body = "{\"locale\": \"zh-CN\"}";
            string strResult = null;
            try
            {
                var myRequest =
                    (HttpWebRequest) WebRequest.Create(_urlTransField);

                myRequest.Method = "POST";
                myRequest.ContentType = "application/json;charset=UTF-8";
                myRequest.Headers.Add("Authorization", "Bearer " + CuiToken);

                // The request stream comes straight from GetRequestStream and is owned by the
                // writer, which closes it in the finally block before the response is requested.
                using (var myStreamWriter = new StreamWriter(myRequest.GetRequestStream(), Encoding.GetEncoding("utf-8")))
                {
                    try
                    {
                        myStreamWriter.Write(body);
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.Error(nameof(CuiRequestAgent), nameof(GetTranslationField), "myStreamWriter write Failed for " + e.Message);
                    }
                    finally
                    {
                        myStreamWriter.Flush();
                        myStreamWriter.Close();
                        myStreamWriter.Dispose();
                    }
                }

                var myResponse = (HttpWebResponse)myRequest.GetResponse();

                using (var myStream = myResponse.GetResponseStream())
                using (var sr = new StreamReader(myStream, Encoding.GetEncoding("utf-8")))

                {
                    try
                    {
                        strResult = sr.ReadToEnd();
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.Error(nameof(CuiRequestAgent), nameof(GetTranslationField), "Failed for " + e.Message);
                    }
                    finally
                    {
                        myResponse.Close();
                        myResponse.Dispose();
                        sr.Close();
                        sr.Dispose();
                        myStream.Close();
                        myStream.Dispose();
                    }
                }
                Logger.Instance.Info(nameof(CuiRequestAgent), nameof(GetTranslationField), strResult);
            }
            catch (Exception ex)
            {
                strResult = null;
                Logger.Instance.Error(nameof(CuiRequestAgent), nameof(GetTranslationField), ex.Message);
            }

            return strResult;
        }

        /// <summary>
        /// Posts a redemption code and returns the raw response text. With code "AB12" the body is
        /// {"license_code": "AB12"}; a null code gives an empty value. Unlike the account methods,
        /// its outer catch does not reset respString, which is still null unless the failure came
        /// after the body was read.
        /// </summary>
        public static async Task<string> ChargebyCode(string code)
        {
            if (string.IsNullOrWhiteSpace(_urlCodeCharge) || string.IsNullOrWhiteSpace(CuiToken)) return null;
            string respString = null;
            await Task.Run(() =>
            {
                string body = "{\"license_code\": \"" + code + "\"}";
                try
                {
                    var myRequest =
                        (HttpWebRequest)WebRequest.Create(_urlCodeCharge);
                    myRequest.Method = "POST";
                    myRequest.ContentType = "application/json;charset=UTF-8";
                    myRequest.Headers.Add("Authorization", "Bearer " + CuiToken);

                    using (var myStreamWriter = new StreamWriter(myRequest.GetRequestStream(), Encoding.GetEncoding("utf-8")))
                    {
                        try
                        {
                            myStreamWriter.Write(body);
                        }
                        catch (Exception e)
                        {
                            Logger.Instance.Error(nameof(CuiRequestAgent), nameof(ChargebyCode), "myStreamWriter write Failed for " + e.Message);
                        }
                        finally
                        {
                            myStreamWriter.Flush();
                            myStreamWriter.Close();
                            myStreamWriter.Dispose();
                        }
                    }
                    {
                        var myResponse = (HttpWebResponse)myRequest.GetResponse();

                        using (var myStream = myResponse.GetResponseStream())
                        using (var sr = new StreamReader(myStream, Encoding.GetEncoding("utf-8")))
                        {
                            try
                            {
                                respString = sr.ReadToEnd();
                            }
                            catch (Exception e)
                            {
                                Logger.Instance.Error(nameof(CuiRequestAgent), nameof(ChargebyCode), "Failed for " + e.Message);
                            }
                            finally
                            {
                                myResponse.Close();
                                myResponse.Dispose();
                                sr.Close();
                                sr.Dispose();
                                myStream.Close();
                                myStream.Dispose();
                            }
                        }

                        Logger.Instance.Info(nameof(CuiRequestAgent), nameof(ChargebyCode), " return " + respString);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error(nameof(CuiRequestAgent), nameof(ChargebyCode), ex.Message);
                }
            });
            return respString;
        }

        /// <summary>
        /// Returns only the URL taken from the response JSON, not the raw text. This request sends
        /// no Authorization header; CuiToken travels in the form body instead, next to three values
        /// from EvritraIDManager.
        /// </summary>
        public static async Task<string> GetWebpagePaymentAddress()
        {
            if (string.IsNullOrWhiteSpace(_urlWebpagePurchase) || string.IsNullOrWhiteSpace(CuiToken)) return null;

            string webUrl = null;
            await Task.Run(() =>
            {
                try
                {
                    // Builds the form body by plain concatenation in the order evritraUsername,
                    // evritraId, cuiToken, evritraToken; for user name "u1", ID "7", CuiToken "c"
                    // and token "t" it becomes
                    // evritraUsername=u1&evritraId=7&cuiToken=c&evritraToken=t.
                    string body = "evritraUsername=" + EvritraIDManager.Instance.GetUserName() +
                                  "&evritraId=" + EvritraIDManager.Instance.GetUserID() +
                                  "&cuiToken=" + CuiToken +
                                  "&evritraToken=" + EvritraIDManager.Instance.GetToken();
                    var myRequest = (HttpWebRequest)WebRequest.Create(_urlWebpagePurchase);
                    myRequest.Method = "POST";
                    myRequest.ContentType = "application/x-www-form-urlencoded";

                    var sendBytes = Encoding.UTF8.GetBytes(body);
                    // The bytes go straight to the request stream without a StreamWriter, so the
                    // UTF-8 encoding comes from GetBytes above.
                    myRequest.GetRequestStream().Write(sendBytes, 0, sendBytes.Length);

                    var myResponse = (HttpWebResponse)myRequest.GetResponse();
                    // Starts as an empty string, so a read failure leaves it empty, the
                    // IsNullOrWhiteSpace check skips parsing and webUrl stays null.
                    var respString = "";

                    using (var myStream = myResponse.GetResponseStream())
                    using (var sr = new StreamReader(myStream, Encoding.GetEncoding("utf-8")))
                    {
                        try
                        {
                            respString = sr.ReadToEnd();
                        }
                        catch (Exception e)
                        {
                            Logger.Instance.Error(nameof(CuiRequestAgent), nameof(GetWebpagePaymentAddress), "Failed for " + e.Message);
                        }
                        finally
                        {
                            myResponse.Close();
                            myResponse.Dispose();
                            sr.Close();
                            sr.Dispose();
                            myStream.Close();
                            myStream.Dispose();
                        }
                    }
                    Logger.Instance.Info(nameof(CuiRequestAgent), nameof(GetWebpagePaymentAddress), " response " + respString);

                    if (!string.IsNullOrWhiteSpace(respString))
                    {
                        var jsonObject = JObject.Parse(respString);
                        // For {"res":{"url":"X"}} this yields "X". If "res" is missing, the
                        // null-conditional chain yields null; if "res" exists without "url",
                        // ToString is called on null and the NullReferenceException is caught
                        // below, so webUrl stays null. Invalid JSON also throws from Parse into
                        // the same catch.
                        webUrl = jsonObject?["res"]?["url"].ToString();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error(nameof(CuiRequestAgent), nameof(GetWebpagePaymentAddress), ex.Message);
                }
            });
            return webUrl;
        }

        /// <summary>
        /// GET with no body that returns the raw token response, or null on a blank URL or token or
        /// any exception.
        /// </summary>
        public static async Task<string> GetADAccessToken()
        {
            if (string.IsNullOrWhiteSpace(_urlStoreAdAccessToken) || string.IsNullOrWhiteSpace(CuiToken)) return null;

            string respString = null;
            await Task.Run(() =>
            {
                try
                {
                    var myRequest = (HttpWebRequest)WebRequest.Create(_urlStoreAdAccessToken);
                    myRequest.Method = "GET";
                    myRequest.ContentType = "application/json;charset=UTF-8";
                    myRequest.Headers.Add("Authorization", "Bearer " + CuiToken);

                    var myResponse = (HttpWebResponse)myRequest.GetResponse();

                    using (var mystream = myResponse.GetResponseStream())
                    using (var sr = new StreamReader(mystream, Encoding.GetEncoding("utf-8")))
                    {
                        try
                        {
                            respString = sr.ReadToEnd();
                        }
                        catch (Exception e)
                        {
                            Logger.Instance.Error(nameof(CuiRequestAgent), nameof(GetADAccessToken), "Failed for " + e.Message);
                        }
                        finally
                        {
                            myResponse.Close();
                            myResponse.Dispose();
                            sr.Close();
                            sr.Dispose();
                            mystream.Close();
                            mystream.Dispose();
                        }
                    }
                    // Logs only whether the response was empty, not its content, unlike the other
                    // methods, which log the full response text.
                    Logger.Instance.Info(nameof(CuiRequestAgent), nameof(GetADAccessToken),
                        string.IsNullOrEmpty(respString) ? "empty response" : "token response received");
                }
                catch (Exception ex)
                {
                    respString = null;
                    Logger.Instance.Error(nameof(CuiRequestAgent), nameof(GetADAccessToken), ex.Message);
                }
            });

            return respString;
        }

        /// <summary>
        /// data is sent verbatim as the JSON body, so the caller must pass already-serialized JSON;
        /// nothing here checks or reshapes it. Its log entries use the label "PurchasePostRequest"
        /// instead of the method name.
        /// </summary>
        public static async Task<string> RequestPurchaseCharge(string data)
        {
            if (string.IsNullOrWhiteSpace(_urlStorePurchaseCharge) || string.IsNullOrWhiteSpace(CuiToken)) return null;

            string respString = null;
            await Task.Run(() =>
            {
                string body = data;
                try
                {
                    var myRequest = (HttpWebRequest)WebRequest.Create(_urlStorePurchaseCharge);
                    myRequest.Method = "POST";
                    myRequest.ContentType = "application/json;charset=UTF-8";
                    myRequest.Headers.Add("Authorization", "Bearer " + CuiToken);

                    using (var myStreamWriter = new StreamWriter(myRequest.GetRequestStream(), Encoding.GetEncoding("utf-8")))
                    {
                        try
                        {
                            myStreamWriter.Write(body);
                        }
                        catch (Exception e)
                        {
                            Logger.Instance.Error(nameof(CuiRequestAgent), nameof(RequestPurchaseCharge), "myStreamWriter write Failed for " + e.Message);
                        }
                        finally
                        {
                            myStreamWriter.Flush();
                            myStreamWriter.Close();
                            myStreamWriter.Dispose();
                        }
                    }

                    {
                        var myResponse = (HttpWebResponse)myRequest.GetResponse();

                        using (var myStream = myResponse.GetResponseStream())
                        using (var sr = new StreamReader(myStream, Encoding.GetEncoding("utf-8")))
                        {
                            try
                            {
                                respString = sr.ReadToEnd();
                            }
                            catch (Exception e)
                            {
                                Logger.Instance.Error(nameof(CuiRequestAgent), nameof(RequestPurchaseCharge), "Failed for " + e.Message);
                            }
                            finally
                            {
                                myResponse.Close();
                                myResponse.Dispose();
                                sr.Close();
                                sr.Dispose();
                                myStream.Close();
                                myStream.Dispose();
                            }
                        }

                        Logger.Instance.Info(nameof(CuiRequestAgent), "PurchasePostRequest", respString);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error(nameof(CuiRequestAgent), "PurchasePostRequest", ex.Message);
                }
            });
            return respString;
        }

        /// <summary>
        /// Same POST-and-read flow as RequestPurchaseCharge against the fulfilment URL, again
        /// sending data unchanged as the JSON body and returning the raw response text.
        /// </summary>
        public static async Task<string> QueryAndFulfillAddon(string data)
        {
            // The only guard in this class that logs before returning null, so an unset URL or
            // token shows up in the log here.
            if (string.IsNullOrWhiteSpace(_urlStorePurchaseFulfill) || string.IsNullOrWhiteSpace(CuiToken))
            {
                Logger.Instance.Error(nameof(CuiRequestAgent), nameof(QueryAndFulfillAddon), "url or token is empty");
                return null;
            }

            string respString = null;
            await Task.Run(() =>
            {
                string body = data;
                try
                {
                    var myRequest = (HttpWebRequest)WebRequest.Create(_urlStorePurchaseFulfill);
                    myRequest.Method = "POST";
                    myRequest.ContentType = "application/json;charset=UTF-8";
                    myRequest.Headers.Add("Authorization", "Bearer " + CuiToken);

                    using (var myStreamWriter = new StreamWriter(myRequest.GetRequestStream(), Encoding.GetEncoding("utf-8")))
                    {
                        try
                        {
                            myStreamWriter.Write(body);
                        }
                        catch (Exception e)
                        {
                            Logger.Instance.Error(nameof(CuiRequestAgent), nameof(QueryAndFulfillAddon), "myStreamWriter write Failed for " + e.Message);
                        }
                        finally
                        {
                            myStreamWriter.Flush();
                            myStreamWriter.Close();
                            myStreamWriter.Dispose();
                        }
                    }

                    {
                        var myResponse = (HttpWebResponse)myRequest.GetResponse();

                        using (var myStream = myResponse.GetResponseStream())
                        using (var sr = new StreamReader(myStream, Encoding.GetEncoding("utf-8")))
                        {
                            try
                            {
                                respString = sr.ReadToEnd();
                            }
                            catch (Exception e)
                            {
                                Logger.Instance.Error(nameof(CuiRequestAgent), nameof(QueryAndFulfillAddon), "Failed for " + e.Message);
                            }
                            finally
                            {
                                myResponse.Close();
                                myResponse.Dispose();
                                sr.Close();
                                sr.Dispose();
                                myStream.Close();
                                myStream.Dispose();
                            }
                        }
                        Logger.Instance.Info(nameof(CuiRequestAgent), nameof(QueryAndFulfillAddon), respString);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.Error(nameof(CuiRequestAgent), nameof(QueryAndFulfillAddon), ex.Message);
                }
            });
            return respString;
        }

        /// <summary>
        /// Hands the request to HttpRequest instead of HttpWebRequest and returns its HttpResult
        /// rather than a string. There is no blank check on the URL or token, so the call goes
        /// ahead even when SetLanguage has not run.
        /// </summary>
        public static async Task<HttpResult> GetToastAsync(string parameter)
        {
            // parameter is appended raw as the query string: for "a=1&b=2" the URL becomes the
            // toast URL followed by "?a=1&b=2", and with a null _urlToast it is just "?a=1&b=2".
            // Any encoding of the values is left to the caller.
            var url = _urlToast + "?" + parameter;
            // The token goes in a header named tokenCUI, not in a Bearer Authorization header as
            // in the HttpWebRequest methods.
            var headerContent = new Dictionary<string, string> { { "tokenCUI", CuiToken } };
            var request = new HttpRequest(url, headerContent);
            return await request.GetRequestAsync();
        }

        /// <summary>
        /// Passes the byte buffers and paths to HttpRequest.UploadFilesRequestAsync, using the same
        /// raw query and tokenCUI header scheme as GetToastAsync; how the two lists are combined is
        /// decided by that call.
        /// </summary>
        public static async Task<HttpResult> PostFeedbackAsync(string parameter, List<byte[]> buffers, List<string> paths)
        {
            var url = _urlFeedback + "?" + parameter;
            var headerContent = new Dictionary<string, string> { { "tokenCUI", CuiToken } };
            var request = new HttpRequest(url, headerContent);
            return await request.UploadFilesRequestAsync(buffers, paths);
        }
    }
}
