/*
 * Exercises the shared HTTP client, the request agent's token, licence and summary calls, the file
 * digest check, the logger and the native tracker wrapper against real local resources. The nested
 * LocalServer listens on a loopback port, records every request and answers through a reply
 * function that each test supplies. Assertions can therefore check both what the client returns
 * and what actually went over the wire. Agent tests first redirect the agent's private static
 * endpoint fields to that server through reflection, and the logger test reaches its private crash
 * handler the same way. Temporary paths use fresh GUIDs so runs never collide.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Reflection;
using Evritra.Voice.Common;
using Evritra.Voice.Common.Http;
using Evritra.Voice.Common.LUDP;
using Xunit;

namespace EvritraVoice.Tests
{
    public class CommonTests
    {
        /// <summary>
        /// An HttpListener on 127.0.0.1 that records each request and answers it through reply,
        /// which returns the status and the body to send.
        /// </summary>
        private sealed class LocalServer : IDisposable
        {
            /// <summary>
            /// Snapshot of one incoming request, taken before the reply is sent, so a test can
            /// still inspect it after the client call has returned.
            /// </summary>
            public sealed class Received
            {
                public string Method;
                public string PathAndQuery;
                public WebHeaderCollection Headers;
                public string ContentType;
                public string Body;
            }

            private readonly HttpListener _listener = new HttpListener();
            /// <summary>
            /// Maps each recorded request to the status code and UTF-8 body to answer with.
            /// </summary>
            private readonly Func<Received, (int, string)> _reply;

            /// <summary>
            /// The serving task appends to this list under a lock on the list itself. Each entry is
            /// added before its response is written, so once a test has awaited the client's
            /// answer, the entry is already there.
            /// </summary>
            public List<Received> Requests { get; } = new List<Received>();
            public string Url { get; }

            public LocalServer(Func<Received, (int, string)> reply)
            {
                _reply = reply;
                Url = "http://127.0.0.1:" + FreePort() + "/";
                _listener.Prefixes.Add(Url);
                _listener.Start();
                // Serving runs on the thread pool so the constructor returns as soon as the
                // listener has started; requests are then handled one at a time in arrival order.
                Task.Run(Serve);
            }

            public static int FreePort()
            {
                // Binding port 0 makes the system choose an unused port. Reading it back and
                // stopping the probe leaves that number free, and the refused-connection test
                // relies on nothing listening there afterwards.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                return port;
            }

            private async Task Serve()
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await _listener.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        // Closing the listener in Dispose makes a pending wait fail, and returning
                        // here turns that into a normal end of the serving loop.
                        return;
                    }
                    var received = new Received
                    {
                        Method = context.Request.HttpMethod,
                        PathAndQuery = context.Request.Url.PathAndQuery,
                        Headers = (WebHeaderCollection)context.Request.Headers,
                        ContentType = context.Request.ContentType,
                        Body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd(),
                    };
                    lock (Requests)
                    {
                        Requests.Add(received);
                    }
                    var (status, body) = _reply(received);
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    // The status is set before any body bytes are written, because writing starts
                    // the response; Close then completes the exchange.
                    context.Response.StatusCode = status;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }

            public void Dispose()
            {
                _listener.Close();
            }
        }

        #region HttpRequest

        [Fact]
        public async Task HttpRequestGetsWithTheGivenHeaders()
        {
            using (var server = new LocalServer(r => (200, "hello")))
            {
                var headers = new Dictionary<string, string> { { "tokenCUI", "T1" } };
                HttpResult result = await new HttpRequest(server.Url + "getNotify/?a=1", headers).GetRequestAsync();

                Assert.True(result.IsSuccess);
                Assert.Equal(200, result.StatusCode);
                Assert.Equal("hello", result.Content);
                Assert.Equal("GET", server.Requests[0].Method);
                Assert.Equal("/getNotify/?a=1", server.Requests[0].PathAndQuery);
                Assert.Equal("T1", server.Requests[0].Headers["tokenCUI"]);
            }
        }

        [Fact]
        public async Task HttpRequestPostsTheString()
        {
            using (var server = new LocalServer(r => (200, "ok")))
            {
                HttpResult result = await new HttpRequest(server.Url + "getFeedBackURL?a=1", new Dictionary<string, string>()).PostSrtingRequestAsync("a=1&b=2");

                Assert.True(result.IsSuccess);
                Assert.Equal("POST", server.Requests[0].Method);
                Assert.Equal("a=1&b=2", server.Requests[0].Body);
            }
        }

        [Fact]
        public async Task HttpRequestUploadsOnePartPerFileNamedAfterItsPath()
        {
            using (var server = new LocalServer(r => (200, "ok")))
            {
                var buffers = new List<byte[]> { Encoding.ASCII.GetBytes("first"), Encoding.ASCII.GetBytes("second") };
                var paths = new List<string> { Path.Combine("logs", "a.png"), Path.Combine("logs", "b.log") };
                // Null headers must be accepted. Each buffer pairs with the path at the same
                // index, and only the file name of each path may appear in the multipart body, as
                // both name and filename; the absent "logs" folder name confirms this.
                HttpResult result = await new HttpRequest(server.Url + "feedback?x=1", null).UploadFilesRequestAsync(buffers, paths);

                Assert.True(result.IsSuccess);
                var request = server.Requests[0];
                Assert.StartsWith("multipart/form-data", request.ContentType);
                Assert.Contains("name=a.png; filename=a.png", request.Body);
                Assert.Contains("name=b.log; filename=b.log", request.Body);
                Assert.Contains("first", request.Body);
                Assert.Contains("second", request.Body);
                Assert.DoesNotContain("logs", request.Body);
            }
        }

        [Fact]
        public async Task HttpRequestReturnsAFailedReplyAndAFailureToConnect()
        {
            using (var server = new LocalServer(r => (500, "broken")))
            {
                // A non-2xx reply is not a success, but it still carries the status code and body
                // the server sent.
                HttpResult result = await new HttpRequest(server.Url, null).GetRequestAsync();
                Assert.False(result.IsSuccess);
                Assert.Equal(500, result.StatusCode);
                Assert.Equal("broken", result.Content);
            }

            // No listener holds this port, so the connection fails; the result reports failure
            // with an error message instead of throwing.
            HttpResult refused = await new HttpRequest("http://127.0.0.1:" + LocalServer.FreePort() + "/", null).GetRequestAsync();
            Assert.False(refused.IsSuccess);
            Assert.NotNull(refused.ErrorMessage);
        }

        #endregion

        #region HttpRequestAgent

        /// <summary>
        /// Overwrites a private static URL field of the agent. A misspelt field name makes GetField
        /// return null and the call throw. The value stays set for the rest of the process, so each
        /// test points every field it uses again.
        /// </summary>
        private static void PointAt(string field, string url)
        {
            typeof(HttpRequestAgent).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, url);
        }

        [Fact]
        public void AnonymousTokenTakesANonceThenPostsWithIt()
        {
            // One server answers both steps by path: "/nonce" gets the nonce "n1", and any other
            // path gets the token data. That data's expire_in is a string that must come back as
            // the integer 3600.
            using (var server = new LocalServer(r => r.PathAndQuery == "/nonce"
                ? (200, "{\"code\":0,\"data\":\"n1\"}")
                : (200, "{\"code\":0,\"data\":{\"access_token\":\"T\",\"expire_in\":\"3600\",\"anonymous_id\":\"A2\"}}")))
            {
                PointAt("_urlCsf", server.Url + "nonce");
                PointAt("_urlAnonymous", server.Url + "simpletoken");
                int expireTime = 0;
                int errcode = 0;

                string token = HttpRequestAgent.GetAccessTokenAnonymous(ref expireTime, ref errcode);

                Assert.Equal("T", token);
                Assert.Equal(3600, expireTime);
                Assert.Equal(0, errcode);
                // Two requests show that the nonce is fetched first. The token post is then sent
                // with the nonce in the csrf_token header and an empty anonymous_id in the body.
                Assert.Equal(2, server.Requests.Count);
                Assert.Equal("POST", server.Requests[1].Method);
                Assert.Equal("n1", server.Requests[1].Headers["csrf_token"]);
                Assert.Contains("\"anonymous_id\":\"\"", server.Requests[1].Body);
            }
        }

        [Fact]
        public void AnonymousTokenStopsAtANonceErrorCode()
        {
            // Every reply carries code 5, so the nonce step fails. The agent returns null, passes
            // 5 out through errcode and never makes the second request.
            using (var server = new LocalServer(r => (200, "{\"code\":5}")))
            {
                PointAt("_urlCsf", server.Url + "nonce");
                PointAt("_urlAnonymous", server.Url + "simpletoken");
                int expireTime = 0;
                int errcode = 0;

                Assert.Null(HttpRequestAgent.GetAccessTokenAnonymous(ref expireTime, ref errcode));
                Assert.Equal(5, errcode);
                Assert.Single(server.Requests);
            }
        }

        [Fact]
        public async Task LicenceCodeIsRedeemedWithTheBearerToken()
        {
            using (var server = new LocalServer(r => (200, "{\"code\":0}")))
            {
                // The field ends in "language=", and the agent appends Language to it, giving the
                // path "/coderedeem?language=en" that is checked below.
                PointAt("_urlCodeCharge", server.Url + "coderedeem?language=");
                HttpRequestAgent.CuiToken = "T";
                HttpRequestAgent.Language = "en";

                string reply = await HttpRequestAgent.ChargebyCode("X");

                Assert.Equal("{\"code\":0}", reply);
                Assert.Equal("/coderedeem?language=en", server.Requests[0].PathAndQuery);
                Assert.Equal("Bearer T", server.Requests[0].Headers["Authorization"]);
                Assert.Equal("{\"license_code\": \"X\"}", server.Requests[0].Body);
            }
        }

        [Fact]
        public async Task SummaryRequestKeepsQuotesAndLineBreaksOfTheText()
        {
            using (var server = new LocalServer(r => (200, "{\"code\":0}")))
            {
                PointAt("_urlSummary", server.Url + "summary");
                HttpRequestAgent.CuiToken = "T";
                // Quotes, a line break and a backslash all need escaping in JSON. Parsing the
                // received body and reading payload.content back proves the text reached the
                // server unchanged.
                string content = "He said \"yes\",\nthen left C:\\temp.";

                string reply = await HttpRequestAgent.GetTranslateSummaryAsync(new List<string> { "en", "zh", "Notes", content, "200", "0.3", "abstract" });

                Assert.Equal("{\"code\":0}", reply);
                var body = Newtonsoft.Json.Linq.JObject.Parse(server.Requests[0].Body);
                Assert.Equal(content, (string)body["payload"]["content"]);
            }
        }

        #endregion

        [Fact]
        public void FileHashMatchesOnlyTheRightDigestOfAnExistingFile()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            File.WriteAllText(path, "abc");
            try
            {
                // The check must accept this digest of the bytes written above in either letter
                // case, and reject it once its 'b' characters become 'c'. A missing file gives
                // false rather than an exception.
                const string sha256 = "ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad";
                Assert.True(CertificateValidator.Instance.CheckFileHash(path, sha256));
                Assert.True(CertificateValidator.Instance.CheckFileHash(path, sha256.ToUpperInvariant()));
                Assert.False(CertificateValidator.Instance.CheckFileHash(path, sha256.Replace('b', 'c')));
                Assert.False(CertificateValidator.Instance.CheckFileHash(path + ".missing", sha256));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void LoggerWritesToTheFileLoadConfig2NamesAtItsLevel()
        {
            // The folders under the temp path do not exist yet, so the logger must create them
            // when it writes the file.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "srv", "test.log");
            // A fresh logger name per run keeps this configuration apart from any set up earlier
            // in the process. INFO is the threshold that lets Info through and drops Debug.
            Logger.Instance.LoadConfig2(path, "CommonTests" + Guid.NewGuid(), "INFO");

            Logger.Instance.Info("CommonTests", "Write", "value {0}", 42);
            Logger.Instance.Debug("CommonTests", "Write", "below the level");
            // A crash is written whole: its type, its message (braces and all) and its call stack.
            Exception crash;
            try
            {
                throw new InvalidOperationException("crashed {x}");
            }
            catch (Exception ex)
            {
                crash = ex;
            }
            // The crash handler is private, so it is invoked directly with a null sender and an
            // exception marked as terminating.
            typeof(Logger).GetMethod("UnhandledExceptionHandler", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Logger.Instance, new object[] { null, new UnhandledExceptionEventArgs(crash, true) });

            // FileShare.ReadWrite lets the file open while the logger may still hold it for
            // writing.
            using (var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                string text = reader.ReadToEnd();
                Assert.Contains("CommonTests::Write:", text);
                Assert.Contains("value 42", text);
                Assert.DoesNotContain("below the level", text);
                // The braces in the message appear literally, so the crash text is not run through
                // format substitution. The test method's name checked next comes from the captured
                // call stack.
                Assert.Contains("Applicaton crash!!! System.InvalidOperationException: crashed {x}", text);
                Assert.Contains(nameof(LoggerWritesToTheFileLoadConfig2NamesAtItsLevel), text);
            }
        }

        [Fact]
        public void ProductStatusIsTheNativeTrackersAnswer()
        {
            // The product status is sent whatever the user's opt-in, through the native library
            // that the wrapper set up on first use; once the library has finished it refuses.
            Assert.Equal(0, LudpWapper.Instance.TrackProductStatus("StatusChange", "Active"));
            // Finish acts on the shared native library, so the instance answers -1 from here on
            // for the rest of the process.
            LudpWapper.Finish();
            Assert.Equal(-1, LudpWapper.Instance.TrackProductStatus("StatusChange", "Active"));
        }
    }
}
