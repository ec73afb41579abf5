/*
 * Checks filtering, table building, selection and saving against one fixture repository of five
 * components, whose file names are the constants below. Each test loads that repository through
 * the base class and then calls the static operations directly. Filter wraps the common path:
 * build a SearchFilters, run ComponentOperations.GetComponentsData and compare sorted file names.
 * Several tests set static state such as the shown bundles or the selected repository first, and
 * rely on the base class having reset it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Interfaces.Applications.Objects;
using RepositoryManager.Utilities;
using RepositoryManager.Utilities.Filters;
using Xunit;

namespace QuabeDor.Tests
{
    /// <summary>
    /// The data side: filters as the views apply them, the views' tables, selections and files.
    /// </summary>
    public class LibraryDataTests : LibraryTestBase
    {
        /// <summary>
        /// The fixture's five component file names; tests that expect no restriction check for a
        /// count of 5.
        /// </summary>
        private const string Nic1 = "NIC_DRV_A01.EXE";
        private const string Nic2 = "NIC_DRV_A02.EXE";
        private const string Bios = "BIOS_R100_A03.EXE";
        private const string Raid = "RAID_FW_B01.BIN";
        private const string Toolkit = "TOOLKIT_UT1.EXE";

        private readonly IRepository m_repository;

        public LibraryDataTests()
        {
            m_repository = LoadTestRepository();
        }

        /// <summary>
        /// Adds each given filter to one SearchFilters, queries the whole repository and returns
        /// the sorted file names that passed. The assert checks that the DataSet's first table has
        /// one row per returned component, so every filter test also covers the table building.
        /// </summary>
        private List<string> Filter(params SearchFilterBase[] kinds)
        {
            SearchFilters filters = new SearchFilters();
            foreach (SearchFilterBase kind in kinds)
            {
                filters.AddFilter(kind);
            }
            List<IComponent> components = null;
            string strError = "";
            DataSet data = ComponentOperations.GetComponentsData(filters, m_repository, ref components, ref strError);
            Assert.Equal(components.Count, data.Tables[0].Rows.Count);
            return FileNames(components);
        }

        /// <summary>
        /// Sorts with the same default string ordering as FileNames, so lists compare regardless of
        /// repository order.
        /// </summary>
        private static List<string> Names(params string[] fileNames)
        {
            return fileNames.OrderBy(f => f).ToList();
        }

        [Fact]
        public void SearchTextMatchesNameFileNameOrVersionIgnoringCase()
        {
            // Upper-case NETWORK finds both NIC drivers and lower-case raid_fw finds
            // RAID_FW_B01.BIN, so matching ignores case; an empty string restricts nothing and
            // keeps all 5.
            Assert.Equal(Names(Nic1, Nic2), Filter(new SearchText { SearchString = "NETWORK" }));
            Assert.Equal(Names(Raid), Filter(new SearchText { SearchString = "raid_fw" }));
            Assert.Equal(Names(Bios), Filter(new SearchText { SearchString = "3.0.1" }));
            Assert.Equal(5, Filter(new SearchText { SearchString = "" }).Count);
        }

        [Fact]
        public void CheckedValuesKeepComponentsWithOneOfThem()
        {
            // Checked boxes within one filter are alternatives: Driver plus BIOS keeps the two NIC
            // drivers and the BIOS. A filter with nothing checked restricts nothing, so four empty
            // filters together still keep all 5.
            Assert.Equal(Names(Nic1, Nic2, Bios), Filter(new ReleaseType { Driver = true, BIOS = true }));
            Assert.Equal(Names(Nic1, Bios), Filter(new Criticality { Urgent = true }));
            Assert.Equal(Names(Raid), Filter(new FormFactor { Blade = true }));
            Assert.Equal(Names(Toolkit), Filter(new LineOfBusiness { Optiplex = true }));
            Assert.Equal(5, Filter(new ReleaseType(), new Criticality(), new FormFactor(), new LineOfBusiness()).Count);
        }

        [Fact]
        public void ComponentVersionKeepsTheHighestOrTheContaining()
        {
            // With Recent only NIC_DRV_A01 drops out, leaving the higher of the two NIC versions;
            // Contains matches the text "1." inside the version.
            Assert.Equal(Names(Nic2, Bios, Raid, Toolkit), Filter(new ComponentVersion { All = false, Recent = true }));
            Assert.Equal(Names(Nic1, Nic2), Filter(new ComponentVersion { All = false, Contains = true, ContainsString = "1." }));
        }

        [Fact]
        public void OperatingSystemsRestrictByKindAndBySelection()
        {
            // NIC_DRV_A02 passes both the Windows and the Linux kind. Choosing RHEL5 by name gives
            // the same set as the Linux kind, and without All = false the selection has no effect.
            Assert.Equal(Names(Nic1, Nic2, Toolkit), Filter(new OperatingSystems { All = false, Windows = true }));
            Assert.Equal(Names(Nic2, Bios, Raid), Filter(new OperatingSystems { All = false, Linux = true }));
            Assert.Equal(Names(Nic2, Bios, Raid), Filter(new OperatingSystems { All = false, SelectedOSes = { "RHEL5" } }));
            Assert.Equal(Names(Nic1, Nic2, Toolkit), Filter(new OperatingSystems { All = false, SelectedOSes = { "Windows Server 2008" } }));
            Assert.Equal(5, Filter(new OperatingSystems { SelectedOSes = { "RHEL5" } }).Count);
        }

        [Fact]
        public void PlatformsDevicesAndPciInfoKeepWhatSupportsThem()
        {
            // Platforms restrict only with All false and Selected true. The PCI text dev_0060
            // matches the RAID firmware's VEN_1000 DEV_0060 in another case. NIC checked with no
            // devices chosen keeps all 5.
            Assert.Equal(Names(Raid), Filter(new SupportedPlatforms { All = false, Selected = true, SelectedPlatforms = { "Acme B50" } }));
            Assert.Equal(Names(Nic1, Nic2), Filter(new SupportedDevices { NIC = true, SelectedDevices = { "14E4-1639" } }));
            Assert.Equal(Names(Raid), Filter(new PCIDeviceInfo { All = false, Contains = true, PCIDeviceInfoString = "dev_0060" }));
            Assert.Equal(5, Filter(new SupportedDevices { NIC = true }).Count);
        }

        [Fact]
        public void ReleaseDateRestrictsByDayPriorDateOrNewest()
        {
            // ExactDate with PriorTo false keeps components from that very day. The defaults with
            // a date keep earlier releases, here NIC_DRV_A01 and RAID_FW_B01.BIN; MostRecent keeps
            // the same four as ComponentVersion Recent.
            Assert.Equal(Names(Bios, Toolkit), Filter(new ReleaseDate { ExactDate = true, PriorTo = false, ComponentReleaseDate = new DateTime(2012, 3, 1) }));
            Assert.Equal(Names(Nic1, Raid), Filter(new ReleaseDate { ComponentReleaseDate = new DateTime(2012, 1, 1) }));
            Assert.Equal(5, Filter(new ReleaseDate()).Count);
            Assert.Equal(Names(Nic2, Bios, Raid, Toolkit), Filter(new ReleaseDate { PriorTo = false, MostRecent = true }));
        }

        [Fact]
        public void BundlePassesThroughOneOfItsComponents()
        {
            // A bundle passes when any one of its components passes. The row shows Selected false
            // because nothing is selected yet.
            SearchFilters filters = new SearchFilters();
            filters.AddFilter(new ReleaseType { BIOS = true });
            List<IBundle> bundles = null;
            string strError = "";

            DataTable table = BundleOperations.GetBundlesData(filters, m_repository, ref bundles, ref strError).Tables[0];

            Assert.Equal(new[] { "B-200" }, bundles.Select(b => b.ID));
            Assert.Equal("B-200", table.Rows[0]["BundleId"]);
            Assert.Equal(false, table.Rows[0]["Selected"]);
            Assert.Equal("Linux", table.Rows[0]["OSType"]);
        }

        [Fact]
        public void AddFilterReplacesItsKindAndToStringIsEmptyWithoutRestriction()
        {
            // AddFilter keeps one filter per kind, so the empty Criticality replaces the Urgent
            // one and the count stays 2. ToString lists only filters that restrict, giving an
            // empty string once none do.
            SearchFilters filters = new SearchFilters();
            filters.AddFilter(new Criticality { Urgent = true });
            filters.AddFilter(new SearchText());
            Assert.Equal("Criticality: Urgent", filters.ToString());

            filters.AddFilter(new Criticality());

            Assert.Equal(2, filters.Filters.Count);
            Assert.Equal("", filters.ToString());
        }

        [Fact]
        public void ComponentsComeFromBundlesFromAllOrFromNoBundle()
        {
            SearchFilters filters = new SearchFilters();
            List<IComponent> components = null;
            string strError = "";

            // A bundle list limits components to those bundles: the first two give the NIC drivers
            // and the BIOS. The repository overload gives all 5, and with the extra true only
            // TOOLKIT_UT1.EXE, which no bundle holds.
            ComponentOperations.GetComponentsData(filters, m_repository.Bundles.Take(2).ToList(), ref components, ref strError);
            Assert.Equal(Names(Nic1, Nic2, Bios), FileNames(components));
            ComponentOperations.GetComponentsData(filters, m_repository, ref components, ref strError);
            Assert.Equal(5, components.Count);
            ComponentOperations.GetComponentsData(filters, m_repository, ref components, true, ref strError);
            Assert.Equal(Names(Toolkit), FileNames(components));
        }

        [Fact]
        public void DevicesAreSearchedByRegularExpression()
        {
            List<IDevice> devices = null;
            string strError = "";

            // The search string is a regular expression: the alternation matches PERC or a name
            // starting SAS and ending Adapter. An empty pattern matches all 3 devices.
            Assert.True(ComponentOperations.SearchRepositoryForDevices("PERC|^SAS.+Adapter", m_repository, ref devices, ref strError));
            Assert.Equal(new[] { "PERC 6/i Integrated" }, devices.Select(d => d.Name));
            ComponentOperations.SearchRepositoryForDevices("nic", m_repository, ref devices, ref strError);
            Assert.Equal(2, devices.Count);
            ComponentOperations.SearchRepositoryForDevices("", m_repository, ref devices, ref strError);
            Assert.Equal(3, devices.Count);
        }

        [Fact]
        public void OSesOfTheSelectedRepositoryFollowTheChosenKind()
        {
            List<IOperatingSystem> operatingSystems = null;

            // Reads the selected repository: the Linux kind yields only RHEL5 codes and a default
            // filter yields RHEL5 and WS08. With no repository selected it returns false.
            Assert.True(Utility.GetOSesForRepository(new OperatingSystems { All = false, Linux = true }, ref operatingSystems));
            Assert.Equal(new[] { "RHEL5" }, operatingSystems.Select(os => os.OSCode).Distinct());
            Utility.GetOSesForRepository(new OperatingSystems(), ref operatingSystems);
            Assert.Equal(new[] { "RHEL5", "WS08" }, operatingSystems.Select(os => os.OSCode).Distinct().OrderBy(c => c));
            LoadedRepositories.SelectedRepository = null;
            Assert.False(Utility.GetOSesForRepository(new OperatingSystems(), ref operatingSystems));
        }

        [Fact]
        public void SelectionsHoldShownItemsOnceAndSelectAll()
        {
            // B-200 added twice is stored once, and B-300 is stored although it is not shown, so
            // the ids count 2 while SelectedBundles yields only B-200. SelectAllComponents then
            // gives 5 without duplicating the BIOS already chosen.
            RepositoryContext.Bundles = m_repository.Bundles.Take(2).ToList();
            RepositoryContext.AddSelectedBundleId("B-200");
            RepositoryContext.AddSelectedBundleId("B-200");
            RepositoryContext.AddSelectedBundleId("B-300");

            Assert.Equal(2, RepositoryContext.SelectedBundleIds.Count);
            Assert.Equal(new[] { "B-200" }, RepositoryContext.SelectedBundles.Select(b => b.ID));

            RepositoryContext.Components = m_repository.Components;
            RepositoryContext.AddSelectedComponentId(Bios);
            RepositoryContext.SelectAllComponents();
            Assert.Equal(5, RepositoryContext.SelectedComponentIds.Count);
            Assert.Equal(5, RepositoryContext.SelectedComponents.Count);
        }

        [Fact]
        public void BundlesSelectedWithSelectAllAndThenHiddenAreNoLongerSelected()
        {
            List<IBundle> bundles = null;
            string strError = "";
            BundleOperations.GetBundlesData(new SearchFilters(), m_repository, ref bundles, ref strError);
            RepositoryContext.Bundles = bundles;
            RepositoryContext.AllBundlesSelected = true;
            RepositoryContext.SelectAllBundles();
            SearchFilters filters = new SearchFilters();
            filters.AddFilter(new SearchText { SearchString = "bios" });

            BundleOperations.GetBundlesData(filters, m_repository, ref bundles, ref strError);
            RepositoryContext.Bundles = bundles;

            Assert.Equal(new[] { "B-200" }, RepositoryContext.SelectedBundleIds);
        }

        [Fact]
        public void DoRefreshAnswersTheMarkOnce()
        {
            // DoRefresh answers true once for a marked repository and then clears the mark.
            RepositoriesToRefresh.AddRepository(m_repository);

            Assert.True(RepositoriesToRefresh.DoRefresh(m_repository));
            Assert.False(RepositoriesToRefresh.DoRefresh(m_repository));
        }

        [Fact]
        public void SavedRepositoryLoadsAgainWithItsBundlesAndComponents()
        {
            // Saving clears the changed mark. Reading the file back must give the same name,
            // components, bundle contents and the RAID firmware's nested fields.
            ChangedRepositories.MarkChanged(m_repository);

            Assert.True(LoadedRepositories.SaveSelected());
            IRepository loaded = LoadedRepositories.Read(m_repository.Location);

            Assert.False(ChangedRepositories.IsChangedRepository(m_repository));
            Assert.Equal("Lab servers", loaded.Name);
            Assert.Equal(FileNames(m_repository.Components), FileNames(loaded.Components));
            Assert.Equal(new[] { Nic2, Bios }, loaded.Bundles[1].Components.Select(c => c.FileName));
            IComponent raid = loaded.Components.Single(c => c.FileName == Raid);
            Assert.Equal(new DateTime(2010, 7, 20), raid.ReleaseDate);
            Assert.Equal("VEN_1000 DEV_0060", raid.Devices[0].PCIInfo);
            Assert.Equal("Blade", raid.Platforms[0].FormFactor);
            Assert.Equal("Linux", raid.OperatingSystems[0].Kind);
        }
    }
}
