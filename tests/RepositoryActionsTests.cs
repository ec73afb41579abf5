/*
 * Exercises the repository, bundle, component and saved-filter operations against a test
 * repository loaded in the constructor, so each fact starts from the same three bundles and five
 * components. The tests read and change state through the static holders LoadedRepositories,
 * ChangedRepositories and SearchUtilities. Several of them compare against a second repository
 * read from SourceCatalog. Files the tests write go under m_folder: WriteFile puts text there, and
 * ReadIso exports a bundle to an ISO image there and reads one file back out of it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DiscUtils.Iso9660;
using Interfaces.Applications.Objects;
using QuabeDor.Dialog.Dialogs;
using QuabeDor.Dialogs;
using RepositoryManager.Utilities;
using RepositoryManager.Utilities.Filters;
using Xunit;

namespace QuabeDor.Tests
{
    /// <summary>
    /// What the main window's repository links, bundle and component actions, closing dialog and
    /// saved filters do.
    /// </summary>
    public class RepositoryActionsTests : LibraryTestBase
    {
        /// <summary>
        /// Repository under test; xUnit builds a new class instance for each fact, so changes one
        /// fact makes through this field do not carry into the next.
        /// </summary>
        private readonly IRepository m_repository;

        public RepositoryActionsTests()
        {
            m_repository = LoadTestRepository();
        }

        /// <summary>
        /// Writes the text to a file of that name under m_folder, replacing any earlier one, and
        /// returns the full path so it can be passed on, for example as a custom script.
        /// </summary>
        private string WriteFile(string name, string text)
        {
            string path = Path.Combine(m_folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        #region Repositories

        [Fact]
        public void LoadedRepositoryGivesTheNavigationCounts()
        {
            // The counts come from the summary of the selected repository; UnAssignedComponents
            // must be true, meaning at least one of the five components belongs to no bundle.
            RepositoryInformation info = RepositorySummaries.SelectedRepositorySummary;

            Assert.Equal(3, info.NumBundles);
            Assert.Equal(5, info.NumComponents);
            Assert.True(info.UnAssignedComponents);
        }

        [Fact]
        public void RemovedRepositoryIsNoLongerLoadedSelectedOrToBeSaved()
        {
            // Marking the repository changed first gives the last assertion its point: removal
            // must also drop it from the repositories waiting to be saved.
            ChangedRepositories.MarkChanged(m_repository);

            LoadedRepositories.Remove(m_repository);

            Assert.Empty(LoadedRepositories.Repositories);
            Assert.Null(LoadedRepositories.SelectedRepository);
            Assert.Empty(ChangedRepositories.Repositories);
        }

        [Fact]
        public void DetailsNameTheRepositoryItsLocationAndCounts()
        {
            // The details are newline-joined lines giving name, location, writability, then bundle
            // and component counts; the location is read from the repository, so the expected text
            // does not depend on where the test folder is.
            Assert.Equal("Name: Lab servers\nLocation: " + m_repository.Location + "\nWritable\nBundles: 3\nComponents: 5",
                RepositoryOperations.GetDetails(m_repository));
        }

        [Fact]
        public void ComparisonListsWhatOnlyOneRepositoryHolds()
        {
            IRepository source = LoadedRepositories.Load(SourceCatalog);

            // Each difference is one line for a component held by only one side, labelled with the
            // holding repository's name and the component's file name and version.
            List<string> differences = RepositoryOperations.CompareRepositories(m_repository, source);

            Assert.Equal(new[] { "Only in Source Site: AUDIO_DRV_C01.EXE 6.0" }, differences);
            // A second read of the same file gives an equal repository, so no differences are
            // listed.
            Assert.Empty(RepositoryOperations.CompareRepositories(m_repository, LoadedRepositories.Read(m_repository.Location)));
            // With only the repository itself among the candidates there is nothing to compare
            // against, and a message is returned instead of a list.
            Assert.Equal("No other repository is loaded.", RepositoryOperations.GetComparison(source, new[] { source }));
        }

        [Fact]
        public void ExportedXmlLoadsBackEqual()
        {
            string path = Path.Combine(m_folder, "export.xml");

            // Round trip: the saved XML must read back with no component differences and with
            // bundle ID, name, version and OS type in the same order.
            Repository.Save(m_repository, path);
            IRepository loaded = LoadedRepositories.Read(path);

            Assert.Empty(RepositoryOperations.CompareRepositories(m_repository, loaded));
            Assert.Equal(m_repository.Bundles.Select(b => b.ID + b.Name + b.Version + b.OSType), loaded.Bundles.Select(b => b.ID + b.Name + b.Version + b.OSType));
        }

        [Fact]
        public void SaveAllReportsExitOnlyWhenEverySaveSucceeds()
        {
            IRepository second = LoadedRepositories.Load(SourceCatalog);
            ClosingNotificationsViewModel vm = new ClosingNotificationsViewModel(new List<IRepository> { m_repository, second });
            List<bool> results = new List<bool>();
            // Both actions append to one list, so each SaveAll round leaves one entry; the
            // expected true, true, false shows the two failing rounds report true and only the
            // round where every save succeeds reports false.
            vm.RequestCancelAction = results.Add;
            vm.RequestExitAction = results.Add;

            // First round: the test repository saves but the second throws, so a thrown exception
            // counts as a failed save and only the second stays dirty.
            vm.RequestSaveRepositoryFunc = (location, repository) => repository == m_repository ? true : throw new IOException();
            vm.SaveAllCommand.Execute(null);
            Assert.Equal(new[] { second }, vm.DirtyRepositories);
            // A false return also counts as a failure and leaves the second repository dirty.
            vm.RequestSaveRepositoryFunc = (location, repository) => false;
            vm.SaveAllCommand.Execute(null);
            Assert.Equal(new[] { second }, vm.DirtyRepositories);
            vm.RequestSaveRepositoryFunc = (location, repository) => true;
            vm.SaveAllCommand.Execute(null);

            Assert.Empty(vm.DirtyRepositories);
            Assert.Equal(new[] { true, true, false }, results);
        }

        #endregion

        #region Bundles

        [Fact]
        public void CloneAddsACopyUnderANewIdOnlyWithANameAndVersion()
        {
            IBundle bundle = m_repository.Bundles[0];
            // An empty clone name must make the command do nothing, so the bundle count stays at
            // three.
            CloneBundleViewModel vm = new CloneBundleViewModel(bundle) { CloneName = "" };

            vm.CloneCommand().Execute(null);
            Assert.Equal(3, m_repository.Bundles.Count);

            vm.CloneName = "R100 Windows 2";
            vm.CloneVersion = "1.1";
            vm.CloneCommand().Execute(null);

            // The clone is added after the three originals; it keeps the same component list under
            // a new ID, and the repository is marked changed.
            IBundle clone = m_repository.Bundles[3];
            Assert.Equal("R100 Windows 2", clone.Name);
            Assert.Equal("1.1", clone.Version);
            Assert.NotEqual(bundle.ID, clone.ID);
            Assert.Equal(bundle.Components, clone.Components);
            Assert.True(ChangedRepositories.IsChangedRepository(m_repository));
        }

        [Fact]
        public void BundlePropertiesListItsOSesAndPlatforms()
        {
            BundlePropertiesDialogViewModel vm = new BundlePropertiesDialogViewModel(m_repository.Bundles[1]);

            // Bundle 1 lists two OS codes, in this order, and a single platform model.
            Assert.Equal(new[] { "WS08", "RHEL5" }, vm.OperatingSystems.Select(os => os.OSCode));
            Assert.Equal(new[] { "R100" }, vm.Platforms.Select(p => p.ModelName));
        }

        [Fact]
        public void RemovedBundleLeavesItsComponentsUnassigned()
        {
            // All five components stay after the third bundle is removed; afterwards these two are
            // the ones no bundle holds.
            BundleOperations.RemoveBundles(m_repository, new List<IBundle> { m_repository.Bundles[2] });

            Assert.Equal(5, m_repository.Components.Count);
            Assert.Equal(new[] { "RAID_FW_B01.BIN", "TOOLKIT_UT1.EXE" }, FileNames(RepositoryOperations.GetUnAssignedComponents(m_repository)));
        }

        [Fact]
        public void AddedBundlesShareComponentsAlreadyHeld()
        {
            // The source site adds one bundle and one component; Assert.Same checks that the new
            // bundle points at the component instance the repository already held instead of a
            // duplicate.
            BundleOperations.AddBundles(m_repository, LoadedRepositories.Read(SourceCatalog));

            Assert.Equal(4, m_repository.Bundles.Count);
            Assert.Equal(6, m_repository.Components.Count);
            Assert.Same(m_repository.Components[0], m_repository.Bundles[3].Components[0]);
        }

        [Fact]
        public void BundleComparisonListsWhatOnlyOneHolds()
        {
            // Compares the first two bundles; each line names a bundle by name, version and ID,
            // and NIC_DRV_A02 must not be reported.
            string text = BundleOperations.CompareBundles(m_repository.Bundles.Take(2).ToList(), m_repository, LoadedRepositories.Repositories);

            Assert.Contains("Only in R100 Windows 1.0 (B-100): NIC_DRV_A01.EXE 1.2.0", text);
            Assert.Contains("Only in R100 Linux 1.0 (B-200): BIOS_R100_A03.EXE 3.0.1", text);
            Assert.DoesNotContain("NIC_DRV_A02", text);
        }

        [Fact]
        public void IsoHoldsTheComponentFilesAndTheScript()
        {
            IRepository source = LoadedRepositories.Load(SourceCatalog);
            IBundle bundle = source.Bundles[1];
            string custom = WriteFile("custom.sh", "echo custom\n");

            // Without export data the install script is a shell script that runs each component
            // file in bundle order; ReplaceScript puts the custom script in its place, and
            // AppendScript adds it after the generated lines.
            Assert.Equal("#!/bin/sh\n./NIC_DRV_A02.EXE\n./BIOS_R100_A03.EXE\n", ReadIso(source, bundle, null, BundleOperations.InstallScriptName));
            Assert.Equal("echo custom\n", ReadIso(source, bundle, new ExportData { CustomBundleScript = custom, ReplaceScript = true }, BundleOperations.InstallScriptName));
            Assert.EndsWith("BIOS_R100_A03.EXE\necho custom\n", ReadIso(source, bundle, new ExportData { CustomBundleScript = custom, AppendScript = true }, BundleOperations.InstallScriptName));
            // Component files are copied into the image under their own file names.
            Assert.StartsWith("Stand-in for the source site's update package BIOS_R100_A03.EXE", ReadIso(source, bundle, null, "BIOS_R100_A03.EXE"));
        }

        /// <summary>
        /// Exports the bundle to bundle.iso under m_folder, overwriting any earlier export, then
        /// opens the image with DiscUtils' CDReader using Joliet names and returns the text of the
        /// named file.
        /// </summary>
        private string ReadIso(IRepository repository, IBundle bundle, ExportData exportData, string fileName)
        {
            string path = Path.Combine(m_folder, "bundle.iso");
            BundleOperations.ExportIso(repository, bundle, exportData, path);
            using (FileStream iso = File.OpenRead(path))
            using (StreamReader reader = new StreamReader(new CDReader(iso, true).OpenFile(fileName, FileMode.Open)))
            {
                return reader.ReadToEnd();
            }
        }

        #endregion

        #region Components

        [Fact]
        public void DownloadCopiesFilesAndReportsMissingOnes()
        {
            // The source is loaded from a file URI, so downloading is exercised with a URI
            // location rather than a plain path.
            IRepository source = LoadedRepositories.Load(new Uri(SourceCatalog).AbsoluteUri);
            List<IComponent> components = source.Components.Take(2).ToList();
            // A component whose file does not exist is added last to force exactly one failure.
            components.Add(new Component { FileName = "MISSING.EXE", Path = "drivers/MISSING.EXE" });
            List<int> progress = new List<int>();

            List<string> failures = ComponentOperations.DownloadComponents(source, components, ComponentOperations.DownloadFolder, progress.Add);

            // Progress is reported once per component, counting 1 to 3 including the failed one;
            // failures hold one message per missing file, starting with its file name, and the
            // copied file must match the source byte for byte.
            Assert.Equal(new[] { 1, 2, 3 }, progress);
            Assert.Single(failures);
            Assert.StartsWith("MISSING.EXE", failures[0]);
            Assert.Equal(File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(SourceCatalog), "drivers", "NIC_DRV_A02.EXE")),
                File.ReadAllBytes(Path.Combine(ComponentOperations.DownloadFolder, "NIC_DRV_A02.EXE")));
        }

        [Fact]
        public void RemovedComponentLeavesItsBundles()
        {
            IComponent nic = m_repository.Components[1];

            // Removing the component must also drop it from every bundle that referenced it, which
            // leaves bundle 0 with one component.
            ComponentOperations.RemoveComponents(m_repository, new List<IComponent> { nic });

            Assert.Equal(4, m_repository.Components.Count);
            Assert.DoesNotContain(m_repository.Bundles, b => b.Components.Contains(nic));
            Assert.Single(m_repository.Bundles[0].Components);
        }

        [Fact]
        public void ComponentPropertiesListItsValuesAndWhatItSupports()
        {
            // The properties are newline-joined label and value lines; the date is formatted with
            // the current culture's short date pattern so the expected text matches under any
            // locale.
            Assert.Equal("Name: PERC firmware\nFile: RAID_FW_B01.BIN\nVersion: 2.1\nRelease Type: Firmware\nCriticality: Optional\nRelease Date: "
                + new DateTime(2010, 7, 20).ToShortDateString() + "\nOSes: Red Hat Enterprise Linux 5\nPlatforms: Acme B50\nDevices: PERC 6/i Integrated",
                ComponentOperations.GetComponentProperties(m_repository.Components[3]));
        }

        [Fact]
        public void ExportedComponentsLoadBackAlone()
        {
            string path = Path.Combine(m_folder, "components.xml");

            // Exports only components 3 and 4; the file reads back as a repository holding just
            // those two and no bundles.
            ComponentOperations.ExportComponents(m_repository, m_repository.Components.Skip(3).ToList(), path);
            IRepository loaded = LoadedRepositories.Read(path);

            Assert.Equal(new[] { "RAID_FW_B01.BIN", "TOOLKIT_UT1.EXE" }, FileNames(loaded.Components));
            Assert.Empty(loaded.Bundles);
        }

        [Fact]
        public void AddedComponentsAreNotListedTwice()
        {
            // Only one of the source's components is new; AddComponents returns that count, and
            // the six file names stay distinct, so already-held files are not added again.
            int added = ComponentOperations.AddComponents(m_repository, LoadedRepositories.Read(SourceCatalog).Components);

            Assert.Equal(1, added);
            Assert.Equal(6, m_repository.Components.Select(c => c.FileName).Distinct().Count());
            Assert.Equal(6, m_repository.Components.Count);
        }

        [Fact]
        public void ComponentsAddedFromAnotherFolderAreDownloaded()
        {
            // After the add, the sixth component's file sits with the source catalog rather than
            // the test repository; downloading it must still succeed, and a null progress callback
            // must be accepted.
            ComponentOperations.AddComponents(m_repository, LoadedRepositories.Read(SourceCatalog).Components);

            List<string> failures = ComponentOperations.DownloadComponents(m_repository, m_repository.Components.Skip(5).ToList(), ComponentOperations.DownloadFolder, null);

            Assert.Empty(failures);
            Assert.True(File.Exists(Path.Combine(ComponentOperations.DownloadFolder, "AUDIO_DRV_C01.EXE")));
        }

        #endregion

        #region Saved Filters

        [Fact]
        public void SavedFiltersAreListedAtTheNextStartAndDeletedOnesGone()
        {
            SearchFilters urgent = new SearchFilters();
            urgent.AddFilter(new Criticality { Urgent = true });
            SearchFilters linux = new SearchFilters();
            linux.AddFilter(new OperatingSystems { All = false, Linux = true });
            SearchUtilities.SaveSearchFilter("Urgent", urgent);
            // Two filters are saved, then listed: Linux is expected before Urgent, and each
            // filter's ToString gives its category and choice.
            SerializedFilter saved = SearchUtilities.SaveSearchFilter("Linux", linux);

            List<SerializedFilter> listed = SearchUtilities.GetSearchFilters().Cast<SerializedFilter>().ToList();
            Assert.Equal(new[] { "Linux", "Urgent" }, listed.Select(f => f.FilterName));
            Assert.Equal(new[] { "OS: Linux", "Criticality: Urgent" }, listed.Select(f => f.Filters.ToString()));

            // Deleting removes the filter's file from disk as well as its entry from the listing.
            SearchUtilities.DeleteSearchFilter(saved);

            Assert.Equal(new[] { "Urgent" }, SearchUtilities.GetSearchFilters().Cast<SerializedFilter>().Select(f => f.FilterName));
            Assert.False(File.Exists(saved.FileName));
        }

        #endregion
    }
}
