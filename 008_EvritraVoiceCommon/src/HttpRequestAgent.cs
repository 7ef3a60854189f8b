/*
 * Static gateway for the client's HTTP calls to the remote service. It keeps endpoint URLs and
 * session values in static fields, gets access tokens and calls the account, configuration,
 * purchase, feedback, summary and speaker endpoints. SetLanguage has to run first: it fills
 * Endpoint, Language and AppVersion and, through LoadUrlAli, every URL field, and until then the
 * guarded methods return null without sending anything. Each token method first fetches a one-time
 * nonce with GetCsrfToken, posts with it, returns the access token and reports its outcome through
 * a ref errcode. Most other methods need CuiToken, which is only read here, and return the raw
 * response body, or null on failure.
 */
using Evritra.Voice.Common.Http;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

namespace Evritra.Voice.Common
{
    /// <summary>
    /// All members are static, so the URLs, CuiToken, LID and CertSymbols are shared process-wide
    /// by every caller. The synchronous token methods block on their tasks. The async methods
    /// either await HttpClient or push blocking HttpWebRequest work onto the thread pool with
    /// Task.Run.
    /// </summary>
    public class HttpRequestAgent
    {
        //产品ID：线上系统生成的ID
        private const string PRODUCT_ID = "YOUR_PRODUCT_ID";

        //客户端通讯秘钥：线上系统生成的key，用来做通讯校验
        private const string CLIENT_KEY = "YOUR_CLIENT_KEY";

        //系统realm分配：由CUI与LenovoID通过邮件进行确认
        private const string LENOVOID_REALM = "pcassistant.example";

        //调用LenovoID的ticket
        private static string _lid;

        //VSI服务器地址
        public static string VsiServer;

        //获取CSRF nonce的URL地址
        private static string _urlCsf;

        //授权认证URL
        private static string _urlAuthority;

        //匿名认证URL
        private static string _urlAnonymous;

        //验证刷新token的URL
        private static string _urlRefresh;

        //注销 + URL
        private static string _urlUnauthority;

        //获取cui存储账户信息
        private static string _urlAccountInfo;

        //获取语音配置URL
        private static string _urlVttConfig;

        //刷码URL
        private static string _urlCodeCharge;

        //充值服务网页版URL
        private static string _urlWebpagePurchase;

        //MS Store AccessToken的URL
        private static string _urlStoreAdAccessToken;

        //TST购买下单的URL
        private static string _urlStorePurchaseCharge;

        //TST 购买履约的URL
        private static string _urlStorePurchaseFulfill;

        //查询公告弹窗的URL
        private static string _urlToast;

        //反馈URL
        private static string _urlFeedback;

        //TST垂直字段
        private static string _urlTransField;

        //TST摘要
        private static string _urlSummary;

        // TST获取音响状态
        private static string _urlSpeakerStatus;

        /// <summary>
        /// Raised by the LID setter every time a non-empty value is assigned, including a repeat of
        /// the current value. Handlers run synchronously on the thread doing the assignment.
        /// Assigning null or empty stores the value without raising it.
        /// </summary>
        public static Action LIDAuthorized;

        /// <summary>
        /// Stores the ticket in _lid. The token methods below take their ticket as a parameter, so
        /// setting this property does not change what they send.
        /// </summary>
        public static string LID
        {
            get
            {
                return _lid;
            }
            set
            {
                // The value is stored before the event fires, so a handler that reads LID sees the
                // new ticket rather than the old one.
                _lid = value;
                if (!string.IsNullOrEmpty(_lid))
                {
                    // The null-conditional call skips the raise when no handler is attached, so
                    // assigning LID never throws for lack of subscribers.
                    LIDAuthorized?.Invoke();
                }
            }
        }

        /// <summary>
        /// Session credential. Most request methods send it as a Bearer Authorization header, while
        /// the payment-page V2, toast and feedback calls send it in a tokenCUI header. Most methods
        /// check it for null or whitespace before sending; the toast and feedback calls do not.
        /// </summary>
        public static string CuiToken { set; get; }

        /// <summary>
        /// GetVTTConfig sends this value as its locale query value, so it has to be in a form that
        /// endpoint accepts as a locale.
        /// </summary>
        public static string Endpoint { set; get; }

        /// <summary>
        /// Sent as the language field of the account-info body and appended to the code-redeem URL
        /// in ChargebyCode.
        /// </summary>
        public static string Language { set; get; }

        /// <summary>
        /// Four-part version text built in SetLanguage and sent as client_sw_ver inside device_info
        /// of each token request. It stays null until SetLanguage has run.
        /// </summary>
        public static string AppVersion { set; get; }

        /// <summary>
        /// Initialization entry point, to be called before any request method. It stores the two
        /// strings, derives AppVersion, loads every URL and appends five fixed entries to
        /// CertSymbols. The list is appended to, not replaced, so each further call adds the same
        /// five entries again.
        /// </summary>
        public static void SetLanguage(string endpoint, string language)
        {
            Endpoint = endpoint;
            Language = language;
            // This needs a managed entry assembly. If GetEntryAssembly returns null, as it can in
            // some hosting setups, the GetName call throws and none of the later steps here run.
            var version = Assembly.GetEntryAssembly().GetName().Version;
            AppVersion = string.Format("{0}.{1}.{2}.{3}", version.Major, version.Minor, version.Build, version.Revision);

            // Before this call every URL field is null, and the guarded methods below treat that
            // as "not configured" and return null.
            LoadUrlAli();

           // 2022年 二级证书
           CertSymbols.Add("35B9C7E13FDF9125575C7AC39DE76D0C60D00345");  
           // The entries are kept exactly as written, upper and lower case mixed, and nothing here
           // normalises them.
           CertSymbols.Add("a9236fe929e2a836b1e0fae14171b500fe30eccd");  
           // 2019年 根证书
           CertSymbols.Add("bef5bd555dc700cc3b3a0d43a2ddb25a169a14b0");  
           CertSymbols.Add("83a38ab89685c71c9f6e051bcee7d67be4a75c19");  
           // 2023年 根证书
           CertSymbols.Add("71d28ab51e02e3bb4c6535d33d90a8be166f4bef");  

        }

        /// <summary>
        /// Fixed value; it does not depend on any field or on LoadUrlAli.
        /// </summary>
        public static string ServerType
        {
            get
            {
                return "prd"; //发布环境更改获取权限的授权认证URL
            }
        }

        /// <summary>
        /// Assigns every endpoint URL at once. Some values are prefixes that callers extend: the
        /// code-redeem URL ends with a query key that ChargebyCode completes with Language, the
        /// feedback URL ends with a slash that the feedback methods follow with a path segment, and
        /// the toast URL ends with a slash that GetToastAsync follows with "?" and its parameter.
        /// </summary>
        public static void LoadUrlAli()
        {
            // Public and assigned only here, so any code reading VsiServer before SetLanguage gets
            // null.
            VsiServer = "https://cui.example:443";

            //获取CSRF nonce的URL地址
            _urlCsf = "https://cuiauth.example:443/auth/v2/nonce";

            //授权认证URL
            _urlAuthority = "https://cuiauth.example:443/auth/v2/token";

            //匿名认证URL
            _urlAnonymous = "https://cuiauth.example:443/auth/v2/simpletoken";

            //验证刷新token的URL
            _urlRefresh = "https://cuiauth.example:443/auth/v2/refresh";

            //注销 + URL
            _urlUnauthority = "https://cuiauth.example:443/auth/v2/logout";

            //获取vva语音配置URL
            _urlVttConfig = "https://cuiapi.example/setting/v2.0/lang/config";

            //获取cui存储账户信息URL
            _urlAccountInfo = "https://cuiapi.example/fusionservice/bsi/v1.0/accountInfo/v2.0";

            //刷码URL
            _urlCodeCharge = "https://cuiapi.example/fusionservice/coderedeem/v2.0?language=";

            //充值服务网页版URL
            _urlWebpagePurchase = "https://smart.example/audioservice/lvaauth/getStoreURL";

            //MS Store AccessToken的URL
            _urlStoreAdAccessToken = "https://cuiapi.example/fusionservice/translatorpay/v1.2/mscollectiontoken";

            //TST购买下单的URL
            _urlStorePurchaseCharge = "https://cuiapi.example/fusionservice/translatorpay/v1.2/";

            //TST 购买履约的URL
            _urlStorePurchaseFulfill = "https://cuiapi.example/fusionservice/translatorpay/v1.2/querymsorders";

            //TST专业云翻译字段
            _urlTransField = "https://cuiapi.example/fusionservice/translation/verticalfield/v1.0/";

            //查询公告弹窗URL
            _urlToast = "https://smart.example/audioservice/lvaauth/getNotify/";

            //反馈URL
            _urlFeedback = "https://smart.example/audioservice/lvaauth/";

            //TST摘要URL
            _urlSummary = "https://cuiapi.example/coss/summary/v3.0 ";

            //TST获取音响状态URL
            _urlSpeakerStatus = "https://pvtcuiapi.example/setting/v1.0/config/speakerstatus";
        }
        /// <summary>
        /// Accepts a server certificate only when the platform's own checks reported no error, so
        /// it admits what default validation would. Only GetAccessTokenLid installs it, on its
        /// HttpClientHandler.
        /// </summary>
        public static bool CertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // SslPolicyErrors is a flags value, so any single reported problem, such as a name
            // mismatch or an untrusted chain, makes this false and fails the handshake.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Gets the nonce that each token request sends in its csrf_token header. It returns the
        /// response's data value only when the HTTP status is a success and the JSON code is 0.
        /// errcode leaves as -1 for transport, status or parse failures, as the server's code when
        /// one was read, or as 60 when the failure is a certificate authentication error.
        /// </summary>
        private static string GetCsrfToken(ref int errcode)
        {
            try
            {
                // Starts pessimistic, so every early fall-through below reports -1 unless a server
                // code or the certificate case overwrites it.
                errcode = -1;
                // A fresh client per call with default certificate validation; nothing here
                // installs CertificateValidationCallback.
                var httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Add("Accept", "application/json;charset=UTF-8");
                var request = httpClient.GetAsync(_urlCsf);
                // Wait blocks the calling thread. A failed request surfaces as an
                // AggregateException wrapping the real error, which is why the catch below digs
                // through nested InnerException levels.
                request.Wait();
                if (request.Result.IsSuccessStatusCode)
                {
                    var result = request.Result.Content.ReadAsStringAsync();
                    result.Wait();
                    string vstrResponseData = result.Result;
                    if (vstrResponseData != null)
                    {
                        // JObject.Parse throws on a body that is not a JSON object, for example an
                        // array or HTML; the catch then leaves errcode at -1.
                        JObject respObj = JObject.Parse(vstrResponseData);
                        if (respObj != null && respObj["code"] != null)
                        {
                            // The cast throws if code is not convertible to an integer, which
                            // again lands in the catch with errcode still -1.
                            errcode = (int)respObj["code"];
                            // A non-zero server code stays in errcode so the token methods, which
                            // return on any non-zero value, pass the server's reason back to their
                            // callers.
                            if (errcode == 0 && respObj["data"] != null)
                            {
                                Logger.Instance.Info("CuiRequestAgent", "GetCsrfToken", string.Format("return {0}", respObj["data"]));
                                // For a JSON string the token's ToString gives the bare text
                                // without quotes; for an object it would give JSON text.
                                return respObj["data"].ToString();
                            }
                        }
                    }
                }

                Logger.Instance.Warn("CuiRequestAgent", "GetCsrfToken", " failed");
            }
            catch (Exception e)
            {
                // Only an authentication exception exactly three InnerException levels down is
                // reported as 60. One at any other depth leaves errcode at -1 like any other
                // transport failure.
                if (e.InnerException?.InnerException?.InnerException is System.Security.Authentication.AuthenticationException)
                {
                    errcode = 60;  //证书错误
                }
                Logger.Instance.Error("CuiRequestAgent", "GetCsrfToken", e.Message);
            }

            return null;
        }

        /// <summary>
        /// 获取maasToken
        /// </summary>
        /// <param name="ticketEvritraId"></param>
        /// <returns></returns>
        public static string GetAccessTokenLid(string ticketEvritraId, string ticketid, ref string refreshToken, ref int expireTime, ref int errcode)
        {
            // Only ticketid is required. ticketEvritraId is not used by this method.
            if (string.IsNullOrEmpty(ticketid))
            {
                // A missing ticket fails locally with -1 before any network traffic, so no nonce
                // is requested.
                errcode = -1;
                return null;
            }

            // Every call costs one extra round trip for a fresh nonce. On failure errcode is
            // passed back unchanged from GetCsrfToken, so the caller can see 60 or the server's
            // code from the nonce step.
            string csrfToken=GetCsrfToken(ref errcode);
            if (0 != errcode || string.IsNullOrEmpty(csrfToken))
            {
                // Also covers code 0 with an empty data value, in which case errcode stays 0 while
                // the method returns null.
                return null;
            }

            try
            {
                // Reset here so a later failure does not report the nonce step's 0 as success.
                errcode = -1;
                // The body is built by plain concatenation, so every inserted value, including the
                // ticket and device fields, must be free of double quotes and backslashes for the
                // result to stay valid JSON. It yields product_id, client_key, a device_info
                // object with seven fields and an id-info object holding the ticket and realm.
                string vstrRequestData = "{\"product_id\" : \"" + PRODUCT_ID + "\",\"client_key\": \"" + CLIENT_KEY + "\",";
                vstrRequestData += "\"device_info\":{\"vendor\":\"" + NativeWrapper.DeviceVendor + "\",\"mac\":\""
                                   + NativeWrapper.MacAddress + "\",\"sn\":\"" + NativeWrapper.DeviceSN
                                   + "\",\"hw_model\":\"" + NativeWrapper.ModelName + "\",\"client_sw_ver\":\"" + AppVersion
                                   + "\",\"device_id\":\"" + NativeWrapper.DeviceUUID + "\",\"client_channel\":\"" 
                                   + ClientConfigManager.Instance.ClientChannel + "\"},";
                vstrRequestData += "\"evritra_id_info\":{\"ticket\":\"" + ticketid + "\",\"realm\":\"" + LENOVOID_REALM + "\"} }";
                // Only a marker is logged, not the body, which carries the ticket and client key.
                Logger.Instance.Info("HttpRequestAgent", "GetAccessTokenLid", "Request parameter prepared");

                // This is the only request in the class whose handler carries
                // CertificateValidationCallback; the SSO, anonymous and refresh variants use
                // default validation.
                var httpClient = new HttpClient(new HttpClientHandler { ServerCertificateCustomValidationCallback = CertificateValidationCallback });
                // The nonce goes in a header named csrf_token. Each call builds its own client, so
                // the header never carries over to another request.
                httpClient.DefaultRequestHeaders.Add("csrf_token", csrfToken);
                httpClient.DefaultRequestHeaders.Add("Accept", "application/json;charset=UTF-8");
                HttpContent httpContent = new StringContent(vstrRequestData);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                // Same endpoint as GetAccessTokenSso; only the body shape tells the server which
                // sign-in kind is meant.
                var request = httpClient.PostAsync(_urlAuthority, httpContent);
                request.Wait();
                // A non-success status skips parsing and falls to the warning below with errcode
                // still -1.
                if (request.Result.IsSuccessStatusCode)
                {
                    var result = request.Result.Content.ReadAsStringAsync();
                    result.Wait();
                    string vstrResponseData = result.Result;
                    Logger.Instance.Debug("CuiRequestAgent", "GetAccessTokenLid", " response received");

                    if (vstrResponseData != null)
                    {
                        JObject resObj = JObject.Parse(vstrResponseData);
                        if (resObj != null && resObj["code"] != null)
                        {
                            // From here errcode is the server's code, so a non-zero value reaches
                            // the caller unchanged.
                            errcode = (int)resObj["code"];
                            if (0 == errcode && resObj["data"] != null)
                            {
                                // refresh_token and expire_in are optional. When absent, the
                                // caller's ref values are left exactly as passed in. Both are
                                // written before access_token is checked, so a code-0 response
                                // without a token still updates them while the method returns
                                // null.
                                if (resObj["data"]["refresh_token"] != null)
                                {
                                    refreshToken = resObj["data"]["refresh_token"].ToString();
                                }

                                if (resObj["data"]["expire_in"] != null)
                                {
                                    string expire = resObj["data"]["expire_in"].ToString();
                                    if (!string.IsNullOrEmpty(expire))
                                    {
                                        // A number token's ToString gives its digits, so expire_in
                                        // 7200 becomes 7200. A value that int.Parse rejects, such
                                        // as "7200.5", throws into the catch after errcode was
                                        // already set to 0, so the caller gets null with errcode
                                        // 0.
                                        expireTime = int.Parse(expire);
                                        Logger.Instance.Info("CuiRequestAgent", "GetAccessTokenLid", string.Format("expire timer is {0}", expireTime));
                                    }
                                }

                                if (resObj["data"]["access_token"] != null)
                                {
                                    string accessToken = resObj["data"]["access_token"].ToString();
                                    Logger.Instance.Info("CuiRequestAgent", "GetAccessTokenLid", "access token received");
                                    // The only success exit. On this path errcode is 0 and
                                    // refreshToken and expireTime hold whatever the response
                                    // supplied.
                                    return accessToken;
                                }
                            }
                        }

                    }
                }

                // Reached on a non-success status, a non-zero code, a missing data object or a
                // missing access_token; errcode is then -1 or the server's code.
                Logger.Instance.Warn("CuiRequestAgent", "GetAccessTokenLid", "Can't get access token");
            }
            catch (Exception e)
            {
                Logger.Instance.Error("CuiRequestAgent", "GetAccessTokenLid", e.Message);
                // Same three-level check as in GetCsrfToken: only that depth is reported as 60.
                if (e.InnerException?.InnerException?.InnerException is System.Security.Authentication.AuthenticationException)
                {
                    errcode = 60;  //证书错误
                }
            }

            return null;
        }

        /// <summary>
        /// 获取maasToken
        /// </summary>
        /// <param name="ticketEvritraId"></param>
        /// <returns></returns>
        public static string GetAccessTokenSso(string ticketEvritraId, string ticketid, string did, string appId , ref string refreshToken, ref int expireTime, ref int errcode)
        {
            // All four identifiers are required here. Any null or empty one fails with -1 before
            // the nonce is requested.
            if (string.IsNullOrEmpty(ticketEvritraId) || string.IsNullOrEmpty(ticketid) || string.IsNullOrEmpty(did) || string.IsNullOrEmpty(appId))
            {
                errcode = -1;
                return null;
            }

            // Same nonce step and pass-through of errcode as in GetAccessTokenLid.
            string csrfToken = GetCsrfToken(ref errcode);
            if (0 != errcode || string.IsNullOrEmpty(csrfToken))
            {
                return null;
            }

            try
            {
                // Reset so only a parsed server code or the certificate case can replace the
                // failure value.
                errcode = -1;
                string vstrRequestData = "{\"product_id\":\"" + PRODUCT_ID + "\", \"client_key\":\"" + CLIENT_KEY + "\", ";
                // The device id, the app id and the ticket are sent as did, aid and uad.
                // ticketEvritraId is sent as userid.
                vstrRequestData += "\"did\": \"" + did + "\", \"aid\": \"" + appId + "\", ";
                // These values are inserted unescaped, so they must not contain quotes or
                // backslashes. device_info below closes the whole object, and this body has no
                // id-info object.
                vstrRequestData += "\"uad\":\"" + ticketid + "\", \"userid\":\"" + ticketEvritraId + "\", ";
                 vstrRequestData += "\"device_info\":{\"vendor\":\"" + NativeWrapper.DeviceVendor + "\",\"mac\":\""
                                   + NativeWrapper.MacAddress + "\",\"sn\":\"" + NativeWrapper.DeviceSN
                                   + "\",\"hw_model\":\"" + NativeWrapper.ModelName + "\",\"client_sw_ver\":\"" + AppVersion
                                   + "\",\"device_id\":\"" + NativeWrapper.DeviceUUID + "\",\"client_channel\":\"" 
                                   + ClientConfigManager.Instance.ClientChannel + "\"} }";
                // Only a marker is logged; the body holds user and ticket values.
                Logger.Instance.Info("HttpRequestAgent", "GetAccessTokenSso", "Request parameter prepared");

                // Default certificate validation. A TLS failure still shows up as errcode 60
                // through the catch below.
                var httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Add("csrf_token", csrfToken);
                httpClient.DefaultRequestHeaders.Add("Accept", "application/json;charset=UTF-8");
                HttpContent httpContent = new StringContent(vstrRequestData);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var request = httpClient.PostAsync(_urlAuthority, httpContent);
                request.Wait();
                // Same response handling as GetAccessTokenLid: code into errcode, optional
                // refresh_token and expire_in, and access_token as the result.
                if (request.Result.IsSuccessStatusCode)
                {
                    var result = request.Result.Content.ReadAsStringAsync();
                    result.Wait();
                    string vstrResponseData = result.Result;
                    Logger.Instance.Debug("CuiRequestAgent", "GetAccessTokenSso", " response received");

                    if (vstrResponseData != null)
                    {
                        JObject resObj = JObject.Parse(vstrResponseData);
                        if (resObj != null && resObj["code"] != null)
                        {
                            errcode = (int)resObj["code"];
                            if (0 == errcode && resObj["data"] != null)
                            {
                                if (resObj["data"]["refresh_token"] != null)
                                {
                                    refreshToken = resObj["data"]["refresh_token"].ToString();
                                }

                                if (resObj["data"]["expire_in"] != null)
                                {
                                    string expire = resObj["data"]["expire_in"].ToString();
                                    if (!string.IsNullOrEmpty(expire))
                                    {
                                        // A rejected expire_in value throws after errcode became
                                        // 0, so the caller sees null with errcode 0.
                                        expireTime = int.Parse(expire);
                                        Logger.Instance.Info("CuiRequestAgent", "GetAccessTokenSso", string.Format("expire timer is {0}", expireTime));
                                    }
                                }

                                if (resObj["data"]["access_token"] != null)
                                {
                                    string accessToken = resObj["data"]["access_token"].ToString();
                                    Logger.Instance.Info("CuiRequestAgent", "GetAccessTokenSso", "access token received");
                                    return accessToken;
                                }
                            }
                        }

                    }
                }
                // Reached on any non-success status or incomplete response; errcode is -1 or the
                // server's code.
                Logger.Instance.Warn("CuiRequestAgent", "GetAccessTokenSso", "Can't get access token");
            }
            catch (Exception e)
            {
                Logger.Instance.Error("CuiRequestAgent", "GetAccessTokenSso", e.Message);
                // Only the certificate failure at this exact nesting depth maps to 60.
                if (e.InnerException?.InnerException?.InnerException is System.Security.Authentication.AuthenticationException)
                {
                    errcode = 60;  //证书错误
                }
            }

            return null;
        }

        /// <summary>
        /// 获取匿名token
        /// </summary>
        /// <returns></returns>
        public static string GetAccessTokenAnonymous(ref int expireTime, ref int errcode)
        {
            // A nonce failure returns here, before the try block, so the stored anonymous id is
            // left untouched in that case.
            string csrfToken = GetCsrfToken(ref errcode);
            if (0 != errcode || string.IsNullOrEmpty(csrfToken))
            {
                return null;
            }

            try
            {
                // Reset so that failures inside the try report -1 unless the server's code is
                // read.
                errcode = -1;

                //获取原匿名ID
                string aid = ClientConfigManager.Instance.Read("tmp", "aid", "", false);
                // Body shape: product_id, client_key, device_info and anonymous_id. device_info is
                // inserted unescaped, like in the other token methods.
                string vstrRequestData = "{\"product_id\" : \"" + PRODUCT_ID + "\",\"client_key\": \"" + CLIENT_KEY + "\",";
                vstrRequestData += "\"device_info\":{\"vendor\":\"" + NativeWrapper.DeviceVendor + "\",\"mac\":\""
                                   + NativeWrapper.MacAddress + "\",\"sn\":\"" + NativeWrapper.DeviceSN
                                   + "\",\"hw_model\":\"" + NativeWrapper.ModelName + "\",\"client_sw_ver\":\"" + AppVersion
                                   + "\",\"device_id\":\"" + NativeWrapper.DeviceUUID + "\",\"client_channel\":\"" 
                                   + ClientConfigManager.Instance.ClientChannel + "\"},";
                // On a first run, or after a failed call cleared it, the stored id is empty and is
                // sent as an empty string.
                vstrRequestData += "\"anonymous_id\":\"" + aid + "\"}";
                Logger.Instance.Info("HttpRequestAgent", "GetAccessTokenAnonymous", "Request parameter prepared");

                var httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Add("csrf_token", csrfToken);
                httpClient.DefaultRequestHeaders.Add("Accept", "application/json;charset=UTF-8");
                HttpContent httpContent = new StringContent(vstrRequestData);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                // Posts to the anonymous-token endpoint, not the authority endpoint used for
                // signed-in tokens.
                var request = httpClient.PostAsync(_urlAnonymous, httpContent);
                request.Wait();
                if (request.Result.IsSuccessStatusCode)
                {
                    var result = request.Result.Content.ReadAsStringAsync();
                    result.Wait();
                    string vstrResponseData = result.Result;
                    Logger.Instance.Debug("CuiRequestAgent", "GetAccessTokenAnonymous", " response received");

                    if (vstrResponseData != null)
                    {
                        JObject resObj = JObject.Parse(vstrResponseData);
                        if (resObj != null && resObj["code"] != null)
                        {
                            // A non-zero code skips the block below, falls through to the clearing
                            // of the stored id and returns null.
                            errcode = (int)resObj["code"];
                            if (0 == errcode && resObj["data"] != null)
                            {
                                //如果服务端有返回新的匿名ID， 则保存
                                if (resObj["data"]["anonymous_id"] != null)
                                {
                                    string anid = resObj["data"]["anonymous_id"].ToString();
                                    // Writes only when the server's id differs from the one sent,
                                    // so an unchanged id costs no config write.
                                    if (anid != null && !anid.Equals(aid))
                                    {
                                        // Persisted under section tmp, key aid, so the next
                                        // anonymous request sends the same id back to the server.
                                        ClientConfigManager.Instance.Write("tmp", "aid", anid, false);
                                        Logger.Instance.Info("CuiRequestAgent", "GetAccessTokenAnonymous", "refresh anonymous id : " + aid);
                                    }
                                }

                                if (resObj["data"]["expire_in"] != null)
                                {
                                    string expire = resObj["data"]["expire_in"].ToString();
                                    if (!string.IsNullOrEmpty(expire))
                                    {
                                        // A rejected expire_in value throws after errcode became
                                        // 0; the catch then leaves errcode at 0, the stored id is
                                        // cleared below, and null is returned.
                                        expireTime = int.Parse(expire);
                                        Logger.Instance.Info("CuiRequestAgent", "GetAccessTokenAnonymous", string.Format("expire timer is {0}", expireTime));
                                    }
                                }

                                if (resObj["data"]["access_token"] != null)
                                {
                                    string accessToken = resObj["data"]["access_token"].ToString();
                                    Logger.Instance.Info("CuiRequestAgent", "GetAccessTokenAnonymous", "access token received");
                                    // The only exit that keeps the stored id. Every other path
                                    // after the nonce step ends in the clearing below.
                                    return accessToken;
                                }
                            }
                        }

                    }
                }
                // Reached on a non-success status, a non-zero code or a response without
                // access_token.
                Logger.Instance.Warn("CuiRequestAgent", "GetAccessTokenAnonymous", "Can't get access token");
            }
            catch (Exception e)
            {
                Logger.Instance.Error("CuiRequestAgent", "GetAccessTokenAnonymous", e.Message);
                // Same three-level nesting check as the other token methods for reporting 60.
                if (e.InnerException?.InnerException?.InnerException is System.Security.Authentication.AuthenticationException)
                {
                    errcode = 60;  //证书错误
                }
            }
            // Runs after both the warning path and the catch, so any failure after a good nonce
            // empties the stored id and the next call starts with an empty anonymous_id.
            ClientConfigManager.Instance.Write("tmp", "aid", "", false);
            return null;
        }

        /// <summary>
        /// 通过maasToken(Refresh)查询mass access token
        /// </summary>
        /// <param name="refreshToken"></param>
        /// <returns></returns>
        public static string GetAccessTokenRefresh(ref string refreshToken, ref int expireTime, ref int errcode)
        {
            // Same nonce step as the other token methods; its errcode is passed back unchanged
            // when it fails.
            string csrfToken = GetCsrfToken(ref errcode);
            if (0 != errcode || string.IsNullOrEmpty(csrfToken))
            {
                return null;
            }

            try
            {
                errcode = -1;
                // The refresh token is inserted unescaped. A null refresh token concatenates as an
                // empty string and is sent as "refresh_token": "".
                string vstrRequestData = "{\"product_id\" : \"" + PRODUCT_ID + "\",\"client_key\": \"" + CLIENT_KEY + "\", \"refresh_token\": \""
                                            + refreshToken + "\" }";

                var httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Add("csrf_token", csrfToken);
                httpClient.DefaultRequestHeaders.Add("Accept", "application/json;charset=UTF-8");
                HttpContent httpContent = new StringContent(vstrRequestData);
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                // Posts to the refresh endpoint with default certificate validation.
                var request = httpClient.PostAsync(_urlRefresh, httpContent);
                request.Wait();
                if (request.Result.IsSuccessStatusCode)
                {
                    var result = request.Result.Content.ReadAsStringAsync();
                    result.Wait();
                    string vstrResponseData = result.Result;
                    Logger.Instance.Debug("CuiRequestAgent", "GetAccessTokenRefresh", " response received");

                    if (vstrResponseData != null)
                    {
                        JObject resObj = JObject.Parse(vstrResponseData);
                        if (resObj != null && resObj["code"] != null)
                        {
                            // From here errcode carries the server's code, so a rejected refresh
                            // token is reported with the server's value rather than -1.
                            errcode = (int)resObj["code"];
                            if (0 == errcode && resObj["data"] != null)
                            {
                                if (resObj["data"]["refresh_token"] != null)
                                {
                                    // The same ref variable that supplied the request value is
                                    // overwritten, so when the server issues a new refresh token
                                    // the caller's variable holds it on return.
                                    refreshToken = resObj["data"]["refresh_token"].ToString();
                                }

                                if (resObj["data"]["expire_in"] != null)
                                {
                                    string expire = resObj["data"]["expire_in"].ToString();
                                    if (!string.IsNullOrEmpty(expire))
                                    {
                                        // Example: expire_in 3600 gives expireTime 3600. A value
                                        // int.Parse rejects throws after errcode became 0, so the
                                        // caller gets null with errcode 0.
                                        expireTime = int.Parse(expire);
                                        Logger.Instance.Info("CuiRequestAgent", "GetAccessTokenRefresh", string.Format("expire timer is {0}", expireTime));
                                    }
                                }

                                if (resObj["data"]["access_token"] != null)
                                {
                                    string accessToken = resObj["data"]["access_token"].ToString();
                                    Logger.Instance.Info("CuiRequestAgent", "GetAccessTokenRefresh", "access token received");
                                    return accessToken;
                                }
                            }
                        }

                    }
                }
                // Reached on a non-success status, a non-zero code or a response without
                // access_token.
                Logger.Instance.Warn("CuiRequestAgent", "GetAccessTokenRefresh", "Can't get access token");
            }
            catch (Exception e)
            {
                // Only an authentication exception three levels down becomes 60; other failures
                // keep -1 or the server code already read.
                if (e.InnerException?.InnerException?.InnerException is System.Security.Authentication.AuthenticationException)
                {
                    errcode = 60;  //证书错误
                }

                Logger.Instance.Error("CuiRequestAgent", "GetAccessTokenRefresh", e.Message);
            }
            return null;
        }

        /// <summary>
        /// 退出服务器
        /// </summary>
        /// <returns></returns>
        public static async Task UnauthorityToken()
        {
            // Quietly does nothing when URLs are not loaded or there is no session token, so it
            // can be called at any time.
            if (string.IsNullOrWhiteSpace(_urlUnauthority) || string.IsNullOrWhiteSpace(CuiToken))
            {
                return;
            }

            try
            {
                // A fresh client with default validation; the session is identified only by the
                // Bearer header.
                var httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Add("Accept", "application/json;charset=UTF-8");
                httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + CuiToken);

                // Empty body declared as JSON; the server receives no fields, only the
                // Authorization header.
                HttpContent httpContent = new StringContent("");
                httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                // Truly awaited rather than blocked on. Network errors are caught below and only
                // logged, and CuiToken is left as it was.
                var response = await httpClient.PostAsync(_urlUnauthority, httpContent);
                // A non-success status is only logged; callers cannot tell success from failure
                // because the task completes either way.
                if (!response.IsSuccessStatusCode)
                {
                    Logger.Instance.Warn("CuiRequestAgent", "UnauthorityToken", "failed");
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Error("CuiRequestAgent", "UnauthorityToken", e.Message);
            }
        }

        /// <summary>
        /// 获取Stt的配置参数
        /// </summary>
        /// <returns></returns>
        public static string GetVTTConfig()
        {
            // Returns null without any request when URLs are not loaded or there is no session
            // token.
            if (string.IsNullOrWhiteSpace(_urlVttConfig) || string.IsNullOrWhiteSpace(CuiToken))
            {
                return null;
            }

            try
            {
                var httpClient = new HttpClient();
                httpClient.DefaultRequestHeaders.Add("Accept", "application/json;charset=UTF-8");
                httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + CuiToken);
                // Endpoint is used as the locale. For example, an Endpoint of "en-US" gives
                // "...lang/config?client_cap=quatavik_level_1&locale=en-US".
                string url = _urlVttConfig + "?client_cap=quatavik_level_1&locale=" + Endpoint;
                Logger.Instance.Info("CuiRequestAgent", "GetVTTConfig", "url=" + url);
                // Sent as a GET with a Bearer header; Wait blocks the caller until the response
                // arrives.
                var request = httpClient.GetAsync(url);
                request.Wait();
                // A non-success status returns null; the body of an error response is not read.
                if (request.Result.IsSuccessStatusCode)
                {
                    var result = request.Result.Content.ReadAsStringAsync();
                    result.Wait();
                    string vstrResponseData = result.Result;
                    Logger.Instance.Info("CuiRequestAgent", "GetVTTConfig", vstrResponseData);
                    // The body is returned unparsed, so the caller is the one that interprets the
                    // configuration JSON.
                    return vstrResponseData;
                }
                Logger.Instance.Warn("CuiRequestAgent", "GetVTTConfig", "Can't get VTT config");
            }
            catch (Exception e)
            {
                // Network, TLS and timeout failures all end here and the method returns null.
                Logger.Instance.Error("CuiRequestAgent", "GetVTTConfig", e.Message);
            }

            return null;
        }

        /// <summary>
        /// Posts the account-info request with the blocking HttpWebRequest API inside Task.Run, so
        /// the awaiting caller is not blocked. The lambda writes the captured respString, and the
        /// method returns it after the task finishes.
        /// </summary>
        public static async Task<string> GetAccountInformationAsync()
        {
            if (string.IsNullOrWhiteSpace(_urlAccountInfo) || string.IsNullOrWhiteSpace(CuiToken))
            {
                // Null when URLs are not loaded or there is no session token; no task is started.
                return null;
            }
            string respString = null;
            await Task.Run(() =>
            {
                try
                {
                    // Language is inserted unescaped, so it must not contain quotes or
                    // backslashes. A null Language is sent as an empty string.
                    string vstrRequestData = "{\"language\": \"" + Language + "\"}";
                    Logger.Instance.Info("HttpRequestAgent", "GetAccountInformationAsync", "base url is " + _urlAccountInfo + ", and request data is " + vstrRequestData);
                    var req = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(_urlAccountInfo);
                    req.Method = "POST";
                    req.ContentType = "application/json;charset=UTF-8";
                    req.Headers.Add("Authorization", "Bearer " + CuiToken);
                    // The body must be fully written and the request stream closed before
                    // GetResponse is called, which is why writing happens in these nested blocks
                    // first.
                    using (System.IO.Stream reqStream = req.GetRequestStream())
                    {
                        // The writer owns the request stream, so closing it also closes the
                        // stream; the outer using then disposes an already closed stream, which is
                        // harmless.
                        using (var myStreamWriter = new System.IO.StreamWriter(reqStream, Encoding.GetEncoding("utf-8")))
                        {
                            try
                            {
                                // A write failure is logged and swallowed, so the request still
                                // goes out with whatever was written.
                                myStreamWriter.Write(vstrRequestData);
                            }
                            catch (Exception e)
                            {
                                Logger.Instance.Error("CuiRequestAgent", "GetAccountInformation", "myStreamWriter write Failed for " + e.Message);
                            }
                            finally
                            {
                                // Flush before Close makes sure the buffered body reaches the
                                // request stream before it is closed.
                                myStreamWriter.Flush();
                                myStreamWriter.Close();
                                myStreamWriter.Dispose();
                            }
                        }
                    }

                    // HttpWebRequest throws WebException for non-success statuses, so error
                    // responses never reach the reader and end in the outer catch with a null
                    // result.
                    var response = req.GetResponse();
                    using (var stream = response.GetResponseStream())
                    {
                        using (var streamReader = new System.IO.StreamReader(stream, Encoding.GetEncoding("utf-8")))
                        {
                            try
                            {
                                // A read failure is logged and leaves respString null, which is
                                // what the method then returns.
                                respString = streamReader.ReadToEnd();
                            }
                            catch (Exception e)
                            {
                                Logger.Instance.Error("CuiRequestAgent", "GetAccountInformation", "Failed for " + e.Message);
                            }
                            finally
                            {
                                // The response, reader and stream are closed explicitly here and
                                // again by the using blocks; closing twice has no further effect.
                                response.Close();
                                response.Dispose();
                                streamReader.Close();
                                streamReader.Dispose();
                                stream.Close();
                                stream.Dispose();
                            }
                        }
                    }
                    Logger.Instance.Info("CuiRequestAgent", "GetAccountInformation", respString);
                }
                catch (Exception e)
                {
                    // Set to null explicitly so a failure after a partial assignment never returns
                    // a half result.
                    respString = null;
                    Logger.Instance.Error("CuiRequestAgent", "GetAccountInformation", e.Message);
                }
            });
            return respString;
        }

        // 获取专业云翻译垂直字段列表
        public static string GetTranslationField()
        {
            // Null when URLs are not loaded or there is no session token.
            if (string.IsNullOrWhiteSpace(_urlTransField) || string.IsNullOrWhiteSpace(CuiToken))
            {
                return null;
            }

            // The locale is always zh-CN, whatever Language holds.
            string vstrRequestData = "{\"locale\": \"zh-CN\"}";
            string respString = null;
            // Runs synchronously on the calling thread with blocking I/O; unlike its neighbours it
            // is not wrapped in Task.Run.
            try
            {
                var req = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(_urlTransField);
                req.Method = "POST";
                req.ContentType = "application/json;charset=UTF-8";
                req.Headers.Add("Authorization", "Bearer " + CuiToken);

                // The writer wraps the request stream directly, so closing the writer closes the
                // stream before GetResponse is called.
                using (var myStreamWriter = new System.IO.StreamWriter(req.GetRequestStream(), Encoding.GetEncoding("utf-8")))
                {
                    try
                    {

                        myStreamWriter.Write(vstrRequestData);
                    }
                    catch (Exception e)
                    {
                        Logger.Instance.Error("CuiRequestAgent", "GetTranslationField", "myStreamWriter write Failed for " + e.Message);
                    }
                    finally
                    {
                        myStreamWriter.Flush();
                        myStreamWriter.Close();
                        myStreamWriter.Dispose();
                    }

                }

                // A non-success status throws WebException here and the method returns null
                // through the outer catch.
                var response = req.GetResponse();
                using (var stream = response.GetResponseStream())
                {
                    using (var streamReader = new System.IO.StreamReader(stream, Encoding.GetEncoding("utf-8")))
                    {
                        try
                        {
                            // A failed read leaves respString null; the finally block still
                            // releases the response.
                            respString = streamReader.ReadToEnd();
                        }
                        catch (Exception e)
                        {
                            Logger.Instance.Error("CuiRequestAgent", "GetTranslationField", "Failed for " + e.Message);
                        }
                        finally
                        {
                            response.Close();
                            response.Dispose();
                            streamReader.Close();
                            streamReader.Dispose();
                            stream.Close();
                            stream.Dispose();
                        }

                    }
                }
                Logger.Instance.Info("CuiRequestAgent", "GetTranslationField", respString);
            }
            catch (Exception e)
            {
                // Null on any failure, including a non-success status reported as WebException.
                respString = null;
                Logger.Instance.Error("CuiRequestAgent", "GetTranslationField", e.Message);
            }
            return respString;
        }

        public static async Task<string> ChargebyCode(string code)
        {
            // Null when URLs are not loaded or there is no session token.
            if (string.IsNullOrWhiteSpace(_urlCodeCharge) || string.IsNullOrWhiteSpace(CuiToken))
            {
                return null;
            }
            string respString = null;
            // Task.Run with an async lambda returns a task that unwraps the inner one, so the
            // await below waits until the whole request and read have finished, not just until the
            // first await inside.
            await Task.Run(async () =>
            {
                // The code is inserted unescaped, so it must not contain quotes or backslashes for
                // the body to stay valid JSON.
                string vstrRequestData = "{\"license_code\": \"" + code + "\"}";
                try
                {
                    // The base URL ends with the language query key, so Language "en" gives that
                    // URL followed by "en". A null Language leaves the key empty.
                    string url = _urlCodeCharge + Language;
                    Logger.Instance.Info("CuiRequestAgent", "ChargebyCode", url);
                    HttpClient httpClient = new HttpClient();
                    httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + CuiToken);
                    httpClient.DefaultRequestHeaders.Add("Accept", "application/json");
                    HttpContent httpContent = new StringContent(vstrRequestData);
                    httpContent.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                    // HttpClient does not throw on error statuses, so unlike the
                    // HttpWebRequest-based methods this one returns the body of a failed response
                    // too.
                    var response = await httpClient.PostAsync(url, httpContent);

                    respString = await response.Content.ReadAsStringAsync();
                    Logger.Instance.Info("CuiRequestAgent", "ChargebyCode", " return " + respString);
                }
                catch (Exception e)
                {
                    // Only transport failures and similar exceptions reach here; respString then
                    // stays null.
                    Logger.Instance.Error("CuiRequestAgent", "ChargebyCode", e.Message);
                }
            });

            return respString;
        }

        public static async Task<string> GetWebpagePaymentAddressV1()
        {
            // Null when URLs are not loaded or there is no session token.
            if (string.IsNullOrWhiteSpace(_urlWebpagePurchase) || string.IsNullOrWhiteSpace(CuiToken))
            {
                return null;
            }
            string webUrl = null;
            await Task.Run(() =>
            {
                try
                {
                    // Form body whose values are concatenated without URL encoding, so they must
                    // not contain characters such as & or = for the fields to stay separate.
                    string payLoadForm = "evritraUsername=" + EvritraIDManager.Instance.GetUserName()
                                         + "&evritraId=" + EvritraIDManager.Instance.GetUserID()
                                         + "&cuiToken=" + CuiToken + "&evritraToken=" + EvritraIDManager.Instance.GetToken();
                    // A form post whose user name, id and tokens travel in the body rather than in
                    // headers.
                    var httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(_urlWebpagePurchase);
                    httpWebRequest.Method = "POST";
                    httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                    // Encoded as UTF-8 and written in one call; the whole form is held in memory.
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(payLoadForm);
                    httpWebRequest.GetRequestStream().Write(bytes, 0, bytes.Length);

                    // A non-success status throws WebException here, which ends in the catch and
                    // returns null.
                    var response = httpWebRequest.GetResponse();
                    string resultStr = "";
                    using (var stream = response.GetResponseStream())
                    {
                        using (var streamReader = new System.IO.StreamReader(stream, Encoding.GetEncoding("utf-8")))
                        {
                            try
                            {
                                // A failed read leaves resultStr empty, which skips the parsing
                                // below and returns null.
                                resultStr = streamReader.ReadToEnd();
                            }
                            catch (Exception e)
                            {
                                Logger.Instance.Error("CuiRequestAgent", "GetWebpagePaymentAddress", "Failed for " + e.Message);
                            }
                            finally
                            {
                                response.Close();
                                response.Dispose();
                                streamReader.Close();
                                streamReader.Dispose();
                                stream.Close();
                                stream.Dispose();
                            }

                        }
                    }
                    Logger.Instance.Info("CuiRequestAgent", "GetWebpagePaymentAddress", " response " + resultStr);

                    // An empty or whitespace response leaves webUrl null.
                    if (!string.IsNullOrWhiteSpace(resultStr))
                    {
                        JObject jResponse = JObject.Parse(resultStr);
                        // The address is taken from res.url. If res is missing the whole chain
                        // yields null. If res exists without url, the ToString call throws; if res
                        // is not an object, the indexer throws. Either exception is caught and the
                        // method returns null.
                        webUrl = jResponse?["res"]?["url"].ToString();
                    }
                }
                catch (Exception e)
                {
                    Logger.Instance.Error("CuiRequestAgent", "GetWebpagePaymentAddress", e.Message);
                }
            });
            return webUrl;
        }

        public static async Task<string> GetWebpagePaymentAddressV2(string nickName = "")
        {
            // Null when URLs are not loaded or there is no session token.
            if (string.IsNullOrWhiteSpace(_urlWebpagePurchase) || string.IsNullOrWhiteSpace(CuiToken))
            {
                return null;
            }

            string webUrl = null;
            await Task.Run(() =>
            {
                try
                {
                    var httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(_urlWebpagePurchase);
                    httpWebRequest.Method = "POST";
                    httpWebRequest.ContentType = "application/json;charset=UTF-8";
                    // This variant sends the session token in a tokenCUI header instead of a
                    // Bearer Authorization header.
                    httpWebRequest.Headers.Add("tokenCUI", CuiToken);
                    JObject jbody = new JObject();
                    // Built as a JObject, so the nick name is escaped properly; the default "" is
                    // sent as "nickName": "".
                    jbody.Add("nickName", nickName);
                    string payLoadForm = jbody.ToString();
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(payLoadForm);
                    // The body is written in one call before GetResponse.
                    httpWebRequest.GetRequestStream().Write(bytes, 0, bytes.Length);

                    // A non-success status throws here, leading to the catch and a null result.
                    var response = httpWebRequest.GetResponse();
                    string resultStr = "";
                    using (var stream = response.GetResponseStream())
                    {
                        using (var streamReader = new System.IO.StreamReader(stream, Encoding.GetEncoding("utf-8")))
                        {
                            // There is no inner try here, so a read failure goes straight to the
                            // outer catch and the method returns null.
                            resultStr = streamReader.ReadToEnd();
                            response.Close();
                            response.Dispose();
                            streamReader.Close();
                            streamReader.Dispose();
                            stream.Close();
                            stream.Dispose();
                        }
                    }

                    Logger.Instance.Info("CuiRequestAgent", "GetWebpagePaymentAddressV2", " response " + resultStr);

                    // An empty or whitespace response leaves webUrl null.
                    if (!string.IsNullOrWhiteSpace(resultStr))
                    {
                        JObject jResponse = JObject.Parse(resultStr);
                        // Unlike V1, the whole res value is returned. A JSON string gives its bare
                        // text, while an object gives its JSON text, which the caller then has to
                        // parse.
                        webUrl = jResponse?["res"]?.ToString();
                    }
                }
                catch (Exception e)
                {
                    Logger.Instance.Error("CuiRequestAgent", "GetWebpagePaymentAddressV2", e.Message);
                }
            });
            return webUrl;
        }

        public static async Task<string> GetADAccessToken()
        {
            // Null when URLs are not loaded or there is no session token.
            if (string.IsNullOrWhiteSpace(_urlStoreAdAccessToken) || string.IsNullOrWhiteSpace(CuiToken))
            {
                return null;
            }
            string respString = null;
            await Task.Run(() =>
            {
                try
                {
                    var req = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(_urlStoreAdAccessToken);
                    // A GET with a Bearer header; the content type is set although no body is
                    // sent.
                    req.Method = "GET";
                    req.ContentType = "application/json;charset=UTF-8";
                    req.Headers.Add("Authorization", "Bearer " + CuiToken);

                    // A non-success status throws WebException and ends in the catch with a null
                    // result.
                    var response = req.GetResponse();
                    using (var stream = response.GetResponseStream())
                    {
                        using (var streamReader = new System.IO.StreamReader(stream, Encoding.GetEncoding("utf-8")))
                        {
                            try
                            {
                                // The raw body is returned unparsed; the caller extracts the
                                // token.
                                respString = streamReader.ReadToEnd();
                            }
                            catch (Exception e)
                            {
                                Logger.Instance.Error("CuiRequestAgent", "GetADAccessToken", "Failed for " + e.Message);
                            }
                            finally
                            {
                                response.Close();
                                response.Dispose();
                                streamReader.Close();
                                streamReader.Dispose();
                                stream.Close();
                                stream.Dispose();
                            }

                        }
                    }
                    Logger.Instance.Info("CuiRequestAgent", "GetADAccessToken", respString);
                }
                catch (Exception e)
                {
                    // Reset to null so any failure yields null rather than a partial value.
                    respString = null;
                    Logger.Instance.Error("CuiRequestAgent", "GetADAccessToken", e.Message);
                }
            });
            return respString;
        }

        public static async Task<string> RequestPurchaseCharge(string data)
        {
            // Null when URLs are not loaded or there is no session token.
            if (string.IsNullOrWhiteSpace(_urlStorePurchaseCharge) || string.IsNullOrWhiteSpace(CuiToken))
            {
                return null;
            }
            string respString = null;
            await Task.Run(() =>
            {
                // The caller's data is posted exactly as given, so it must already be the complete
                // JSON body.
                string vstrRequestData = data;
                try
                {
                    // Posts to the purchase base URL itself, with no path or query added.
                    var req = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(_urlStorePurchaseCharge);
                    req.Method = "POST";
                    req.ContentType = "application/json;charset=UTF-8";
                    req.Headers.Add("Authorization", "Bearer " + CuiToken);
                    using (var myStreamWriter = new System.IO.StreamWriter(req.GetRequestStream(), Encoding.GetEncoding("utf-8")))
                    {
                        try
                        {
                            // A write failure is logged and swallowed; the request is still sent
                            // with whatever was written.
                            myStreamWriter.Write(vstrRequestData);
                        }
                        catch (Exception e)
                        {
                            Logger.Instance.Error("CuiRequestAgent", "RequestPurchaseCharge", "myStreamWriter write Failed for " + e.Message);
                        }
                        finally
                        {
                            myStreamWriter.Flush();
                            myStreamWriter.Close();
                            myStreamWriter.Dispose();

                        }
                    }
                    // A non-success status throws WebException here and the result stays null.
                    var response = req.GetResponse();
                    using (var stream = response.GetResponseStream())
                    {
                        using (var streamReader = new System.IO.StreamReader(stream, Encoding.GetEncoding("utf-8")))
                        {
                            try
                            {
                                respString = streamReader.ReadToEnd();
                            }
                            catch (Exception e)
                            {
                                Logger.Instance.Error("CuiRequestAgent", "RequestPurchaseCharge", "Failed for " + e.Message);
                            }
                            finally
                            {
                                response.Close();
                                response.Dispose();
                                streamReader.Close();
                                streamReader.Dispose();
                                stream.Close();
                                stream.Dispose();
                            }
                        }
                    }
                    // Log entries for this method use the tag PurchasePostRequest, not the
                    // method's own name.
                    Logger.Instance.Info("CuiRequestAgent", "PurchasePostRequest", respString);
                }
                catch (Exception e)
                {
                    // respString is not reset here; it is assigned only by a successful read, so
                    // on failures before that it is still null.
                    Logger.Instance.Error("CuiRequestAgent", "PurchasePostRequest", e.Message);
                }
            });
            return respString;
        }

        public static async Task<string> QueryAndFulfillAddon(string data)
        {
            // Same guard as the other methods, but this one logs the reason as an error before
            // returning null.
            if (string.IsNullOrWhiteSpace(_urlStorePurchaseFulfill) || string.IsNullOrWhiteSpace(CuiToken))
            {
                Logger.Instance.Error("CuiRequestAgent", "QueryAndFulfillAddon", "url or token is empty");
                return null;
            }
            string respString = null;
            await Task.Run(() =>
            {
                // Posted exactly as given, so the caller supplies the complete JSON body.
                string vstrRequestData = data;
                try
                {
                    // Posts to the order-query URL with a Bearer header.
                    var req = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(_urlStorePurchaseFulfill);
                    req.Method = "POST";
                    req.ContentType = "application/json;charset=UTF-8";
                    req.Headers.Add("Authorization", "Bearer " + CuiToken);
                    using (var myStreamWriter = new System.IO.StreamWriter(req.GetRequestStream(), Encoding.GetEncoding("utf-8")))
                    {
                        try
                        {
                            // A write failure is logged and swallowed; the request is still sent.
                            myStreamWriter.Write(vstrRequestData);
                        }
                        catch (Exception e)
                        {
                            Logger.Instance.Error("CuiRequestAgent", "QueryAndFulfillAddon", "myStreamWriter write Failed for " + e.Message);
                        }
                        finally
                        {
                            myStreamWriter.Flush();
                            myStreamWriter.Close();
                            myStreamWriter.Dispose();
                        }
                    }

                    // A non-success status throws WebException and leads to the catch with a null
                    // result.
                    var response = req.GetResponse();
                    using (var stream = response.GetResponseStream())
                    {
                        using (var streamReader = new System.IO.StreamReader(stream, Encoding.GetEncoding("utf-8")))
                        {
                            try
                            {
                                // The raw body is returned unparsed for the caller to interpret.
                                respString = streamReader.ReadToEnd();
                            }
                            catch (Exception e)
                            {
                                Logger.Instance.Error("CuiRequestAgent", "QueryAndFulfillAddon", "Failed for " + e.Message);
                            }
                            finally
                            {
                                response.Close();
                                response.Dispose();
                                streamReader.Close();
                                streamReader.Dispose();
                                stream.Close();
                                stream.Dispose();
                            }

                        }
                    }
                    Logger.Instance.Info("CuiRequestAgent", "QueryAndFulfillAddon", respString);
                }
                catch (Exception e)
                {
                    // respString keeps whatever a successful read assigned, and otherwise stays
                    // null.
                    Logger.Instance.Error("CuiRequestAgent", "QueryAndFulfillAddon", e.Message);
                }
            });
            return respString;
        }

        /// <summary>
        /// Has no local guard: the URL and CuiToken are used even when null or empty. The outcome
        /// comes back as an HttpResult.
        /// </summary>
        public static async Task<HttpResult> GetToastAsync(string parameter)
        {
            // The parameter is appended unencoded, so "a=1&b=2" gives the toast URL followed by
            // "?a=1&b=2"; it must already be a valid query string.
            string strUrl = _urlToast + "?" + parameter;
            // The token travels in a tokenCUI header, not as a Bearer Authorization header.
            var headers = new System.Collections.Generic.Dictionary<string, string>
            {
                { "tokenCUI", CuiToken }
            };

            var req = new HttpRequest(strUrl, headers);
            return await req.GetRequestAsync();
        }

        public static async Task<HttpResult> PostFeedbackAsync(string parameter, System.Collections.Generic.List<byte[]> buffers, System.Collections.Generic.List<string> paths)
        {
            // Appends the feedback segment to the slash-ended base URL, followed by the unencoded
            // query parameter.
            string strUrl = _urlFeedback + "feedback?" + parameter;
            var headers = new System.Collections.Generic.Dictionary<string, string>
            {
                { "tokenCUI", CuiToken }
            };

            var req = new HttpRequest(strUrl, headers);
            // The buffers and paths lists are passed on together as given; this method does not
            // check their lengths or contents.
            return await req.UploadFilesRequestAsync(buffers, paths);
        }

        public static async Task<HttpResult> GetFeedbackURLAsync(string parameter)
        {
            // Same base URL as PostFeedbackAsync, with the getFeedBackURL segment instead.
            string strUrl = _urlFeedback + "getFeedBackURL?" + parameter;
            var headers = new System.Collections.Generic.Dictionary<string, string>
            {
                { "tokenCUI", CuiToken }
            };

            var req = new HttpRequest(strUrl, headers);
            // The same parameter string is sent both in the query and as the request body.
            return await req.PostSrtingRequestAsync(parameter);
        }

        /// <summary>
        /// Builds a summarize request from a list of at least seven strings and posts it with a
        /// Bearer header on the thread pool. A shorter list throws inside the task, is caught and
        /// gives null; a null list ends the same way.
        /// </summary>
        public static async Task<string> GetTranslateSummaryAsync(System.Collections.Generic.List<string> parameters)
        {
            Logger.Instance.Info("CuiRequestAgent", "GetTranslateSummaryAsync", "Begin");
            // Null when URLs are not loaded or there is no session token; the End log line is not
            // written in that case.
            if (string.IsNullOrWhiteSpace(_urlSummary) || string.IsNullOrWhiteSpace(CuiToken))
            {
                Logger.Instance.Info("CuiRequestAgent", "GetTranslateSummaryAsync", "url or token is null,return null");
                return null;
            }

            string respString = null;
            await Task.Run(() =>
            {
                try
                {
                    // Entries 4 and 5 are inserted without quotes, so they must be valid JSON
                    // numbers, such as "200" and "0.3". The other entries are JSON-escaped and
                    // placed between quotes.
                    string vstrRequestData = "{\"header\":{\"namespace\":\"TextAnalyzer\",\"name\":\"Summarize\"},\"payload\":{\"language\":\""
                        + EscapeJsonString(parameters[0]) + "\",\"targetLanguage\":\"" + EscapeJsonString(parameters[1]) + "\",\"title\":\"" + EscapeJsonString(parameters[2])
                        + "\",\"content\":\"" + EscapeJsonString(parameters[3]) + "\",\"expectedLength\":" + parameters[4] + ",\"expectedPropOfSentence\":" + parameters[5] + ","
                        + "\"summaryType\":\"" + EscapeJsonString(parameters[6]) + "\",\"engineConfig\":{\"engineId\":\"iflytek\"}}}";

                    // The full body, including the content being summarized, is written to the
                    // log.
                    Logger.Instance.Info("CuiRequestAgent", "GetTranslateSummaryAsync", "request body:" + vstrRequestData);
                    // Posts to the summary URL exactly as LoadUrlAli stored it.
                    var req = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(_urlSummary);
                    req.Method = "POST";
                    req.ContentType = "application/json;charset=UTF-8";
                    req.Headers.Add("Authorization", "Bearer " + CuiToken);
                    using (System.IO.Stream reqStream = req.GetRequestStream())
                    {
                        using (var myStreamWriter = new System.IO.StreamWriter(reqStream, Encoding.GetEncoding("utf-8")))
                        {
                            try
                            {
                                // A write failure is logged and swallowed; the request is still
                                // sent with whatever was written.
                                myStreamWriter.Write(vstrRequestData);
                            }
                            catch (Exception e)
                            {
                                Logger.Instance.Error("CuiRequestAgent", "GetTranslateSummaryAsync", "myStreamWriter write Failed for " + e.Message);
                            }
                            finally
                            {
                                myStreamWriter.Flush();
                                myStreamWriter.Close();
                                myStreamWriter.Dispose();
                            }
                        }
                    }

                    // A non-success status throws WebException and the method returns null through
                    // the outer catch.
                    var response = req.GetResponse();
                    using (var stream = response.GetResponseStream())
                    {
                        using (var streamReader = new System.IO.StreamReader(stream, Encoding.GetEncoding("utf-8")))
                        {
                            try
                            {
                                // The raw response is returned unparsed.
                                respString = streamReader.ReadToEnd();
                            }
                            catch (Exception e)
                            {
                                Logger.Instance.Error("CuiRequestAgent", "GetTranslateSummaryAsync", "Failed for " + e.Message);
                            }
                            finally
                            {
                                response.Close();
                                response.Dispose();
                                streamReader.Close();
                                streamReader.Dispose();
                                stream.Close();
                                stream.Dispose();
                            }
                        }
                    }
                    Logger.Instance.Info("CuiRequestAgent", "GetTranslateSummaryAsync", respString);
                }
                catch (Exception e)
                {
                    // Any failure, including a short parameter list or an error status, yields
                    // null.
                    respString = null;
                    Logger.Instance.Error("CuiRequestAgent", "GetTranslateSummaryAsync", e.Message);
                }
            });
            // Logged after the task whether it succeeded or not, so Begin and End pair up for
            // every call that passes the guard.
            Logger.Instance.Info("CuiRequestAgent", "GetTranslateSummaryAsync", "End");
            return respString;
        }

        public static async Task<string> GetSpeakerStatus()
        {
            Logger.Instance.Info("CuiRequestAgent", "GetSpeakerStatus", "Begin");
            // Null when URLs are not loaded or there is no session token.
            if (string.IsNullOrWhiteSpace(_urlSpeakerStatus) || string.IsNullOrWhiteSpace(CuiToken))
            {
                Logger.Instance.Info("CuiRequestAgent", "GetSpeakerStatus", "url or token is null,return null");
                return null;
            }

            string respString = null;
            await Task.Run(() =>
            {
                try
                {
                    var req = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(_urlSpeakerStatus);
                    // A GET with a Bearer header and no body.
                    req.Method = "GET";
                    req.ContentType = "application/json;charset=UTF-8";
                    req.Headers.Add("Authorization", "Bearer " + CuiToken);
                    // Here the response is also owned by a using block; the explicit closes in the
                    // finally make the later disposals no-ops.
                    using (var response = (System.Net.HttpWebResponse)req.GetResponse())
                    {
                        using (var stream = response.GetResponseStream())
                        {
                            using (var streamReader = new System.IO.StreamReader(stream, Encoding.GetEncoding("utf-8")))
                            {
                                try
                                {
                                    // The raw status body is returned for the caller to parse.
                                    respString = streamReader.ReadToEnd();

                                }
                                catch (Exception e)
                                {
                                    Logger.Instance.Error("CuiRequestAgent", "GetSpeakerStatus", "Failed for " + e.Message);
                                }
                                finally
                                {
                                    response.Close();
                                    response.Dispose();
                                    streamReader.Close();
                                    streamReader.Dispose();
                                    stream.Close();
                                    stream.Dispose();
                                }


                            }
                        }
                    }
                    Logger.Instance.Info("CuiRequestAgent", "GetSpeakerStatus", respString);
                }
                catch (Exception e)
                {
                    // Null on any failure, including a non-success status reported as WebException
                    // by GetResponse.
                    respString = null;
                    Logger.Instance.Error("CuiRequestAgent", "GetSpeakerStatus", e.Message);
                }
            });
            Logger.Instance.Info("CuiRequestAgent", "GetSpeakerStatus", "End");
            return respString;
        }

        /// <summary>
        /// Escapes a value for use inside a JSON string literal, without the surrounding quotes.
        /// </summary>
        private static string EscapeJsonString(string value)
        {
            // JsonConvert.ToString wraps the value in double quotes and escapes quotes,
            // backslashes and control characters. For example, a"b\ becomes "a\"b\\", and null is
            // treated as empty, giving "".
            string quoted = Newtonsoft.Json.JsonConvert.ToString(value ?? "");
            // Drops the first and last character, the added quotes. The example becomes a\"b\\,
            // and an empty input becomes an empty string.
            return quoted.Substring(1, quoted.Length - 2);
        }

        /// <summary>
        /// Shared, mutable list that starts empty and is filled only by SetLanguage, five entries
        /// per call. It has no locking, so it should not be changed while another thread reads it.
        /// </summary>
        public static System.Collections.Generic.List<String> CertSymbols = new System.Collections.Generic.List<String>();
    }
}
