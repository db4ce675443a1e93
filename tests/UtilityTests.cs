/*
 * Tests for Utility that check configuration path naming, byte and text downloads from one URL,
 * and failover across several web roots. Each root is a WebServer on loopback holding fixed
 * bodies. The multi-root tests expect roots to be tried in list order, with refused connections,
 * 404s and empty bodies passed over, and the last root's failure raised when none answers.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using FenneVo.Configuration;
using Xunit;

namespace FenneVo.Tests {
    public class UtilityTests {
        const string json = "{\"Version\": 2}";

        [Fact]
        public void ConfigurationPathIsProcessNameWithConfigJson() {
            Assert.Equal("FutureVIPMain.config.json", Utility.GetConfigurationPath("/opt/app/FutureVIPMain.exe"));
        }

        [Fact]
        public async Task DownloadsBytesAndTextFromOneURL() {
            // Encoding.Unicode is UTF-16, and the non-ASCII letters mean a decode with any other
            // encoding would not match the original string.
            byte[] mBytes = Encoding.Unicode.GetBytes("grüße");
            using (WebServer mServer = new WebServer(new Dictionary<string, byte[]> { { "a.txt", mBytes } })) {
                Assert.Equal(mBytes, await Utility.GetWebResponseBytes(mServer.RootURL + "a.txt"));
                Assert.Equal("grüße", await Utility.GetWebResponseString(mServer.RootURL + "a.txt", Encoding.Unicode));
            }
        }

        [Fact]
        public async Task MirrorsArePassedOverUntilOneAnswers() {
            // This URL names a port that was free and then released, with no server started on it,
            // so connecting is expected to be refused.
            string mRefusing = WebServer.GetFreeRootURL();
            // mError holds no bodies, so every path gets a 404; mEmpty answers a.json with a
            // zero-length body.
            using (WebServer mError = new WebServer(new Dictionary<string, byte[]>()))
            using (WebServer mEmpty = new WebServer(new Dictionary<string, byte[]> { { "a.json", new byte[0] } }))
            using (WebServer mGood = new WebServer(new Dictionary<string, byte[]> { { "a.json", Encoding.UTF8.GetBytes(json) } })) {
                // refusing, error and empty-body roots each passed over for the next
                List<string> mRoots = new List<string> { mRefusing, mError.RootURL, mEmpty.RootURL, mGood.RootURL };
                Assert.Equal(json, await Utility.GetWebResponseString("a.json", mRoots, Encoding.UTF8));

                // all failing: the last root's error
                WebException mException = await Assert.ThrowsAsync<WebException>(() =>
                    Utility.GetWebResponseBytes("a.json", new List<string> { mEmpty.RootURL, mRefusing, mError.RootURL }));
                // The list ends with mError, so the exception is expected to carry its 404
                // response, read through the HttpWebResponse cast.
                Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)mException.Response).StatusCode);

                // a last root with an empty body
                await Assert.ThrowsAsync<ArgumentException>(() =>
                    Utility.GetWebResponseBytes("a.json", new List<string> { mRefusing, mEmpty.RootURL }));
            }
        } // MirrorsArePassedOverUntilOneAnswers

        [Fact]
        public async Task DownloadsFileSystemEntryByWebPath() {
            using (WebServer mServer = new WebServer(new Dictionary<string, byte[]> { { "bin/app.json", Encoding.UTF8.GetBytes(json) } })) {
                Configuration.Record mRecord = new Configuration.Record();
                mRecord.WebRootURL.Add(mServer.RootURL);
                AUFileSystem mFileSystem = new AUFileSystem { WebPath = "bin/app.json" };
                // Setting only WebPath yields a LocalPath with the forward slash turned into a
                // backslash.
                Assert.Equal("bin\\app.json", mFileSystem.LocalPath);

                // fetched by its web path, not by the local path set
                mFileSystem.LocalPath = "app.json";
                Assert.Equal("app.json", mFileSystem.LocalPath);
                // The server holds only bin/app.json, so a match here shows the AUFileSystem
                // overload requested WebPath.
                Assert.Equal(json, await Utility.GetWebResponseString(mFileSystem, mRecord.WebRootURL, Encoding.UTF8));
            }
        } // DownloadsFileSystemEntryByWebPath
    }
}
