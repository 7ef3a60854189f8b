/*
 * Tests LanguageIAP's purchase, charge and fulfil paths against an in-process HTTP server that
 * takes the place of CuiRequestAgent's static back-end URLs. Each test wraps its calls in a
 * PayServer: the constructor points the agent's private URL fields and CuiToken at the local
 * server, and Dispose sets them back to null. Within that block, StoreOf reaches the LanguageIAP's
 * private StoreContext so a test can sign in and buy through its test hooks before charging or
 * fulfilling. Tests change the reply fields between calls, so one server plays several back-end
 * outcomes in sequence.
 */
extern alias StoreStandIn;

using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Evritra.Voice.VoiceViewModel;
using StoreStandIn::Evritra.Voice.IAP.IAP;
using StoreStandIn::Windows.Services.Store;
using Xunit;

namespace EvritraVoice.Tests
{
    /// <summary>
    /// 009's LanguageIAP against the Store stand-in, with the purchase back end on the tests' local
    /// server (127.0.0.1) that 013's CuiRequestAgent is pointed at.
    /// </summary>
    public class IAPTests
    {
        /// <summary>
        /// The translatorpay back end, served by SeldeViaTests' LocalServer: a token, a charge and
        /// an order query, each answering what the test puts in its field. The charge's body is kept.
        /// </summary>
        private sealed class PayServer : IDisposable
        {
            /// <summary>
            /// Invokes Answer for each incoming request and is disposed in Dispose before the
            /// agent's URLs are cleared.
            /// </summary>
            private readonly SeldeViaTests.LocalServer _server;

            /// <summary>
            /// The default token reply carries "tok", which the charge body later shows as
            /// "token":"tok". The charge and order replies start empty, and an empty body is still
            /// sent with status 200.
            /// </summary>
            public string TokenReply = "{\"mstoken\":\"tok\"}";
            public string ChargeReply = "";
            public string OrdersReply = "";
            /// <summary>
            /// Holds the raw UTF-8 body of the most recent charge request. It stays null until a
            /// request reaches the charge path.
            /// </summary>
            public string ChargeBody;

            public PayServer()
            {
                _server = new SeldeViaTests.LocalServer(Answer);
                SetAgent("_urlStoreAdAccessToken", _server.Url + "pay/mscollectiontoken");
                SetAgent("_urlStorePurchaseCharge", _server.Url + "pay/");
                SetAgent("_urlStorePurchaseFulfill", _server.Url + "pay/querymsorders");
                // "cui" is what Answer checks for in the Bearer header, so the token endpoint only
                // answers while this value is set.
                CuiRequestAgent.CuiToken = "cui";
            }

            private static void SetAgent(string field, string url)
            {
                // Writes a private static field by name. If the field is renamed, GetField returns
                // null and SetValue throws NullReferenceException. Because the field is static,
                // the setting is seen by every LanguageIAP in the process.
                typeof(CuiRequestAgent).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, url);
            }

            private void Answer(HttpListenerContext context)
            {
                string path = context.Request.Url.AbsolutePath;
                // Routing is by path suffix. Any path that is neither the token nor the charge
                // path, including querymsorders, gets OrdersReply.
                string reply = OrdersReply;
                if (path.EndsWith("/mscollectiontoken"))
                {
                    // Only an Authorization header of exactly "Bearer cui" gets the token. Any
                    // other header gets an empty body.
                    reply = context.Request.Headers["Authorization"] == "Bearer cui" ? TokenReply : "";
                }
                else if (path.EndsWith("/pay/"))
                {
                    // The body is read to the end before the reply is sent, so ChargeBody is set
                    // by the time the awaited charge call returns.
                    ChargeBody = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    reply = ChargeReply;
                }
                // Every reply has status 200, so each outcome is carried only in the JSON body.
                SeldeViaTests.LocalServer.Send(context.Response, 200, Encoding.UTF8.GetBytes(reply));
            }

            public void Dispose()
            {
                _server.Dispose();
                // Clearing the static URLs and token keeps later code from reaching the disposed
                // server.
                SetAgent("_urlStoreAdAccessToken", null);
                SetAgent("_urlStorePurchaseCharge", null);
                SetAgent("_urlStorePurchaseFulfill", null);
                CuiRequestAgent.CuiToken = null;
            }
        }

        private static StoreContext StoreOf(LanguageIAP iap)
        {
            // Reads the private instance field _storeContext through reflection, so a rename makes
            // GetField return null and this line throw.
            return (StoreContext)typeof(LanguageIAP).GetField("_storeContext", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(iap);
        }

        [Fact]
        public async Task BuyingWithTheUnpaidStoreIsNotPurchased()
        {
            // A fresh LanguageIAP, with no sign-in and nothing bought, reports NotPurchased.
            Assert.Equal(StorePurchaseStatus.NotPurchased, await new LanguageIAP("cn").PurchaseAddOnAsync("9NADDON"));
        }

        [Fact]
        public async Task ChargeSucceedsOnlyWhenTheBackEndChargesAndTheStoreFulfils()
        {
            using (var server = new PayServer())
            {
                var iap = new LanguageIAP("cn");
                var store = StoreOf(iap);
                // The collection id "coll" signed in here reappears as storeIdKey in the charge
                // body.
                store.SignInForTest("coll");
                // Buys one unit of 9NADDON, so the remaining balance starts at 1.
                store.BuyForTest("9NADDON", 1);

                // The back end refuses the charge: the bought add-on is not drawn.
                server.ChargeReply = "{\"code\":\"20001\"}";
                // Code 20001 gives (false, "") and the balance stays at 1.
                Assert.Equal(Tuple.Create(false, ""), await iap.ChargePurchasedAddon("9NADDON"));
                Assert.Equal(1u, await iap.GetRemainingBalance("9NADDON"));

                server.ChargeReply = "{\"code\":\"10000\"}";
                Assert.Equal(Tuple.Create(true, ""), await iap.ChargePurchasedAddon("9NADDON"));
                // The charge body is built from the token endpoint's "tok", the signed-in "coll"
                // and the add-on id.
                Assert.Equal("{\"token\":\"tok\", \"storeIdKey\":\"coll\", \"productId\":\"9NADDON\"}", server.ChargeBody);
                // Code 10000 draws the single unit, so the balance goes from 1 to 0.
                Assert.Equal(0u, await iap.GetRemainingBalance("9NADDON"));

                // Charged, but nothing bought is left for the Store to fulfil.
                Assert.Equal(Tuple.Create(false, ""), await iap.ChargePurchasedAddon("9NADDON"));
            }
        }

        [Fact]
        public async Task FulfillingPastPurchasesFollowsTheOrders()
        {
            using (var server = new PayServer())
            {
                var iap = new LanguageIAP("cn");
                var store = StoreOf(iap);
                store.SignInForTest("coll");

                server.OrdersReply = "{\"items\":[]}";
                // An empty items list means no order needs fulfilling.
                Assert.Equal(PurchaseFulfillResult.NoneNeedFulfill, await iap.FulfillPastPurchase());

                store.BuyForTest("9NADDON", 1);
                server.OrdersReply = "{\"items\":[{\"cui_payment_status\":\"failed\",\"productId\":\"9NADDON\"}]}";
                // An order whose payment status is "failed" reports FullfillFailed and leaves the
                // bought unit undrawn.
                Assert.Equal(PurchaseFulfillResult.FullfillFailed, await iap.FulfillPastPurchase());
                Assert.Equal(1u, await iap.GetRemainingBalance("9NADDON"));

                server.OrdersReply = "{\"items\":[{\"cui_payment_status\":\"success\",\"productId\":\"9NADDON\"}]}";
                // A "success" order fulfils the unit, and the balance drops from 1 to 0.
                Assert.Equal(PurchaseFulfillResult.FulfilledAll, await iap.FulfillPastPurchase());
                Assert.Equal(0u, await iap.GetRemainingBalance("9NADDON"));

                server.TokenReply = "{}";
                // A token reply without mstoken ends fulfilment with UnknownError.
                Assert.Equal(PurchaseFulfillResult.UnknownError, await iap.FulfillPastPurchase());
            }
        }
    }
}
