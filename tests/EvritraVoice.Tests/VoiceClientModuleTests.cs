/*
 * These tests drive the shared voice-client controller singleton directly. Each test sets its
 * initialized flag, sends a service name and JSON text through ProcessOperation, and collects
 * whatever MediaCardModuleEvent raises during that one call. Process subscribes its handler only
 * for the length of the call and removes it in a finally block, so later calls start with a fresh
 * list. Card wraps an object under "content" and asserts the accepted outcome: true, an empty
 * response and exactly one MediaCard event. It then returns the parsed card so each case needs
 * only its own field checks.
 */
using System.Collections.Generic;
using System.Web;
using Evritra.Voice.Common;
using Evritra.Voice.Common.MediaCard;
using Evritra.Voice.DataModels;
using Evritra.Voice.VoiceClientModule;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EvritraVoice.Tests
{
    public class VoiceClientModuleTests
    {
        /// <summary>
        /// Every test changes this one instance's flag and event subscriptions, so the class
        /// depends on xUnit running its tests one after another.
        /// </summary>
        private static readonly VoiceClientModuleController Controller = VoiceClientModuleController.Instance;

        // Initial(Dispatcher) only stores the dispatcher (which nothing reads) and sets this flag;
        // no Dispatcher can be made on plain .NET, so the flag is set as Initial would set it.
        private static void SetInitialized(bool value)
        {
            // The property is looked up by name at run time; if it is renamed, GetProperty returns
            // null and this line throws instead of failing an assertion.
            typeof(VoiceClientModuleController).GetProperty("IsInitialized").SetValue(Controller, value);
        }

        /// <summary>
        /// If ProcessOperation throws, the handler is still removed and the exception reaches the
        /// test. The out values are set only when the call returns.
        /// </summary>
        private static List<MediaCardModuleEventArgs> Process(string service, string message, MessageCallback callback, out bool result, out string response)
        {
            var raised = new List<MediaCardModuleEventArgs>();
            System.EventHandler<MediaCardModuleEventArgs> handler = (s, e) => raised.Add(e);
            Controller.MediaCardModuleEvent += handler;
            try
            {
                result = Controller.ProcessOperation(service, message, callback, out response);
            }
            finally
            {
                Controller.MediaCardModuleEvent -= handler;
            }
            return raised;
        }

        private static MediaCardInfo Card(string content)
        {
            // The content is spliced into the JSON as raw text, so callers pass object text such
            // as "{...}" and not a quoted string.
            var raised = Process("MediaCard", "{\"content\":" + content + "}", null, out bool result, out string response);
            Assert.True(result);
            Assert.Equal("", response);
            // Assert.Single fails unless exactly one event arrived, which makes raised[0] below
            // that same event.
            Assert.Equal(MessageInfoType.MediaCard, Assert.Single(raised).Info.Type);
            return raised[0].Info.MediaCardInfo;
        }

        [Fact]
        public void MediaCardMessagesRaiseTheEventWithTheParsedCard()
        {
            SetInitialized(true);

            // A real delegate is passed so Assert.Same can show the event hands back the caller's
            // own callback instance.
            MessageCallback callback = (reason, msg) => { };
            // The service is written in lower case here and as "MediaCard" in Card, so both
            // spellings must be accepted.
            var raised = Process("mediacard",
                "{\"content\":{\"module\":\"H5_CARD_RENDERER\",\"action\":\"play\",\"mediaInfo\":{\"type\":\"radio\"},\"entryPage\":{\"url\":\"https://x/y\",\"width\":\"420.5\"}}}",
                callback, out bool result, out string response);
            Assert.True(result);
            Assert.Equal("", response);
            var args = Assert.Single(raised);
            Assert.Same(callback, args.Callback);
            var card = args.Info.MediaCardInfo;
            // Traced: type "radio" comes back as "Radio", action "play" becomes ActionType.Play,
            // the DPI index is 0 and script is available.
            Assert.Equal(("Radio", "https://x/y", 0, ActionType.Play, true), (card.Type, card.WebUrl, card.DPIAdaptationIndex, card.ActionType, card.IsWebScriptAvailable));
            // The width string "420.5" is parsed to 420.5; the missing height takes the 600
            // default.
            Assert.Equal((420.5, 600.0), (card.WebWidth, card.WebHeight));
            // Message keeps the content object's JSON, so the entry page URL can still be read
            // back from it.
            Assert.Equal("https://x/y", (string)JObject.Parse(card.Message)["entryPage"]["url"]);

            // No action means a pop card; a size that is no number falls back to 380 x 600.
            card = Card("{\"module\":\"h5_card_renderer\",\"mediaInfo\":{\"type\":\"VodForEvritraCS\"},\"entryPage\":{\"url\":\"https://x/v\",\"height\":\"abc\"}}");
            // The module name is matched regardless of case; "VodForEvritraCS" maps to "Vod" with
            // index 1 and no script.
            Assert.Equal(("Vod", "https://x/v", 1, ActionType.Pop, false), (card.Type, card.WebUrl, card.DPIAdaptationIndex, card.ActionType, card.IsWebScriptAvailable));
            Assert.Equal((380.0, 600.0), (card.WebWidth, card.WebHeight));

            // A robot card carries the device SN and the question in its URL: plain and encoded for a
            // flagged one, RSA-encrypted otherwise.
            card = Card("{\"module\":\"H5_CARD_RENDERER\",\"mediaInfo\":{\"type\":\"csRobot\",\"content\":{\"isXiaoxin\":\"true\",\"input\":\"hi there&\"}},\"entryPage\":{\"url\":\"https://x/r\"}}");
            Assert.Equal(("Robot", 1, true), (card.Type, card.DPIAdaptationIndex, card.IsXiaoxin));
            // Form URL encoding turns the input "hi there&" into "hi+there%26". The version and
            // ver_gj parameters are present but empty, and opentag is false.
            Assert.Equal("https://x/r?channel=xiangguanjia&sn=" + HttpUtility.UrlEncode(NativeWrapper.GetProductSN()) + "&version=&ver_gj=&firstQuestion=hi+there%26&opentag=false", card.WebUrl);

            card = Card("{\"module\":\"H5_CARD_RENDERER\",\"mediaInfo\":{\"type\":\"csRobot\",\"content\":{\"input\":\"hi\"}},\"entryPage\":{\"url\":\"https://x/r\"}}");
            // Without the flag the robot card uses index 2 and IsXiaoxin is false.
            Assert.Equal(("Robot", 2, false), (card.Type, card.DPIAdaptationIndex, card.IsXiaoxin));
            Assert.StartsWith("https://x/r?channel=xiangguanjia&data=", card.WebUrl);
            // The data parameter is URL-decoded and then Base64-decoded; only its byte length is
            // compared, never its bytes.
            string data = HttpUtility.UrlDecode(card.WebUrl.Substring("https://x/r?channel=xiangguanjia&data=".Length));
            Assert.Equal(512, System.Convert.FromBase64String(data).Length);
        }

        [Fact]
        public void CommonMessageRaisesTheEventWithItsContent()
        {
            SetInitialized(true);

            // A "common" module is routed as a command, not a card.
            var raised = Process("mediacard", "{\"content\":{\"module\":\"common\",\"cmd\":\"close\"}}", null, out bool result, out string response);

            Assert.True(result);
            var info = Assert.Single(raised).Info;
            Assert.Equal(MessageInfoType.CommonCmd, info.Type);
            Assert.Null(info.MediaCardInfo);
            // DeepEquals compares the parsed trees, so key order and whitespace in Message don't
            // matter.
            Assert.True(JToken.DeepEquals(JObject.Parse("{\"module\":\"common\",\"cmd\":\"close\"}"), JObject.Parse(info.CommonCmdInfo.Message)));
        }

        [Fact]
        public void OperationsThatCannotBeHandledAreRefusedWithTheCodesReplies()
        {
            // Each kind of refusal returns false with its own reply text: not yet initialized, an
            // unknown service and a null service.
            SetInitialized(false);
            Assert.False(Controller.ProcessOperation("mediacard", "{}", null, out string response));
            Assert.Equal("我还没有准备好呢，一会儿再试试吧", response);

            SetInitialized(true);
            Assert.False(Controller.ProcessOperation("weather", "{}", null, out response));
            Assert.Equal("没有找到相关的事情处理", response);
            Assert.False(Controller.ProcessOperation(null, "{}", null, out response));
            Assert.Equal("处理失败，换个说法试一下吧", response);

            // A media-card message the module can't read is accepted and answered with status 1
            // through the callback; no card is raised.
            foreach (string message in new[] { "{\"content\":{\"module\":\"other\"}}", "not json", "" })
            {
                var replies = new List<(MsgFinishReason, string)>();
                // Unlike the refusals above, these return true; the failure is reported only
                // through the callback.
                var raised = Process("MediaCard", message, (reason, msg) => replies.Add((reason, msg)), out bool result, out response);
                Assert.True(result);
                Assert.Equal("", response);
                Assert.Empty(raised);
                var (finish, reply) = Assert.Single(replies);
                Assert.Equal(MsgFinishReason.Completed, finish);
                // The reply is the module's fixed "unavailable" JSON, with status 1 and empty
                // data.
                Assert.True(JToken.DeepEquals(
                    JObject.Parse("{\"type\":\"MediaCard\",\"action\":\"unknown\",\"status\":1,\"keyword\":\"mediacard\",\"response\":\"该功能暂时不可用\",\"data\":\"\"}"),
                    JObject.Parse(reply)));
            }
        }

        [Fact]
        public void OnlyAStoreAppIsRelayedForUninstall()
        {
            var relayed = new List<UninstallAppItem>();
            System.EventHandler<UninstallAppItem> handler = (s, item) => relayed.Add(item);
            // The handler is removed before the assertion, so a failed assertion still leaves the
            // singleton without this subscription.
            Controller.UninstallEvent_UWP += handler;
            var store = new UninstallAppItem { Type = AppType.UWP, DisplayName = "Store app" };
            Controller.UninstallApp(store);
            Controller.UninstallApp(new UninstallAppItem { Type = AppType.Win32, DisplayName = "Desktop app" });
            Controller.UninstallEvent_UWP -= handler;

            // Only the UWP item is relayed, and Assert.Same proves it is the same object that was
            // passed in, not a copy.
            Assert.Same(store, Assert.Single(relayed));
        }
    }
}
