/*
 * Runs the updater's check and download steps against loopback HTTP servers. PointFeedAt redirects
 * the singleton's private feed URL, and CheckPackageUpdates then compares the feed's version with
 * the installed version passed in. Download invokes the private download step directly with a
 * prepared local file state and collects every UpdateEvent raised while it runs. Each package
 * lands in its own temporary folder, which its test deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;
using SeldeVia.Common;
using Xunit;

namespace EvritraVoice.Tests
{
    /// <summary>
    /// Part 006: the updater's check and download steps in UpdateCore against a feed and a package
    /// served on 127.0.0.1. The registry holding the installed version is absent here, so the
    /// installed version goes into the comparison UpdateCore.CheckPackageUpdates makes.
    /// </summary>
    public class SeldeViaTests
    {
        /// <summary>
        /// The version, download address and install arguments sit in child elements, and each
        /// updateContent names its language in a lang attribute. The check keeps the inner XML of
        /// the zh-CN and en-US entries as the update text.
        /// </summary>
        private const string Feed =
            "<updates><quatavik><version>3.3.53.10031</version>" +
            "<url>http://127.0.0.1/dtsw/QUATAVIK/VoiceAssistantSetup.exe</url>" +
            "<installArguments>/VERYSILENT /NORESTART</installArguments>" +
            "<updateContent lang=\"zh-CN\"><item>A</item></updateContent>" +
            "<updateContent lang=\"en-US\"><item>Fix A</item><item>Add B</item></updateContent>" +
            "</quatavik></updates>";

        [Fact]
        public void Check_NewerFeedVersionIsAnUpdate_InstalledVersionIsNone()
        {
            using (var server = new LocalServer(c => LocalServer.Send(c.Response, 200, Encoding.UTF8.GetBytes(Feed))))
            {
                PointFeedAt(server);
                // The installed version 3.3.9.20000 counts as older than 3.3.53.10031 only when
                // components compare as numbers (9 < 53). A character comparison would rank it
                // newer, since '9' follows '5'. An equal version, checked below, is no update.
                var (hasNewVersion, info) = UpdateCore.Instance.CheckPackageUpdates(false, "3.3.9.20000");

                Assert.True(hasNewVersion);
                Assert.Equal("3.3.53.10031", info.Version);
                Assert.Equal("http://127.0.0.1/dtsw/QUATAVIK/VoiceAssistantSetup.exe", info.DownloadURL);
                Assert.Equal("/VERYSILENT /NORESTART", info.InstallArguments);
                Assert.Equal("<item>A</item>", info.UpdateContents_zh);
                Assert.Equal("<item>Fix A</item><item>Add B</item>", info.UpdateContents_en);
                Assert.False(UpdateCore.Instance.CheckPackageUpdates(false, "3.3.53.10031").hasNewVersion);
            }
        }

        [Fact]
        public void Check_MalformedFeedGivesNoUpdate()
        {
            // The feed stops before closing its elements, so it cannot be parsed.
            var broken = Encoding.UTF8.GetBytes("<updates><quatavik><version>3.3.53.10031</version>");
            using (var server = new LocalServer(c => LocalServer.Send(c.Response, 200, broken)))
            {
                PointFeedAt(server);
                var (hasNewVersion, info) = UpdateCore.Instance.CheckPackageUpdates(false, "3.3.9.20000");

                Assert.False(hasNewVersion);
                // With no readable feed, the returned info keeps the installed version and has no
                // download address.
                Assert.Equal("3.3.9.20000", info.Version);
                Assert.Null(info.DownloadURL);
            }
        }

        [Fact]
        public void Download_ResumesPartialPackageWithRange_ThenSignatureCheckFails()
        {
            // A fixed seed gives the same bytes on every run, so the served package and the file
            // on disk can be compared byte for byte.
            var package = new byte[200000];
            new Random(6).NextBytes(package);
            const int onDisk = 50000;
            string range = null;
            using (var server = new LocalServer(c =>
            {
                // Records the Range header the download sent. For "bytes=50000-", Substring(6)
                // gives "50000-" and TrimEnd leaves 50000, so the last 150000 bytes go out with
                // status 206. With no header, all 200000 bytes go out with status 200.
                range = c.Request.Headers["Range"];
                var from = range == null ? 0 : int.Parse(range.Substring(6).TrimEnd('-'));
                LocalServer.Send(c.Response, range == null ? 200 : 206, package.Skip(from).ToArray());
            }))
            {
                var path = NewPackagePath();
                File.WriteAllBytes(path, package.Take(onDisk).ToArray());
                // LocalFile_UnDownLoaded with 50000 bytes counted tells the download to continue
                // from that offset.
                var events = Download(server, DownLoadFileStatus.LocalFile_UnDownLoaded, onDisk, path);

                Assert.Equal("bytes=50000-", range);
                Assert.Equal(package, File.ReadAllBytes(path));
                var progress = events.Last(e => e.Status == UpdateStatus.Downloading);
                // Progress counts the bytes already on disk plus those received, so both sizes
                // reach 200000.
                Assert.Equal(package.Length, progress.DownLoadedSize);
                Assert.Equal(package.Length, progress.TotalSize);
                // The package carries no signature, so it is reported as a failed download.
                Assert.DoesNotContain(events, e => e.Status == UpdateStatus.Downloaded);
                Assert.Equal(UpdateStatus.Error, events.Last().Status);
                Assert.Equal(UpdateErrorCode.ERR_Download_Failed, events.Last().ErrorCode);
                Assert.Equal(path, events.Last().LocalStorePath);
                Directory.Delete(Path.GetDirectoryName(path), true);
            }
        }

        [Fact]
        public void Download_SucceedingOnTheLastTry_IsWrittenWhole_ButAPackageWithNoVerifiedSignatureIsRefused()
        {
            // Off Windows CreateFromSignedFile reads a certificate file, so the package is the
            // signer's certificate itself, trusted for this test through the user's root store:
            // a trusted signer whose signature over the package was never verified. WinVerifyTrust
            // verifies that signature, and it is not here, so no package passes off Windows.
            using (var key = RSA.Create(2048))
            using (var signer = new CertificateRequest("CN=Evritra", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
                .CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1)))
            using (var root = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
            {
                var package = signer.Export(X509ContentType.Cert);
                var tries = 0;
                // The certificate is trusted only for this test; the finally block removes it even
                // if an assertion fails.
                root.Open(OpenFlags.ReadWrite);
                root.Add(signer);
                try
                {
                    // Two empty replies, then the package.
                    using (var server = new LocalServer(c => LocalServer.Send(c.Response, ++tries < 3 ? 204 : 200, tries < 3 ? new byte[0] : package)))
                    {
                        var path = NewPackagePath();
                        var events = Download(server, DownLoadFileStatus.LocalFile_NoFile, 0, path);

                        // Three requests show that the download retries after each empty reply and
                        // stops once the package arrives.
                        Assert.Equal(3, tries);
                        Assert.Equal(package, File.ReadAllBytes(path));
                        Assert.Equal(package.Length, events.Last(e => e.Status == UpdateStatus.Downloading).DownLoadedSize);
                        Assert.DoesNotContain(events, e => e.Status == UpdateStatus.Downloaded);
                        Assert.Equal(UpdateStatus.Downloading, events.First().Status);
                        Assert.Equal(UpdateStatus.Error, events.Last().Status);
                        Directory.Delete(Path.GetDirectoryName(path), true);
                    }
                }
                finally
                {
                    root.Remove(signer);
                }
            }
        }

        /// <summary>
        /// Points the production feed URL that UpdateCore keeps at the server.
        /// </summary>
        private static void PointFeedAt(LocalServer server)
        {
            // The field is private and per instance, so it is set on the shared singleton. The
            // handlers ignore the path, so any file name under the server serves the feed.
            typeof(UpdateCore).GetField("_updateInfoUrl", BindingFlags.Instance | BindingFlags.NonPublic)
                .SetValue(UpdateCore.Instance, server.Url + "dtsw/QUATAVIK/VoiceAssistant.xml");
        }

        private static string NewPackagePath()
        {
            var dir = Path.Combine(Path.GetTempPath(), "seldevia-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, "VoiceAssistantSetup.exe");
        }

        /// <summary>
        /// Downloads the server's package into path as DownloadPackages does once it knows the local
        /// file (its own start reads the INI file through kernel32, which is not here), and returns
        /// the events raised.
        /// </summary>
        private static List<UpdateEventData> Download(LocalServer server, DownLoadFileStatus status, long onDisk, string path)
        {
            var info = new UpdateInfoData {Version = "3.3.53.10031", DownloadURL = server.Url + "VoiceAssistantSetup.exe"};
            var fileInfo = new DownLoadFileInfoData {FileStatus = status, CurrentDownLoadSize = onDisk, LocalStorePath = path};
            var events = new List<UpdateEventData>();
            Action<UpdateEventData> record = e => events.Add(e);
            // The handler is removed in finally so that later tests on the same singleton do not
            // add events to this list.
            UpdateCore.Instance.UpdateEvent += record;
            try
            {
                // Because the private step is invoked through reflection, any exception it throws
                // arrives wrapped in TargetInvocationException.
                typeof(UpdateCore).GetMethod("DownLoadInstallPack", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(UpdateCore.Instance, new object[] {info, fileInfo});
            }
            finally
            {
                UpdateCore.Instance.UpdateEvent -= record;
            }

            return events;
        }

        /// <summary>
        /// An HttpListener on 127.0.0.1 that hands each request to handle; ZalsaBex's tests serve
        /// their feed through it too.
        /// </summary>
        internal sealed class LocalServer : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();

            public readonly string Url;

            public LocalServer(Action<HttpListenerContext> handle)
            {
                // Port 0 lets the system pick an unused loopback port, which is read back and
                // released before the listener binds it.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Url = $"http://127.0.0.1:{((IPEndPoint) probe.LocalEndpoint).Port}/";
                probe.Stop();
                _listener.Prefixes.Add(Url);
                _listener.Start();
                Task.Run(() =>
                {
                    while (_listener.IsListening)
                    {
                        try
                        {
                            // GetContext blocks until a request arrives. After Dispose closes the
                            // listener the wait throws, the empty catch absorbs it, and
                            // IsListening ends the loop. Exceptions from handle are absorbed the
                            // same way, so serving continues.
                            handle(_listener.GetContext());
                        }
                        catch (Exception)
                        {
                        }
                    }
                });
            }

            public static void Send(HttpListenerResponse response, int status, byte[] body)
            {
                response.StatusCode = status;
                // The length is declared before any body bytes are written, so the client knows
                // where the body ends; an empty body gives 0, as in the 204 replies.
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
                response.Close();
            }

            public void Dispose()
            {
                _listener.Close();
            }
        }
    }
}
