/*
 * Keeps a repository picker, a list of saved search filters and a set of filter editors (check
 * boxes, radio buttons, text boxes, list boxes and a date picker) in step with shared filter
 * state, exchanging changes through the static SharedEvents and CurrentFilters. Incoming filters
 * go through SetSearch, which rebuilds one live object per filter category and pushes each into
 * its controls while m_bSetSearch mutes the control handlers. User edits go the other way: each
 * handler copies control state into its category object and calls AddFilter, which merges it into
 * CurrentFilters.Filters and raises SearchFilterChanged. The three text boxes pass through 500 ms
 * debounce timers first. IgnoringSelectionChangedCounter keeps changes made by code to the
 * saved-filter list from being handled as user picks, and each expander header carries a trailing
 * asterisk while its category narrows the search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Interfaces.Applications.Objects;
using RepositoryManager.Utilities;
using RepositoryManager.Utilities.Filters;

namespace QuabeDor
{
    public partial class ClientNavigationControl : UserControl
    {
        /// <summary>
        /// The SearchFilters set last shown in the controls or built by AddFilter; SetSearch
        /// callers, SyncFilter and the filter-list handlers replace it wholesale.
        /// </summary>
        private SearchFilters m_filters;
        /// <summary>
        /// This and the following nine fields hold one live object per filter category. Control
        /// handlers change them in place and hand them to AddFilter, and SetSearch swaps them for
        /// the objects found in an incoming SearchFilters or for fresh defaults.
        /// </summary>
        private ReleaseType m_updateTypeFilter;
        private Criticality m_criticalityFilter;
        private LineOfBusiness m_lineOfBusinessFilter;
        private OperatingSystems m_OsFilter;
        private ComponentVersion m_componentVersionFilter;
        private SearchText m_searchTextFilter;
        private SupportedPlatforms m_supportedPlatformsFilter;
        private SupportedDevices m_supportedDevicesFilter;
        private ReleaseDate m_releaseDateFilter;
        private PCIDeviceInfo m_pciDeviceInfoFilter;
        /// <summary>
        /// A nesting count rather than a flag, because SyncFilter can run inside a caller that
        /// already raised it, such as lbFilters_SelectionChanged handling row 1.
        /// lbFilters_SelectionChanged acts only at zero, so every increment must be paired with a
        /// decrement.
        /// </summary>
        private int m_IgnoringSelectionChangedCounter;
        /// <summary>
        /// Read by lbFilters_SelectionChanged to choose between reloading a saved filter from its
        /// file and using the copy in the list, and between keeping CurrentFilters.Filters and
        /// clearing on the placeholder row.
        /// </summary>
        private bool m_bHandlingManageFilters;

        private int IgnoringSelectionChangedCounter
        {
            get { return m_IgnoringSelectionChangedCounter; }
            set { m_IgnoringSelectionChangedCounter = value; }
        }

        private bool HandlingManageFilters
        {
            get { return m_bHandlingManageFilters; }
            set { m_bHandlingManageFilters = value; }
        }

        /// <summary>
        /// Starts true so handlers raised before the first SetSearch only refresh captions and
        /// write nothing into the filters. SetSearch sets it true while pushing values into
        /// controls and false when done.
        /// </summary>
        private bool m_bSetSearch = true;
        /// <summary>
        /// Debounce timers for the three free-text boxes; each TextChanged restarts its timer, and
        /// the tick applies the text once typing pauses.
        /// </summary>
        private DispatcherTimer m_searchTextTimer = new DispatcherTimer();
        private DispatcherTimer m_pciInfoTimer = new DispatcherTimer();
        private DispatcherTimer m_versionTimer = new DispatcherTimer();

        public ClientNavigationControl()
        {
            // The filter objects are created before InitializeComponent because control handlers
            // can fire while XAML sets initial values, and their caption code reads these fields
            // outside the m_bSetSearch guard.
            m_OsFilter = new OperatingSystems();
            m_componentVersionFilter = new ComponentVersion();
            m_criticalityFilter = new Criticality();
            m_lineOfBusinessFilter = new LineOfBusiness();
            m_pciDeviceInfoFilter = new PCIDeviceInfo();
            m_supportedPlatformsFilter = new SupportedPlatforms();
            m_supportedDevicesFilter = new SupportedDevices();
            m_releaseDateFilter = new ReleaseDate();
            m_updateTypeFilter = new ReleaseType();
            m_searchTextFilter = new SearchText();
            IgnoringSelectionChangedCounter = 0;
            InitializeComponent();
            // Subscribes to shared static events covering repository list edits, filter list
            // edits, and requests to reload or select filters, all routed to the handlers below.
            SharedEvents.OnRepositoryAdded += new ItemAddedDelegate(SharedEvents_OnRepositoryAdded);
            SharedEvents.OnRemoveRepositoryFromList += new ButtonClickDelegate(SharedEvents_OnRemoveRepositoryFromList);
            SharedEvents.OnRemoveRepositoryAt += new RemoveAtDelegate(SharedEvents_OnRemoveRepositoryAt);
            SharedEvents.OnSelectedIndex += new SetSelectedIndexDelegate(SharedEvents_OnSelectedIndex);
            SharedEvents.OnRefreshRepositorySummary += new SetRepositorySummaryDelegate(SharedEvents_OnRefreshRepositorySummary);
            SharedEvents.OnSetSearchFilters += new SetSearchFiltersDelegate(SharedEvents_OnSetSearchFilters);
            SharedEvents.OnSetSearchFilter += new SetSearchFilterDelegate(SetSearch);
            SharedEvents.OnSetSelectedFilter += new SetSelectedFilterDelegate(SetSelectedFilter);
            SharedEvents.OnAddSearchFilter += new AddSearchFilterDelegate(SharedEvents_OnAddSearchFilter);
            SharedEvents.OnClearFilter += new ButtonClickDelegate(SharedEvents_OnClearFilter);
            SharedEvents.OnRemoveSearchFilter += new RemoveSearchFilterDelegate(SharedEvents_OnRemoveSearchFilter);
            SharedEvents.OnSetSearch += new ButtonClickDelegate(SharedEvents_OnSetSearch);
            // A filter toggle from CurrentFilters is handled like a tab change: the controls are
            // resynced from the selected saved filter.
            CurrentFilters.OnToggleFilters += new ButtonClickDelegate(ReactToTabChange);
            // The chained assignment gives all three timers the same 500 ms delay. For example,
            // typing "abc" with 100 ms between keys yields a single tick 500 ms after the "c".
            m_versionTimer.Interval = m_pciInfoTimer.Interval = m_searchTextTimer.Interval = TimeSpan.FromMilliseconds(500);
            m_searchTextTimer.Tick += new EventHandler(m_searchTextTimer_Tick);
            m_versionTimer.Tick += new EventHandler(m_versionTimer_Tick);
            m_pciInfoTimer.Tick += new EventHandler(m_pciInfoTimer_Tick);
        }

        private void m_pciInfoTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the tick one-shot until the next TextChanged. The text is not
            // applied while SetSearch is writing controls.
            m_pciInfoTimer.Stop();
            if (!m_bSetSearch)
            {
                m_pciDeviceInfoFilter.PCIDeviceInfoString = txtPCIContains.Text;
                AddFilter(m_pciDeviceInfoFilter);
            }
        }

        private void m_versionTimer_Tick(object sender, EventArgs e)
        {
            // Same one-shot pattern for the component version box.
            m_versionTimer.Stop();
            if (!m_bSetSearch)
            {
                m_componentVersionFilter.ContainsString = txtComponentVersion.Text;
                AddFilter(m_componentVersionFilter);
            }
        }

        private void m_searchTextTimer_Tick(object sender, EventArgs e)
        {
            m_searchTextTimer.Stop();
            if (!m_bSetSearch)
            {
                m_searchTextFilter.SearchString = txtSearch.Text;
                AddFilter(m_searchTextFilter);
            }
        }

        private void SharedEvents_OnSetSearch()
        {
            // Re-applies the current m_filters to the controls, which also resets the category
            // objects to those held in m_filters.
            SetSearch(m_filters);
        }

        private void SharedEvents_OnRemoveSearchFilter(SerializedFilter filter)
        {
            // Detaching the handler keeps the removal, which can change the selected index, from
            // being handled as a user pick that would reload or clear filters.
            lbFilters.SelectionChanged -= new SelectionChangedEventHandler(lbFilters_SelectionChanged);
            if (filter != null)
            {
                // A new ListItem is built only for lookup, so Contains and Remove find the row
                // only if ListItem equality compares by content. A null filter just re-attaches
                // the handler.
                ListItem item = new ListItem(filter.FilterName, filter);
                if (lbFilters.Items.Contains(item))
                {
                    lbFilters.Items.Remove(item);
                }
            }
            lbFilters.SelectionChanged += new SelectionChangedEventHandler(lbFilters_SelectionChanged);
        }

        private void SharedEvents_OnClearFilter()
        {
            // Selects the placeholder row, then empties m_filters and clears the selected saved
            // filter, so controls, CurrentFilters and listeners all agree on no filter.
            lbFilters.SelectedIndex = 0;
            m_filters = new SearchFilters();
            CurrentFilters.SelectedFilter = null;
            SetSearch(m_filters);
            SharedEvents.SearchFilterChanged(m_filters, CurrentFilters.SelectedFilter);
        }

        private void SharedEvents_OnAddSearchFilter(SerializedFilter filter, bool bSelected)
        {
            // As with removal, the handler is detached so adding and optionally selecting the new
            // row does not run the load logic in lbFilters_SelectionChanged.
            lbFilters.SelectionChanged -= new SelectionChangedEventHandler(lbFilters_SelectionChanged);
            ListItem item = new ListItem(filter.FilterName, filter);
            lbFilters.Items.Add(item);
            if (bSelected)
            {
                lbFilters.SelectedItem = item;
            }
            // Rows 0 and 1 are the fixed placeholder and manage entries, so more than two rows
            // means at least one saved filter exists. The list is enabled here but never disabled.
            if (lbFilters.Items.Count > 2)
            {
                lbFilters.IsEnabled = true;
            }
            lbFilters.SelectionChanged += new SelectionChangedEventHandler(lbFilters_SelectionChanged);
        }

        private void SharedEvents_OnSetSearchFilters(List<object> lstSerializedFilters)
        {
            // A null list leaves the current rows alone.
            if (lstSerializedFilters != null)
            {
                // Raised around the rebuild so Clear and the final SelectedIndex assignment do not
                // run lbFilters_SelectionChanged.
                IgnoringSelectionChangedCounter += 1;
                lbFilters.Items.Clear();
                // This layout is relied on elsewhere: row 0 is the "Select Search Filter"
                // placeholder, row 1 opens filter management, and saved filters start at row 2.
                ListItem item = new ListItem("Select Search Filter", "");
                lbFilters.Items.Add(item);
                item = new ListItem("Manage Search Filters", "");
                lbFilters.Items.Add(item);
                foreach (object entry in lstSerializedFilters)
                {
                    // An entry that is not a SerializedFilter throws on the cast, and a null entry
                    // throws on FilterName. Both are caught and skipped, so one bad entry does not
                    // abort the rebuild.
                    try
                    {
                        SerializedFilter serializedFilter = (SerializedFilter)entry;
                        item = new ListItem(serializedFilter.FilterName, serializedFilter);
                        lbFilters.Items.Add(item);
                    }
                    catch (Exception)
                    {
                    }
                }
                lbFilters.SelectedIndex = 0;
                IgnoringSelectionChangedCounter -= 1;
            }
        }

        private void SetSearch(SearchFilters filters)
        {
            // Raising the flag first makes every control handler fired by the assignments below
            // skip its write-back and AddFilter call, so loading filters is not echoed back as
            // edits.
            m_bSetSearch = true;
            // Each category is reset to a default before the scan, so a category absent from
            // filters shows as unfiltered instead of keeping the previous selection.
            m_OsFilter = new OperatingSystems();
            m_componentVersionFilter = new ComponentVersion();
            m_criticalityFilter = new Criticality();
            m_lineOfBusinessFilter = new LineOfBusiness();
            m_pciDeviceInfoFilter = new PCIDeviceInfo();
            m_supportedPlatformsFilter = new SupportedPlatforms();
            m_supportedDevicesFilter = new SupportedDevices();
            m_releaseDateFilter = new ReleaseDate();
            m_updateTypeFilter = new ReleaseType();
            m_searchTextFilter = new SearchText();
            // A null argument leaves every category at its default, which clears the panel.
            if (filters != null)
            {
                // Filters are matched by runtime type, and if two objects share a type the later
                // one wins. The matched objects themselves are later changed by the handlers.
                foreach (SearchFilterBase filter in filters.Filters)
                {
                    if (filter is SearchText)
                    {
                        m_searchTextFilter = filter as SearchText;
                    }
                    else if (filter is ReleaseType)
                    {
                        m_updateTypeFilter = filter as ReleaseType;
                    }
                    else if (filter is Criticality)
                    {
                        m_criticalityFilter = filter as Criticality;
                    }
                    else if (filter is LineOfBusiness)
                    {
                        m_lineOfBusinessFilter = filter as LineOfBusiness;
                    }
                    else if (filter is ComponentVersion)
                    {
                        m_componentVersionFilter = filter as ComponentVersion;
                    }
                    else if (filter is OperatingSystems)
                    {
                        m_OsFilter = filter as OperatingSystems;
                    }
                    else if (filter is SupportedDevices)
                    {
                        m_supportedDevicesFilter = filter as SupportedDevices;
                    }
                    else if (filter is SupportedPlatforms)
                    {
                        m_supportedPlatformsFilter = filter as SupportedPlatforms;
                    }
                    else if (filter is ReleaseDate)
                    {
                        m_releaseDateFilter = filter as ReleaseDate;
                    }
                    else if (filter is PCIDeviceInfo)
                    {
                        m_pciDeviceInfoFilter = filter as PCIDeviceInfo;
                    }
                }
            }
            // Scalar controls are set before the list boxes because the list builders read the
            // same objects (OS scope, device type) to decide which rows to load and select.
            txtSearch.Text = m_searchTextFilter.SearchString;
            SetUpdateType(m_updateTypeFilter);
            SetCriticality(m_criticalityFilter);
            SetLineOfBusiness(m_lineOfBusinessFilter);
            SetComponentVersion(m_componentVersionFilter);
            SetOSes(m_OsFilter);
            SetSupportedDevices(m_supportedDevicesFilter);
            SetSupportedPlatforms(m_supportedPlatformsFilter);
            SetReleaseDate(m_releaseDateFilter);
            SetPCIDeviceInfo(m_pciDeviceInfoFilter);
            SetOSesList(m_OsFilter);
            SetPlatformsList(ref m_supportedPlatformsFilter);
            SetDevicesList(ref m_supportedDevicesFilter);
            // From here on, handlers again act on user changes.
            m_bSetSearch = false;
        }

        private void SetUpdateType(ReleaseType filter)
        {
            // Each setter maps the category's booleans straight onto its controls and runs only
            // with m_bSetSearch raised.
            chkApplications.IsChecked = filter.Applications;
            chkDrivers.IsChecked = filter.Driver;
            chkBios.IsChecked = filter.BIOS;
            chkFirmware.IsChecked = filter.Firmware;
            chkUtilities.IsChecked = filter.Utilities;
        }

        private void SetCriticality(Criticality filter)
        {
            chkUrgent.IsChecked = filter.Urgent;
            chkRecommended.IsChecked = filter.Recommended;
            chkOptional.IsChecked = filter.Optional;
        }

        private void SetLineOfBusiness(LineOfBusiness filter)
        {
            chkOptiplex.IsChecked = filter.Optiplex;
            chkLatitude.IsChecked = filter.Latitude;
            chkPrecision.IsChecked = filter.Precision;
        }

        private void SetComponentVersion(ComponentVersion filter)
        {
            rbtAllComponentVersion.IsChecked = filter.All;
            rbtMostRecentComponentVersion.IsChecked = filter.Recent;
            rbtContainsComponentVersion.IsChecked = filter.Contains;
            txtComponentVersion.Text = filter.ContainsString;
            // The version text is editable only when the contains option is chosen, the same rule
            // rbtAllComponentVersion_Checked keeps.
            txtComponentVersion.IsReadOnly = !filter.Contains;
        }

        private void SetOSes(OperatingSystems filter)
        {
            rbtAllOses.IsChecked = filter.All;
            rbtWindows.IsChecked = filter.Windows;
            rbtLinux.IsChecked = filter.Linux;
            // The OS list is disabled while the all option is chosen, matching rbtAllOses_Checked.
            if (filter.All)
            {
                lbOses.IsEnabled = false;
                return;
            }
            lbOses.IsEnabled = true;
        }

        private void SetSupportedPlatforms(SupportedPlatforms filter)
        {
            rbtAllPlatforms.IsChecked = filter.All;
            // The selected radio is derived from whether any platforms are stored, not from the
            // filter's Selected flag.
            rbtSelectedPlatforms.IsChecked = filter.SelectedPlatforms.Count > 0;
        }

        private void SetSupportedDevices(SupportedDevices filter)
        {
            rbtAllDevices.IsChecked = filter.AllDevices;
            rbtNIC.IsChecked = filter.NIC;
            rbtVideo.IsChecked = filter.Video;
            rbtAudio.IsChecked = filter.Audio;
            rbtChipset.IsChecked = filter.Chipset;
        }

        private void SetPCIDeviceInfo(PCIDeviceInfo filter)
        {
            rbtAllPCI.IsChecked = filter.All;
            rbtPCIContains.IsChecked = filter.Contains;
            txtPCIContains.Text = filter.PCIDeviceInfoString;
            txtPCIContains.IsReadOnly = !filter.Contains;
        }

        private void SetReleaseDate(ReleaseDate filter)
        {
            rbtMostRecentDate.IsChecked = filter.MostRecent;
            rbtPriorTo.IsChecked = filter.PriorTo;
            rbtExactDate.IsChecked = filter.ExactDate;
            // Shown in the current culture's short date format, which
            // Datepicker_SelectedDateChanged parses back with DateTime.TryParse.
            dtReleaseDate.Text = filter.ComponentReleaseDate.ToShortDateString();
        }

        private void SetOSesList(OperatingSystems filter)
        {
            // Returns early if the list box does not exist yet, as when a radio handler runs
            // during InitializeComponent.
            if (lbOses == null)
            {
                return;
            }
            lbOses.Items.Clear();
            List<IOperatingSystem> operatingSystems = new List<IOperatingSystem>();
            // The list is cleared even when the lookup fails, leaving it empty. Each row carries
            // the description as both text and value, and lbOses_SelectionChanged stores that
            // value in SelectedOSes.
            if (Utility.GetOSesForRepository(filter, ref operatingSystems))
            {
                foreach (IOperatingSystem operatingSystem in operatingSystems)
                {
                    ListItem item = new ListItem(operatingSystem.Description, operatingSystem.Description);
                    // Duplicate descriptions are skipped only if ListItem compares by content.
                    if (!lbOses.Items.Contains(item))
                    {
                        lbOses.Items.Add(item);
                    }
                }
                // Stored names are resolved through FindOsItem, so entries saved either as a
                // description or as an OS code still select the right row. Names that match
                // nothing are dropped without notice.
                for (int i = filter.SelectedOSes.Count - 1; i >= 0; i--)
                {
                    ListItem selectedItem = FindOsItem(filter.SelectedOSes[i], operatingSystems);
                    if (selectedItem != null)
                    {
                        lbOses.SelectedItems.Add(selectedItem);
                    }
                }
            }
        }

        /// <summary>
        /// A two-stage lookup: first find the operating system whose Description equals filterText,
        /// otherwise one whose OSCode does. Then return the row whose text or value matches that
        /// system's description, falling back to its code. For example, an OS code is found by code
        /// and returns the row keyed by its description. Returns null when either stage finds
        /// nothing.
        /// </summary>
        private ListItem FindOsItem(string filterText, List<IOperatingSystem> operatingSystems)
        {
            IOperatingSystem match = null;
            foreach (IOperatingSystem operatingSystem in operatingSystems)
            {
                if (filterText == operatingSystem.Description)
                {
                    match = operatingSystem;
                    break;
                }
            }
            if (match == null)
            {
                foreach (IOperatingSystem operatingSystem in operatingSystems)
                {
                    if (filterText == operatingSystem.OSCode)
                    {
                        match = operatingSystem;
                        break;
                    }
                }
            }
            if (match != null)
            {
                foreach (ListItem item in lbOses.Items.OfType<ListItem>())
                {
                    if (item.Text.ToString() == match.Description || item.Value.ToString() == match.Description)
                    {
                        return item;
                    }
                }
                foreach (ListItem item in lbOses.Items.OfType<ListItem>())
                {
                    if (item.Text.ToString() == match.OSCode || item.Value.ToString() == match.OSCode)
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        private void SetPlatformsList(ref SupportedPlatforms filter)
        {
            // The list is always emptied but refilled only when a repository is selected. Rows are
            // added only if its systems can be read, and stored selections are restored only when
            // a repository is selected.
            lbPlatforms.Items.Clear();
            if (LoadedRepositories.SelectedRepository != null)
            {
                List<IPlatform> platforms = new List<IPlatform>();
                string error = "";
                if (RepositoryOperations.GetSystemsForRepository(LoadedRepositories.SelectedRepository, ref platforms, ref error))
                {
                    Utility.SortList(ref platforms);
                    foreach (IPlatform platform in platforms)
                    {
                        // Rows show and store "brand model", the same string
                        // lbPlatforms_SelectionChanged saves in SelectedPlatforms.
                        string platformName = string.Format("{0} {1}", platform.BrandName, platform.ModelName);
                        ListItem item = new ListItem(platformName, platformName);
                        lbPlatforms.Items.Add(item);
                    }
                }
                foreach (string selectedPlatform in filter.SelectedPlatforms)
                {
                    // Stored names that no longer appear in the list are ignored.
                    object platformItem = FindPlatformItem(selectedPlatform);
                    if (platformItem != null)
                    {
                        lbPlatforms.SelectedItems.Add(platformItem);
                    }
                }
            }
        }

        /// <summary>
        /// A linear search by each row's ToString, so a match depends on ListItem.ToString
        /// producing the platform name stored in SelectedPlatforms. Returns the first equal row or
        /// null.
        /// </summary>
        private object FindPlatformItem(string strPlatform)
        {
            for (int i = 0; i < lbPlatforms.Items.Count; i++)
            {
                if (lbPlatforms.Items[i].ToString() == strPlatform)
                {
                    return lbPlatforms.Items[i];
                }
            }
            return null;
        }

        private void SetDevicesList(ref SupportedDevices filter)
        {
            // Same early-construction guard as SetOSesList.
            if (lbDevices == null)
            {
                return;
            }
            lbDevices.Items.Clear();
            if (LoadedRepositories.SelectedRepository != null)
            {
                List<IDevice> devices = new List<IDevice>();
                string deviceType = "";
                // The first set flag wins, in the order video, NIC, audio, chipset. With only
                // AllDevices set, the type stays empty and is passed as is to the search.
                if (filter.Video)
                {
                    deviceType = "video";
                }
                else if (filter.NIC)
                {
                    deviceType = "NIC";
                }
                else if (filter.Audio)
                {
                    deviceType = "audio";
                }
                else if (filter.Chipset)
                {
                    deviceType = "chipset";
                }
                string error = "";
                if (ComponentOperations.SearchRepositoryForDevices(deviceType, LoadedRepositories.SelectedRepository, ref devices, ref error))
                {
                    Utility.SortList(ref devices);
                    foreach (IDevice device in devices)
                    {
                        // Rows show the device name and carry its ID, which
                        // lbDevices_SelectionChanged stores.
                        ListItem item = new ListItem(device.Name, device.ID);
                        if (!lbDevices.Items.Contains(item))
                        {
                            lbDevices.Items.Add(item);
                        }
                    }
                }
                for (int i = filter.SelectedDevices.Count - 1; i >= 0; i--)
                {
                    // FindDeviceItem may return null, and the Contains check keeps that out of
                    // SelectedItems.
                    ListItem selectedItem = FindDeviceItem(filter.SelectedDevices[i]);
                    if (lbDevices.Items.Contains(selectedItem))
                    {
                        lbDevices.SelectedItems.Add(selectedItem);
                    }
                }
            }
        }

        /// <summary>
        /// Accepts either a stored ID or a device name and returns the first row matching either,
        /// or null.
        /// </summary>
        private ListItem FindDeviceItem(string strDeviceID)
        {
            foreach (object entry in lbDevices.Items)
            {
                ListItem item = entry as ListItem;
                if (item.Value.ToString() == strDeviceID || item.Text == strDeviceID)
                {
                    return item;
                }
            }
            return null;
        }

        private void SharedEvents_OnRefreshRepositorySummary(RepositoryInformation info)
        {
            // A null summary leaves the displayed count unchanged.
            if (info != null)
            {
                txtComponentsCount.Content = info.NumComponents.ToString();
            }
        }

        private void SharedEvents_OnSelectedIndex(int index)
        {
            // Negative indexes and an empty list are ignored.
            if (index >= 0 && lbRepositories.Items.Count > 0)
            {
                lbRepositories.SelectedIndex = index;
            }
        }

        private void SharedEvents_OnRemoveRepositoryAt(int index)
        {
            // Only negative indexes are filtered out here.
            if (index >= 0)
            {
                lbRepositories.Items.RemoveAt(index);
            }
        }

        private void SharedEvents_OnRemoveRepositoryFromList()
        {
            // Nothing happens without a selection. After removal, the first remaining repository
            // is selected, which raises lbRepositories_SelectionChanged; when the list becomes
            // empty, the count label shows "none".
            if (lbRepositories.SelectedIndex >= 0)
            {
                lbRepositories.Items.RemoveAt(lbRepositories.SelectedIndex);
                if (lbRepositories.Items.Count > 0)
                {
                    lbRepositories.SelectedIndex = 0;
                    return;
                }
                txtComponentsCount.Content = "none";
            }
        }

        /// <summary>
        /// The check compares the ListItem with the content of each ComboBoxItem wrapper.
        /// </summary>
        private void SharedEvents_OnRepositoryAdded(ListItem item, bool bSelected)
        {
            // A repository already listed leaves the list and selection unchanged, even when
            // bSelected is true.
            if (!lbRepositories.Items.Cast<ComboBoxItem>().Any(i => item.Equals(i.Content)))
            {
                ComboBoxItem comboBoxItem = new ComboBoxItem();
                comboBoxItem.Content = item;
                lbRepositories.Items.Add(comboBoxItem);
                if (bSelected)
                {
                    // Selecting through the wrapper raises lbRepositories_SelectionChanged, which
                    // announces the new repository and resyncs the filters.
                    comboBoxItem.IsSelected = true;
                }
            }
        }

        private void lbRepositories_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection, as after the last repository is removed, is ignored.
            if (lbRepositories.SelectedItem != null)
            {
                ComboBoxItem comboBoxItem = (ComboBoxItem)lbRepositories.SelectedItem;
                ListItem item = (ListItem)comboBoxItem.Content;
                // Listeners are told first, then SyncFilter reloads the panel for the current
                // saved filter. The counter keeps its index changes on lbFilters from re-entering
                // the filter handler.
                SharedEvents.RepositorySelectionChanged(item, lbRepositories.SelectedIndex);
                IgnoringSelectionChangedCounter += 1;
                SyncFilter();
                IgnoringSelectionChangedCounter -= 1;
            }
        }

        private void uiAddHyperlink_Click(object sender, RoutedEventArgs e)
        {
            // The link handlers only raise shared events; their subscribers do the work.
            SharedEvents.AddRepository();
        }

        private void linkRemoveRepository_Click(object sender, RoutedEventArgs e)
        {
            SharedEvents.RemoveRepository();
        }

        private void linkRepositoryDetails_Click(object sender, RoutedEventArgs e)
        {
            SharedEvents.OpenRepositoryDetails();
        }

        private void linkCompareRepository_Click(object sender, RoutedEventArgs e)
        {
            SharedEvents.OpenRepositoryCompare();
        }

        private void linkExportRepositoryXML_Click(object sender, RoutedEventArgs e)
        {
            SharedEvents.ExportRepositoryXML();
        }

        private void ReactToTabChange()
        {
            // Same guarded resync as after a repository change.
            IgnoringSelectionChangedCounter += 1;
            SyncFilter();
            IgnoringSelectionChangedCounter -= 1;
        }

        /// <summary>
        /// Reads the selected saved filter from CurrentFilters and shows its filters, or an empty
        /// set. It stores a new SerializedFilter when none is selected, so SelectedFilter is not
        /// left null here, then raises the change and moves lbFilters to the matching row. Callers
        /// raise IgnoringSelectionChangedCounter around it.
        /// </summary>
        private void SyncFilter()
        {
            SerializedFilter selectedFilter = CurrentFilters.SelectedFilter;
            m_filters = selectedFilter != null ? selectedFilter.Filters : new SearchFilters();
            SetSearch(m_filters);
            if (selectedFilter == null)
            {
                selectedFilter = new SerializedFilter();
            }
            CurrentFilters.SelectedFilter = selectedFilter;
            SharedEvents.SearchFilterChanged(m_filters, CurrentFilters.SelectedFilter);
            lbFilters.SelectedIndex = 0;
            // Rows are matched by name and the loop does not break, so with duplicate names the
            // last row wins. With no match, placeholder row 0 stays selected.
            for (int i = 0; i < lbFilters.Items.Count; i++)
            {
                ListItem item = lbFilters.Items[i] as ListItem;
                if (item != null && item.Text == selectedFilter.FilterName)
                {
                    lbFilters.SelectedIndex = i;
                }
            }
        }

        private void lbFilters_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A nonzero count means the change came from code in this class, and it is ignored.
            if (IgnoringSelectionChangedCounter == 0)
            {
                SerializedFilter selectedFilter = null;
                // Rows above 1 are saved filters. Unless filter management is in progress, the
                // filter is reloaded from its file so changes saved elsewhere are picked up; the
                // copy in the list is used when loading returns null.
                if (lbFilters.SelectedIndex > 1)
                {
                    ListItem item = (ListItem)lbFilters.SelectedItem;
                    selectedFilter = (SerializedFilter)item.Value;
                    if (!HandlingManageFilters)
                    {
                        string error = string.Empty;
                        SerializedFilter loadedFilter = SearchUtilities.GetSearchFilter(selectedFilter.FileName, ref error);
                        if (loadedFilter != null)
                        {
                            selectedFilter = loadedFilter;
                        }
                    }
                    m_filters = selectedFilter.Filters;
                }
                else
                {
                    // Row 1 is an action, not a filter: it opens filter management, then
                    // SyncFilter moves the selection back to the current filter, under the counter
                    // so that move is not handled again.
                    if (lbFilters.SelectedIndex == 1)
                    {
                        IgnoringSelectionChangedCounter += 1;
                        SharedEvents.ManageFilters();
                        SyncFilter();
                        IgnoringSelectionChangedCounter -= 1;
                        return;
                    }
                    // Row 0, or no selection, means no saved filter. The working filters are kept
                    // while management is in progress; otherwise an empty set is used.
                    if (HandlingManageFilters)
                    {
                        m_filters = CurrentFilters.Filters;
                    }
                    else
                    {
                        m_filters = new SearchFilters();
                    }
                }
                // Common tail: show the filters, keep SelectedFilter non-null with a new
                // SerializedFilter, and raise the change.
                SetSearch(m_filters);
                if (selectedFilter == null)
                {
                    selectedFilter = new SerializedFilter();
                }
                CurrentFilters.SelectedFilter = selectedFilter;
                SharedEvents.SearchFilterChanged(m_filters, CurrentFilters.SelectedFilter);
            }
        }

        private void SetSelectedFilter(SerializedFilter selectedFilter)
        {
            // Defaults to placeholder row 0, which is also chosen for a null filter or one named
            // "none".
            int selectedIndex = 0;
            if (selectedFilter != null && selectedFilter.FilterName != "none")
            {
                int index = 0;
                // Each row's SerializedFilter is compared with Equals; rows 0 and 1 carry strings
                // and are skipped. The last equal row wins.
                foreach (ListItem item in lbFilters.Items)
                {
                    SerializedFilter itemFilter = item.Value as SerializedFilter;
                    if (itemFilter != null && selectedFilter.Equals(itemFilter))
                    {
                        selectedIndex = index;
                    }
                    index++;
                }
            }
            // Assigning only on change avoids raising SelectionChanged for the same row.
            if (lbFilters.SelectedIndex != selectedIndex)
            {
                lbFilters.SelectedIndex = selectedIndex;
            }
        }

        /// <summary>
        /// Merges one category into the shared working set. It starts from CurrentFilters.Filters
        /// rather than m_filters, adds the category object, mirrors the set into the selected saved
        /// filter so that filter follows the edits, and raises the change. Does nothing while
        /// SetSearch is loading controls.
        /// </summary>
        private void AddFilter(SearchFilterBase searchFilterBase)
        {
            if (!m_bSetSearch)
            {
                m_filters = CurrentFilters.Filters;
                m_filters.AddFilter(searchFilterBase);
                if (CurrentFilters.SelectedFilter != null)
                {
                    CurrentFilters.SelectedFilter.Filters = m_filters;
                }
                SharedEvents.SearchFilterChanged(m_filters, CurrentFilters.SelectedFilter);
            }
        }

        /// <summary>
        /// IsChecked is a nullable bool, and reading Value when it is null throws; the exception is
        /// logged and reported as false. Controls that are neither radio buttons nor check boxes
        /// also yield false.
        /// </summary>
        private bool GetBoolValue(Control control)
        {
            try
            {
                bool value = false;
                if (control is RadioButton)
                {
                    value = ((RadioButton)control).IsChecked.Value;
                }
                else if (control is CheckBox)
                {
                    value = ((CheckBox)control).IsChecked.Value;
                }
                return value;
            }
            catch (Exception ex)
            {
                global::Utilities.Logger.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Overload picked at compile time for RadioButton arguments, with the same null handling.
        /// </summary>
        private bool GetBoolValue(RadioButton radioButton)
        {
            try
            {
                return radioButton.IsChecked.Value;
            }
            catch (Exception ex)
            {
                global::Utilities.Logger.WriteLine(ex.Message);
                return false;
            }
        }

        private void rbtAllComponentVersion_Checked(object sender, RoutedEventArgs e)
        {
            // Serves all three version radios; it rereads all of them so the filter reflects
            // whichever one is now checked.
            if (!m_bSetSearch)
            {
                m_componentVersionFilter.All = GetBoolValue(rbtAllComponentVersion);
                m_componentVersionFilter.Contains = GetBoolValue(rbtContainsComponentVersion);
                m_componentVersionFilter.Recent = GetBoolValue(rbtMostRecentComponentVersion);
                if (txtComponentVersion != null)
                {
                    if (m_componentVersionFilter.Contains)
                    {
                        txtComponentVersion.IsReadOnly = false;
                    }
                    else
                    {
                        txtComponentVersion.IsReadOnly = true;
                    }
                }
                // Only Checked events push the filter. If Unchecked is also routed here, switching
                // radios fires both events, and this avoids a second AddFilter.
                if (e.RoutedEvent.Name == "Checked")
                {
                    AddFilter(m_componentVersionFilter);
                }
            }
            // Marks the header for most recent, or for contains with non-blank text; all, or blank
            // text, clears it. This part runs even while SetSearch is loading, so loaded filters
            // also update captions.
            if (m_componentVersionFilter.Recent)
            {
                SetCaption(uiComponentVersion, true);
                return;
            }
            if (m_componentVersionFilter.Contains && !string.IsNullOrEmpty(m_componentVersionFilter.ContainsString.Trim()))
            {
                SetCaption(uiComponentVersion, true);
                return;
            }
            SetCaption(uiComponentVersion, false);
        }

        private void chkRack_Checked(object sender, RoutedEventArgs e)
        {
            if (!m_bSetSearch)
            {
                m_lineOfBusinessFilter.Optiplex = GetBoolValue(chkOptiplex);
                m_lineOfBusinessFilter.Latitude = GetBoolValue(chkLatitude);
                m_lineOfBusinessFilter.Precision = GetBoolValue(chkPrecision);
                AddFilter(m_lineOfBusinessFilter);
            }
            // For check-box categories, the asterisk follows the filter's ToString: any non-blank
            // text marks the header.
            if (!string.IsNullOrEmpty(m_lineOfBusinessFilter.ToString().Trim()))
            {
                SetCaption(uiLineofBusiness, true);
                return;
            }
            SetCaption(uiLineofBusiness, false);
        }

        private void chkOptional_Checked(object sender, RoutedEventArgs e)
        {
            if (!m_bSetSearch)
            {
                m_criticalityFilter.Optional = GetBoolValue(chkOptional);
                m_criticalityFilter.Recommended = GetBoolValue(chkRecommended);
                m_criticalityFilter.Urgent = GetBoolValue(chkUrgent);
                AddFilter(m_criticalityFilter);
            }
            if (!string.IsNullOrEmpty(m_criticalityFilter.ToString().Trim()))
            {
                SetCaption(uiCriticality, true);
                return;
            }
            SetCaption(uiCriticality, false);
        }

        /// <summary>
        /// Adds a "  *  " suffix once, or strips every asterisk and trims. For example,
        /// "Criticality" becomes "Criticality  *  " and back to "Criticality".
        /// </summary>
        private void SetCaption(Expander expander, bool bSearchApplied)
        {
            if (bSearchApplied)
            {
                if (!expander.Header.ToString().Contains("*"))
                {
                    expander.Header = expander.Header.ToString() + "  *  ";
                }
            }
            else
            {
                expander.Header = expander.Header.ToString().Replace("*", "").Trim();
            }
        }

        private void chkDrivers_Checked(object sender, RoutedEventArgs e)
        {
            if (!m_bSetSearch)
            {
                m_updateTypeFilter.Driver = GetBoolValue(chkDrivers);
                m_updateTypeFilter.BIOS = GetBoolValue(chkBios);
                m_updateTypeFilter.Firmware = GetBoolValue(chkFirmware);
                m_updateTypeFilter.Applications = GetBoolValue(chkApplications);
                m_updateTypeFilter.Utilities = GetBoolValue(chkUtilities);
                AddFilter(m_updateTypeFilter);
            }
            if (!string.IsNullOrEmpty(m_updateTypeFilter.ToString().Trim()))
            {
                SetCaption(uiReleaseType, true);
                return;
            }
            SetCaption(uiReleaseType, false);
        }

        private void rbtAllOses_Checked(object sender, RoutedEventArgs e)
        {
            if (!m_bSetSearch)
            {
                m_OsFilter.All = GetBoolValue(rbtAllOses);
                m_OsFilter.Windows = GetBoolValue(rbtWindows);
                m_OsFilter.Linux = GetBoolValue(rbtLinux);
                // The OS list is rebuilt only on Checked, since the all/Windows/Linux choice
                // decides which operating systems are listed.
                if (e.RoutedEvent.Name == "Checked")
                {
                    SetOSesList(m_OsFilter);
                    AddFilter(m_OsFilter);
                }
                // Disabled for the all option so OS names cannot be picked while no restriction
                // applies.
                if (m_OsFilter.All)
                {
                    lbOses.IsEnabled = false;
                }
                else
                {
                    lbOses.IsEnabled = true;
                }
            }
            if (!string.IsNullOrEmpty(m_OsFilter.ToString().Trim()))
            {
                SetCaption(uiOSRestrictions, true);
                return;
            }
            SetCaption(uiOSRestrictions, false);
        }

        private void lbPlatforms_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bSetSearch)
            {
                // SelectedPlatforms is rebuilt from the list's current selection, storing each
                // row's value.
                m_supportedPlatformsFilter.SelectedPlatforms.Clear();
                for (int i = 0; i < lbPlatforms.SelectedItems.Count; i++)
                {
                    ListItem item = (ListItem)lbPlatforms.SelectedItems[i];
                    m_supportedPlatformsFilter.SelectedPlatforms.Add((string)item.Value);
                }
                // The radios follow the list. Selecting a platform while all is checked switches
                // to selected, and clearing the last one while selected is checked switches back
                // to all.
                if (rbtAllPlatforms.IsChecked.Value && m_supportedPlatformsFilter.SelectedPlatforms.Count > 0)
                {
                    // The flag is raised around the radio change so any Checked handler it
                    // triggers skips its write-back, such as rbtAllPlatforms_Checked clearing the
                    // selection just made.
                    m_bSetSearch = true;
                    rbtSelectedPlatforms.IsChecked = true;
                    m_supportedPlatformsFilter.Selected = true;
                    m_supportedPlatformsFilter.All = false;
                    m_bSetSearch = false;
                }
                else if (rbtSelectedPlatforms.IsChecked.Value && m_supportedPlatformsFilter.SelectedPlatforms.Count == 0)
                {
                    m_bSetSearch = true;
                    rbtAllPlatforms.IsChecked = true;
                    m_supportedPlatformsFilter.All = true;
                    m_supportedPlatformsFilter.Selected = false;
                    m_bSetSearch = false;
                }
                AddFilter(m_supportedPlatformsFilter);
            }
            if (!string.IsNullOrEmpty(m_supportedPlatformsFilter.ToString().Trim()))
            {
                SetCaption(uiSupportedPlatforms, true);
                return;
            }
            SetCaption(uiSupportedPlatforms, false);
        }

        private void lbOses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bSetSearch)
            {
                // Rebuilt from the current selection; the stored values are OS descriptions.
                m_OsFilter.SelectedOSes.Clear();
                for (int i = 0; i < lbOses.SelectedItems.Count; i++)
                {
                    ListItem item = (ListItem)lbOses.SelectedItems[i];
                    m_OsFilter.SelectedOSes.Add((string)item.Value);
                }
                AddFilter(m_OsFilter);
            }
            if (!string.IsNullOrEmpty(m_OsFilter.ToString().Trim()))
            {
                SetCaption(uiOSRestrictions, true);
                return;
            }
            SetCaption(uiOSRestrictions, false);
        }

        private void rbtAllPlatforms_Checked(object sender, RoutedEventArgs e)
        {
            if (!m_bSetSearch)
            {
                m_supportedPlatformsFilter.All = GetBoolValue(rbtAllPlatforms);
                m_supportedPlatformsFilter.Selected = GetBoolValue(rbtSelectedPlatforms);
                if (e.RoutedEvent.Name == "Checked")
                {
                    // Choosing all drops any picked platforms, both in the filter and in the list.
                    if (rbtAllPlatforms.IsChecked.Value)
                    {
                        m_supportedPlatformsFilter.SelectedPlatforms.Clear();
                        lbPlatforms.SelectedItems.Clear();
                    }
                    AddFilter(m_supportedPlatformsFilter);
                }
            }
            if (!string.IsNullOrEmpty(m_supportedPlatformsFilter.ToString().Trim()))
            {
                SetCaption(uiSupportedPlatforms, true);
                return;
            }
            SetCaption(uiSupportedPlatforms, false);
        }

        private void rbtAllDevices_Checked(object sender, RoutedEventArgs e)
        {
            if (!m_bSetSearch)
            {
                m_supportedDevicesFilter.AllDevices = GetBoolValue(rbtAllDevices);
                m_supportedDevicesFilter.Video = GetBoolValue(rbtVideo);
                m_supportedDevicesFilter.NIC = GetBoolValue(rbtNIC);
                m_supportedDevicesFilter.Audio = GetBoolValue(rbtAudio);
                m_supportedDevicesFilter.Chipset = GetBoolValue(rbtChipset);
                if (e.RoutedEvent.Name == "Checked")
                {
                    // The device list depends on the chosen device type, so it is rebuilt before
                    // the filter is pushed.
                    SetDevicesList(ref m_supportedDevicesFilter);
                    AddFilter(m_supportedDevicesFilter);
                }
            }
            if (!string.IsNullOrEmpty(m_supportedDevicesFilter.ToString().Trim()))
            {
                SetCaption(uiSupportedDevices, true);
                return;
            }
            SetCaption(uiSupportedDevices, false);
        }

        private void lbDevices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bSetSearch)
            {
                // Stores device IDs, the row values set by SetDevicesList.
                m_supportedDevicesFilter.SelectedDevices.Clear();
                for (int i = 0; i < lbDevices.SelectedItems.Count; i++)
                {
                    ListItem item = (ListItem)lbDevices.SelectedItems[i];
                    m_supportedDevicesFilter.SelectedDevices.Add((string)item.Value);
                }
                AddFilter(m_supportedDevicesFilter);
            }
            if (!string.IsNullOrEmpty(m_supportedDevicesFilter.ToString().Trim()))
            {
                SetCaption(uiSupportedDevices, true);
                return;
            }
            SetCaption(uiSupportedDevices, false);
        }

        private void rbtExactDate_Checked(object sender, RoutedEventArgs e)
        {
            if (!m_bSetSearch)
            {
                m_releaseDateFilter.ExactDate = GetBoolValue(rbtExactDate);
                m_releaseDateFilter.MostRecent = GetBoolValue(rbtMostRecentDate);
                m_releaseDateFilter.PriorTo = GetBoolValue(rbtPriorTo);
                if (e.RoutedEvent.Name == "Checked")
                {
                    AddFilter(m_releaseDateFilter);
                }
            }
            // Most recent or exact date always marks the header. Prior to marks it only when the
            // date is not today, so prior to today counts as unfiltered.
            if (m_releaseDateFilter.MostRecent || m_releaseDateFilter.ExactDate)
            {
                SetCaption(uiReleaseDate, true);
                return;
            }
            if (m_releaseDateFilter.PriorTo)
            {
                if (!m_releaseDateFilter.ComponentReleaseDate.Date.Equals(DateTime.Now.Date))
                {
                    SetCaption(uiReleaseDate, true);
                    return;
                }
            }
            SetCaption(uiReleaseDate, false);
        }

        private void Datepicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bSetSearch)
            {
                DateTime releaseDate = DateTime.Now;
                // Unparseable text is reset to today; the filter keeps its previous date and is
                // still pushed.
                if (DateTime.TryParse(dtReleaseDate.Text, out releaseDate))
                {
                    m_releaseDateFilter.ComponentReleaseDate = releaseDate.Date;
                }
                else
                {
                    dtReleaseDate.Text = DateTime.Now.Date.ToShortDateString();
                }
                AddFilter(m_releaseDateFilter);
            }
            if (m_releaseDateFilter.MostRecent || m_releaseDateFilter.ExactDate)
            {
                SetCaption(uiReleaseDate, true);
                return;
            }
            if (m_releaseDateFilter.PriorTo)
            {
                if (!m_releaseDateFilter.ComponentReleaseDate.Date.Equals(DateTime.Now.Date))
                {
                    SetCaption(uiReleaseDate, true);
                    return;
                }
            }
            SetCaption(uiReleaseDate, false);
        }

        private void rbtAllPCI_Checked(object sender, RoutedEventArgs e)
        {
            if (!m_bSetSearch)
            {
                // Same pattern as the version radios: reread both radios, make the text editable
                // only for contains, and push only on Checked.
                m_pciDeviceInfoFilter.All = GetBoolValue(rbtAllPCI);
                m_pciDeviceInfoFilter.Contains = GetBoolValue(rbtPCIContains);
                if (txtPCIContains != null)
                {
                    if (m_pciDeviceInfoFilter.Contains)
                    {
                        txtPCIContains.IsReadOnly = false;
                    }
                    else
                    {
                        txtPCIContains.IsReadOnly = true;
                    }
                }
                if (e.RoutedEvent.Name == "Checked")
                {
                    AddFilter(m_pciDeviceInfoFilter);
                }
            }
            if (m_pciDeviceInfoFilter.Contains && !string.IsNullOrEmpty(m_pciDeviceInfoFilter.PCIDeviceInfoString.Trim()))
            {
                SetCaption(uiPCIInfo, true);
                return;
            }
            SetCaption(uiPCIInfo, false);
        }

        private void txtPCIContains_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Restarting a running timer moves the tick to 500 ms after this keystroke, so the
            // filter updates once typing stops.
            if (m_pciInfoTimer.IsEnabled)
            {
                m_pciInfoTimer.Stop();
                m_pciInfoTimer.Start();
            }
            else
            {
                m_pciInfoTimer.Start();
            }
            // The caption follows the box text at once, while the filter waits for the timer.
            if (!string.IsNullOrEmpty(txtPCIContains.Text.Trim()) && m_pciDeviceInfoFilter.Contains)
            {
                SetCaption(uiPCIInfo, true);
                return;
            }
            SetCaption(uiPCIInfo, false);
        }

        private void txtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (m_searchTextTimer.IsEnabled)
            {
                m_searchTextTimer.Stop();
                m_searchTextTimer.Start();
            }
            else
            {
                m_searchTextTimer.Start();
            }
            if (!string.IsNullOrEmpty(txtSearch.Text.Trim()))
            {
                SetCaption(uiTextSearch, true);
                return;
            }
            SetCaption(uiTextSearch, false);
        }

        private void txtComponentVersion_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (m_versionTimer.IsEnabled)
            {
                m_versionTimer.Stop();
                m_versionTimer.Start();
            }
            else
            {
                m_versionTimer.Start();
            }
            // Same asterisk rule as rbtAllComponentVersion_Checked, but it reads the box text
            // because ContainsString changes only on the tick.
            if (m_componentVersionFilter.Recent)
            {
                SetCaption(uiComponentVersion, true);
                return;
            }
            if (!string.IsNullOrEmpty(txtComponentVersion.Text.Trim()) && m_componentVersionFilter.Contains)
            {
                SetCaption(uiComponentVersion, true);
                return;
            }
            SetCaption(uiComponentVersion, false);
        }

        private void txtBundlesCount_Click(object sender, RoutedEventArgs e)
        {
            SharedEvents.BundlesCountClick();
        }

        private void txtComponentsCount_Click(object sender, RoutedEventArgs e)
        {
            SharedEvents.ComponentsCountClick();
        }

        /// <summary>
        /// Both key up and key down are filtered so neither half of an edge key press reaches the
        /// list.
        /// </summary>
        private void ListBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            HandleKeyPress(e, listBox);
        }

        private void ListBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            HandleKeyPress(e, listBox);
        }

        private void HandleKeyPress(KeyEventArgs e, ListBox control)
        {
            if (control != null)
            {
                // Marks Up at or before the first row, and Down at or past the last, as handled so
                // the key does not move selection or focus out of the list. For example, with five
                // rows and row 4 selected, Down is swallowed; with no selection (-1), Up is
                // swallowed.
                int lastIndex = control.Items.Count - 1;
                if ((e.Key == Key.Up && control.SelectedIndex <= 0) || (e.Key == Key.Down && control.SelectedIndex >= lastIndex))
                {
                    e.Handled = true;
                }
            }
        }
    }
}
