/*
 * Checks the Utility settings, the source-site connection check and its background ping, the
 * read-only treatment of the source repository, saved filter round trips and a dialog's close
 * command. Settings are static and stored under Utility.DataFolder, so switching that folder away
 * and back shows they are read again from disk. The proxy test runs a single-use TCP listener on a
 * loopback port that answers one request with a 407 response.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Interfaces.Applications.Objects;
using QuabeDor.Dialog.Dialogs;
using RepositoryManager.Utilities;
using RepositoryManager.Utilities.Filters;
using Utilities;
using Xunit;

namespace QuabeDor.Tests
{
    /// <summary>
    /// Settings, the source site's connection, saved filters, and the start's welcome options.
    /// </summary>
    public class SettingsAndConnectionTests : LibraryTestBase
    {
        [Fact]
        public void SettingsSurviveAReloadFromTheFile()
        {
            // The original folder is kept so it can be restored after the detour below.
            string dataFolder = Utility.DataFolder;
            Utility.SetAutoFtp(true);
            Utility.SetInitClientMode(true);
            Utility.SourceLocation = SourceCatalog;

            // An empty folder yields defaults, auto FTP off and an empty source location; going
            // back to the original folder must bring the saved values back.
            Utility.DataFolder = Path.Combine(m_folder, "other");
            Assert.False(Utility.CheckAutoFtp());
            Assert.Equal("", Utility.SourceLocation);
            Utility.DataFolder = dataFolder;

            Assert.True(Utility.CheckAutoFtp());
            Assert.True(Utility.IsInitClientMode());
            Assert.False(Utility.CheckDoNotShow());
            Assert.Equal(SourceCatalog, Utility.SourceLocation);
        }

        [Fact]
        public void ConnectionAnswersForTheSourceCatalog()
        {
            string strError = "";
            // A file URI to the catalog connects, while a path to a missing file fails and fills
            // strError.
            Utility.SourceLocation = new Uri(SourceCatalog).AbsoluteUri;
            Assert.True(Utility.CheckConnection(ref strError));

            Utility.SourceLocation = Path.Combine(m_folder, "missing.xml");
            Assert.False(Utility.CheckConnection(ref strError));
            Assert.NotEqual("", strError);
        }

        [Fact]
        public async Task ProxyWantingCredentialsThrowsUnauthorizedAccess()
        {
            // Port 0 lets the operating system pick a free port, which is read back from
            // LocalEndpoint to build the URL.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Task answer = Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader request = new StreamReader(stream);
                    // Reads request header lines up to the blank line that ends them, then answers
                    // with a 407 carrying a Basic challenge and closes the connection.
                    while (!string.IsNullOrEmpty(request.ReadLine()))
                    {
                    }
                    byte[] response = Encoding.ASCII.GetBytes("HTTP/1.1 407 Proxy Authentication Required\r\nProxy-Authenticate: Basic realm=\"proxy\"\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                    stream.Write(response, 0, response.Length);
                }
            });
            Utility.SourceLocation = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/catalog.xml";
            string strError = "";

            try
            {
                // A 407 answer must surface as an UnauthorizedAccessException rather than as a
                // false result.
                Assert.Throws<UnauthorizedAccessException>(() => Utility.CheckConnection(ref strError));
            }
            finally
            {
                // Awaiting the server task before stopping the listener lets it finish and passes
                // on any exception it raised.
                await answer;
                listener.Stop();
            }
        }

        [Fact]
        public void PingReportsTheConnectionAnswer()
        {
            Utility.SourceLocation = Path.Combine(m_folder, "missing.xml");
            ConnectionPing ping = new ConnectionPing();
            bool? bAnswer = null;
            string strAnswer = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            // PingCompleted passes the result and error text; setting done lets the test wait up
            // to ten seconds for the background check.
            ping.PingCompleted += (bResult, strError) => { bAnswer = bResult; strAnswer = strError; done.Set(); };

            ping.Start();

            Assert.True(done.Wait(10000));
            Assert.False(bAnswer);
            Assert.NotEqual("", strAnswer);
        }

        [Fact]
        public void SourceRepositoryIsReadOnlyAndNotSaved()
        {
            Utility.SourceLocation = SourceCatalog;
            IRepository source = LoadedRepositories.Load(SourceCatalog);
            LoadedRepositories.SelectedRepository = source;
            ChangedRepositories.MarkChanged(source);
            DateTime written = File.GetLastWriteTimeUtc(SourceCatalog);

            // With SourceLocation pointing at the catalog, the repository read from it counts as
            // read-only while the test repository does not; SaveSelected then refuses, the
            // repository stays marked changed and the file's write time is unchanged.
            Assert.True(Utility.CheckRepoTreatedAsReadOnly(source));
            Assert.False(Utility.CheckRepoTreatedAsReadOnly(LoadTestRepository()));
            LoadedRepositories.SelectedRepository = source;
            Assert.False(LoadedRepositories.SaveSelected());
            Assert.True(ChangedRepositories.IsChangedRepository(source));
            Assert.Equal(written, File.GetLastWriteTimeUtc(SourceCatalog));
        }

        [Fact]
        public void SavedFilterReadsBackWithItsFilters()
        {
            SearchFilters filters = new SearchFilters();
            filters.AddFilter(new Criticality { Urgent = true });
            // Filters of three kinds, including a selected OS code and an exact date, must all
            // survive the write and the read.
            filters.AddFilter(new OperatingSystems { All = false, Linux = true, SelectedOSes = { "RHEL5" } });
            filters.AddFilter(new ReleaseDate { ExactDate = true, PriorTo = false, ComponentReleaseDate = new DateTime(2012, 3, 1) });
            SerializedFilter saved = SearchUtilities.SaveSearchFilter("Urgent Linux", filters);
            string strError = "";

            SerializedFilter read = SearchUtilities.GetSearchFilter(saved.FileName, ref strError);

            // The read copy equals the saved one and renders the same text; a missing file gives
            // null and an error message.
            Assert.Equal(saved, read);
            Assert.Equal(filters.ToString(), read.Filters.ToString());
            Assert.Null(SearchUtilities.GetSearchFilter(Path.Combine(m_folder, "missing.xml"), ref strError));
            Assert.NotEqual("", strError);
        }

        [Fact]
        public void CloseCommandRaisesRequestClose()
        {
            CloneBundleViewModel vm = new CloneBundleViewModel(new Bundle { ID = "B-1", Name = "Bundle", Version = "1.0", OSType = "Linux" });
            bool bClosed = false;
            vm.RequestClose += (sender, e) => bClosed = true;

            // Executing CloseCommand must raise RequestClose.
            vm.CloseCommand.Execute(null);

            Assert.True(bClosed);
        }
    }
}
