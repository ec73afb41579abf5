using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using Interfaces.Applications;
using Interfaces.Applications.Objects;
using RepositoryManager.Utilities.Filters;

namespace RepositoryManager.Utilities
{
    /// <summary>
    /// Settings, the source site and its connection, and small helpers the controls share.
    /// </summary>
    public static class Utility
    {
        private const string SettingsFileName = "settings.txt";
        private const string AutoFtpKey = "AutoFtp";
        private const string DoNotShowKey = "DoNotShow";
        private const string ClientModeKey = "ClientMode";
        private const string SourceLocationKey = "SourceLocation";

        private static IWebProxy m_proxy;

        #region Settings

        /// <summary>
        /// The program's data folder: settings, log, saved filters and downloads.
        /// </summary>
        public static string DataFolder { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "QuabeDor");

        public static bool CheckAutoFtp()
        {
            return ReadSetting(AutoFtpKey) == bool.TrueString;
        }

        public static void SetAutoFtp(bool bAutoFtp)
        {
            WriteSetting(AutoFtpKey, bAutoFtp.ToString());
        }

        public static bool CheckDoNotShow()
        {
            return ReadSetting(DoNotShowKey) == bool.TrueString;
        }

        public static void SetDoNotShow(bool bDoNotShow)
        {
            WriteSetting(DoNotShowKey, bDoNotShow.ToString());
        }

        public static bool IsInitClientMode()
        {
            return ReadSetting(ClientModeKey) == bool.TrueString;
        }

        public static void SetInitClientMode(bool bClient)
        {
            WriteSetting(ClientModeKey, bClient.ToString());
        }

        /// <summary>
        /// The address of the source site's catalog: a path, a file: URI or an http or ftp address.
        /// </summary>
        public static string SourceLocation
        {
            get { return ReadSetting(SourceLocationKey) ?? ""; }
            set { WriteSetting(SourceLocationKey, value); }
        }

        private static Dictionary<string, string> ReadSettings()
        {
            string path = Path.Combine(DataFolder, SettingsFileName);
            if (!File.Exists(path))
            {
                return new Dictionary<string, string>();
            }
            return File.ReadAllLines(path).Where(l => l.Contains("="))
                .ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
        }

        private static string ReadSetting(string key)
        {
            string value;
            return ReadSettings().TryGetValue(key, out value) ? value : null;
        }

        private static void WriteSetting(string key, string value)
        {
            Dictionary<string, string> settings = ReadSettings();
            settings[key] = value;
            Directory.CreateDirectory(DataFolder);
            File.WriteAllLines(Path.Combine(DataFolder, SettingsFileName), settings.Select(s => s.Key + "=" + s.Value));
        }

        #endregion

        #region Repository Helpers

        /// <summary>
        /// The selected repository's OSes, only those of the filter's kind when Windows or Linux
        /// is chosen; false when no repository is selected.
        /// </summary>
        public static bool GetOSesForRepository(OperatingSystems filter, ref List<IOperatingSystem> operatingSystems)
        {
            IRepository repository = LoadedRepositories.SelectedRepository;
            if (repository == null)
            {
                return false;
            }
            string kind = filter.Kind;
            operatingSystems = repository.Components.SelectMany(c => c.OperatingSystems)
                .Where(os => kind == null || os.Kind == kind).ToList();
            return true;
        }

        public static void SortList(ref List<IPlatform> platforms)
        {
            platforms = platforms.OrderBy(p => p.BrandName).ThenBy(p => p.ModelName).ToList();
        }

        public static void SortList(ref List<IDevice> devices)
        {
            devices = devices.OrderBy(d => d.Name).ToList();
        }

        /// <summary>
        /// True for the repository that came from the source site.
        /// </summary>
        public static bool CheckRepoTreatedAsReadOnly(IRepository repository)
        {
            return repository != null && SourceLocation != "" && repository.Location == SourceLocation;
        }

        public static string GetRepositoryTitle(IRepository repository)
        {
            return repository.Name;
        }

        /// <summary>
        /// Opens the help page that ships beside the program.
        /// </summary>
        public static void LaunchHelp()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help.html");
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }

        public static IController CreateController()
        {
            return new Controller();
        }

        #endregion

        #region Source Site And Connection

        /// <summary>
        /// A path or an address as a URI.
        /// </summary>
        public static Uri ToUri(string location)
        {
            Uri uri;
            if (Uri.TryCreate(location, UriKind.Absolute, out uri))
            {
                return uri;
            }
            return new Uri(Path.GetFullPath(location));
        }

        /// <summary>
        /// A web client that goes through the proxy in use.
        /// </summary>
        public static WebClient CreateWebClient()
        {
            WebClient client = new WebClient();
            if (m_proxy != null)
            {
                client.Proxy = m_proxy;
            }
            return client;
        }

        /// <summary>
        /// Opens a file or address for reading, through the proxy in use.
        /// </summary>
        public static Stream OpenRead(string location)
        {
            Uri uri = ToUri(location);
            if (uri.IsFile)
            {
                return File.OpenRead(uri.LocalPath);
            }
            using (WebClient client = CreateWebClient())
            {
                return new MemoryStream(client.DownloadData(uri));
            }
        }

        /// <summary>
        /// The proxy for the source site's address, or null with the reason.
        /// </summary>
        public static IWebProxy GetProxy(ref string strError)
        {
            if (SourceLocation == "")
            {
                strError = "No source location is set";
                return null;
            }
            return m_proxy ?? WebRequest.GetSystemWebProxy();
        }

        /// <summary>
        /// The proxy every later request uses; null goes back to the system's proxy.
        /// </summary>
        public static void SetProxy(IWebProxy proxy)
        {
            m_proxy = proxy;
        }

        /// <summary>
        /// Asks the source site's catalog: true when it answers, false with the reason. A proxy that
        /// wants credentials (HTTP 407) throws an UnauthorizedAccessException.
        /// </summary>
        public static bool CheckConnection(ref string strError)
        {
            if (SourceLocation == "")
            {
                strError = "No source location is set";
                return false;
            }
            try
            {
                WebRequest request = WebRequest.Create(ToUri(SourceLocation));
                if (m_proxy != null)
                {
                    request.Proxy = m_proxy;
                }
                using (request.GetResponse())
                {
                }
                strError = "";
                return true;
            }
            catch (WebException ex)
            {
                HttpWebResponse response = ex.Response as HttpWebResponse;
                if (response != null && response.StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                {
                    throw new UnauthorizedAccessException(ex.Message, ex);
                }
                strError = ex.Message;
                return false;
            }
        }

        #endregion
    }
}
