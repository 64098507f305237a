/*
 * Checks UpdateChecker and UpdaterConfig against a local HTTP server that serves the update-server
 * folder next to the test binaries. The first test points UPDATER_WEB_URL at that server and reads
 * the latest version and the file list. It then downloads every listed file from the URL made of
 * the web root, the version, the target directory and the encoded path and name, and compares each
 * size with the listed one. The second test checks how target names map to folders.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Web;
using UpdaterLib.Config;
using UpdaterLib.Model;
using UpdaterLib.Util;
using Xunit;

namespace SolsaNor.Tests
{
    public class UpdaterLibTests
    {
        [Fact]
        public void UpdateCheck_FindsNewerVersionAndListsItsFilesAtTheirUrls()
        {
            using (StandInServer server = new StandInServer())
            {
                // A static setting: every later UpdateChecker call in the process reads this
                // address.
                UpdaterConfig.UPDATER_WEB_URL = server.Url + "/update";

                SNTVersion latest = UpdateChecker.GetServerVersion();
                Assert.Equal("1.2.3", latest.ToString());

                UpdateInfo info = UpdateChecker.GetUpdateInfo();
                Assert.Equal(3, info.GetFileCount());
                // The total size is the sum of the three listed file sizes.
                Assert.Equal(62 + 59 + 12, info.GetFileSize());

                // Each file is served at the URL UpdateForm builds, with the size the list gives.
                using (WebClient client = new WebClient())
                {
                    foreach (UpdateSet set in info.DataSets.SelectMany(d => d.DataSet.Values))
                    {
                        // Any target starting with CUSTOM, including one with a path after it, is
                        // served from the CUSTOM folder.
                        string target = set.TargetDirectory.StartsWith("CUSTOM") ? "CUSTOM" : set.TargetDirectory;
                        foreach (ListModel file in set.FileSets.SelectMany(f => f.Collection))
                        {
                            // Path and name are encoded separately so that characters such as
                            // spaces in them don't break the URL.
                            string url = string.Format("{0}/{1}/{2}/{3}/{4}", info.WebRootURL, latest, target,
                                HttpUtility.UrlPathEncode(file.FilePath), HttpUtility.UrlPathEncode(file.FileName));
                            Assert.Equal(file.FileSize, client.DownloadData(url).LongLength);
                        }
                    }
                }
            }
        }

        [Fact]
        public void GetFullDirectoryName_CustomIsItsOwnPathAndOtherTargetsLieInTheProgramFolder()
        {
            // Variables in a CUSTOM path are expanded and the trailing slash is dropped; ROOT is
            // the current directory, any other name a subfolder of it, and a bare CUSTOM with no
            // path throws.
            Environment.SetEnvironmentVariable("SOLSANOR_TEST_DIR", "/srv/tools");

            Assert.Equal("/srv/tools/extra", UpdaterConfig.GetFullDirectoryName("CUSTOM:%SOLSANOR_TEST_DIR%/extra/"));
            Assert.Equal(Environment.CurrentDirectory, UpdaterConfig.GetFullDirectoryName("ROOT"));
            Assert.Equal(Path.Combine(Environment.CurrentDirectory, "plugins"), UpdaterConfig.GetFullDirectoryName("plugins"));
            Assert.Throws<ArgumentException>(() => UpdaterConfig.GetFullDirectoryName("CUSTOM"));
        }

        /// <summary>stubs/update-server served by python3 -m http.server on a free port of 127.0.0.1.</summary>
        private sealed class StandInServer : IDisposable
        {
            private readonly Process process;
            public readonly string Url;

            public StandInServer()
            {
                // Binding port 0 lets the system pick a free port, which is read and released so
                // the server can bind it.
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();

                string root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "update-server");
                process = Process.Start(new ProcessStartInfo("python3",
                    string.Format("-m http.server {0} --bind 127.0.0.1 --directory \"{1}\"", port, root))
                {
                    UseShellExecute = false,
                    RedirectStandardError = true
                });
                Url = "http://127.0.0.1:" + port;

                // Polls the port every 100 ms until a connection succeeds; after 101 failed
                // attempts, about ten seconds, the last SocketException is rethrown.
                for (int i = 0; ; i++)
                {
                    try
                    {
                        using (new TcpClient("127.0.0.1", port)) return;
                    }
                    catch (SocketException)
                    {
                        if (i == 100) throw;
                        Thread.Sleep(100);
                    }
                }
            }

            public void Dispose()
            {
                // WaitForExit after Kill makes sure the server is gone before the next test starts
                // another.
                process.Kill();
                process.WaitForExit();
            }
        }
    }
}
