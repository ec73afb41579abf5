/*
 * Gives each xUnit test its own temporary folder and resets the static repository, selection and
 * proxy state the library keeps. xUnit creates a new instance per test, so the constructor runs
 * before each test and Dispose after it. Parallel runs are turned off for the assembly because
 * that static state is shared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Interfaces.Applications.Objects;
using RepositoryManager.Utilities;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuabeDor.Tests
{
    /// <summary>
    /// Each test gets its own data folder and starts with nothing loaded or selected.
    /// </summary>
    public abstract class LibraryTestBase : IDisposable
    {
        protected readonly string m_folder;

        protected LibraryTestBase()
        {
            // The GUID in "N" format is 32 hex digits without hyphens, so each test's folder name
            // is unique.
            m_folder = Path.Combine(Path.GetTempPath(), "QuabeDorTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_folder);
            Utility.DataFolder = Path.Combine(m_folder, "data");
            Utility.SetProxy(null);
            // Static collections outlive a test, so they are emptied here rather than depending on
            // test order.
            LoadedRepositories.Repositories.Clear();
            LoadedRepositories.SelectedRepository = null;
            ChangedRepositories.Repositories.Clear();
            RepositoryContext.ClearSelections();
            RepositoryContext.Bundles = new List<IBundle>();
            RepositoryContext.Components = new List<IComponent>();
        }

        protected static string SourceCatalog
        {
            get { return Path.Combine(AppContext.BaseDirectory, "source-site", "catalog.xml"); }
        }

        /// <summary>
        /// Loads and selects a copy of the test repository, as Add Repository does.
        /// </summary>
        protected IRepository LoadTestRepository()
        {
            string path = Path.Combine(m_folder, "repository.xml");
            // The test loads a copy, so its changes stay in its own folder.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Data", "repository.xml"), path, true);
            IRepository repository = LoadedRepositories.Load(path);
            LoadedRepositories.SelectedRepository = repository;
            return repository;
        }

        protected static List<string> FileNames(IEnumerable<IComponent> components)
        {
            return components.Select(c => c.FileName).OrderBy(f => f).ToList();
        }

        public void Dispose()
        {
            Utility.SetProxy(null);
            // The recursive delete removes the folder and everything the test wrote beneath it.
            Directory.Delete(m_folder, true);
        }
    }
}
