/*
 * These tests check the JSON status messages an updater singleton builds from an XML feed, and a
 * window event sent to a named pipe. The feed comes from a local HTTP server whose URL is written
 * into a private field by reflection. The private CheckStatus method is then called through Check,
 * and its string result is parsed as JSON. The pipe test opens the server end before sending, so
 * the sender has something to connect to.
 */
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;
using ZalsaBex.Entity;
using ZalsaBex.Utils;

namespace EvritraVoice.Tests
{
    /// <summary>
    /// Part 002: the status messages ZalsaBex's UpdateCore builds for its window from a feed on
    /// 127.0.0.1, and the window events it reports to the client over the named pipe. The window
    /// itself is WPF and is not touched.
    /// </summary>
    public class ZalsaBexTests
    {
        /// <summary>
        /// The feed offers 3.3.53.10031 with change items in two languages. The Chinese block has
        /// newlines and indentation around its items, which must not survive into the joined text.
        /// </summary>
        private const string Feed =
            "<updates><quatavik><version>3.3.53.10031</version>" +
            "<url>http://127.0.0.1/dtsw/test/QUATAVIK/VoiceAssistantSetup.exe</url>" +
            "<updateContent lang=\"zh-CN\">\n  <item>修复A</item>\n  <item>新增B</item>\n</updateContent>" +
            "<updateContent lang=\"en-US\"><item>Fix A</item><item>Add B</item></updateContent>" +
            "</quatavik></updates>";

        [Fact]
        public void Check_NewerVersionAsks_SameVersionIsLatest_NoFeedIsNotFound()
        {
            using (var server = new SeldeViaTests.LocalServer(context =>
            {
                // Only this exact path gets the feed; every other path gets a 404 with an empty
                // body.
                var found = context.Request.Url.AbsolutePath == "/dtsw/test/QUATAVIK/VoiceAssistant.xml";
                SeldeViaTests.LocalServer.Send(context.Response, found ? 200 : 404, Encoding.UTF8.GetBytes(found ? Feed : ""));
            }))
            {
                // The test feed is the one the window's test flag selects.
                var feedUrl = typeof(SeldeVia.Common.UpdateCore).GetField("_testUpdateInfoUrl", BindingFlags.Instance | BindingFlags.NonPublic);
                feedUrl.SetValue(SeldeVia.Common.UpdateCore.Instance, server.Url + "dtsw/test/QUATAVIK/VoiceAssistant.xml");

                // Installed 3.3.9 against offered 3.3.53 counts as newer, so the parts are
                // compared as numbers; text comparison would rank "3.3.9" higher.
                var newer = Check("3.3.9.20000");
                Assert.Equal("CHECKFORVERSONINFO", (string) newer["status"]);
                Assert.Equal("3.3.53.10031", (string) newer["version"]);
                Assert.Equal("修复A|新增B", (string) newer["updateContents_Zh"]);
                Assert.Equal("Fix A|Add B", (string) newer["updateContents_En"]);
                // Fields that only a download fills are present as empty strings.
                foreach (var key in new[] { "path", "errcode", "downloaded", "total" })
                {
                    Assert.Equal("", (string) newer[key]);
                }

                var latest = Check("3.3.53.10031");
                Assert.Equal("NOUPDATESVERSION", (string) latest["status"]);
                Assert.Equal("", (string) latest["errcode"]);

                // Pointing at a missing path makes the server answer 404, which yields the error
                // status with code "1004".
                feedUrl.SetValue(SeldeVia.Common.UpdateCore.Instance, server.Url + "missing.xml");
                var notFound = Check("3.3.9.20000");
                Assert.Equal("UPDATESVERSIONERR", (string) notFound["status"]);
                Assert.Equal("1004", (string) notFound["errcode"]);
            }
        }

        [Fact]
        public async Task UiEvent_ReachesPipeServerAsItsName()
        {
            using (var server = new NamedPipeServerStream("__zalsabex_object__", PipeDirection.In))
            {
                // The wait is started before sending, so the sender's connection attempt finds a
                // listening server.
                var connected = server.WaitForConnectionAsync();
                CommonHelper.Instance.SendIPCLudpMsg((int) ToClientDataType.Check32Confirm);
                await connected;
                using (var reader = new StreamReader(server, Encoding.UTF8))
                {
                    // ReadToEnd returns once the sender closes its end; the text is the enum
                    // member's name, not its number.
                    Assert.Equal("Check32Confirm", reader.ReadToEnd());
                }
            }
        }

        private static JObject Check(string installedVersion)
        {
            // CheckStatus is non-public and is invoked by reflection, so it breaks at run time if
            // its name or parameters change.
            var message = (string) typeof(UpdateCore).GetMethod("CheckStatus", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(UpdateCore.Instance, new object[] { true, installedVersion });
            return JObject.Parse(message);
        }
    }
}
