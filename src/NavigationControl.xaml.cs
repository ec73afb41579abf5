/*
 * Keeps a WPF navigation panel in step with shared application state. The panel holds a repository
 * picker, a saved-filter list and a set of filter expanders. Shared events from elsewhere push
 * repositories, saved filters and summary counts into the lists. Control handlers read check
 * boxes, radio buttons, list selections and debounced text boxes back into per-category filter
 * objects, merge them into CurrentFilters.Filters through AddFilter, and raise
 * SearchFilterChanged. SetSearch works the other way, rebuilding every category filter from a
 * SearchFilters set and pushing the values into the controls; m_bSetSearch is true throughout so
 * the handlers it triggers don't write back. IgnoringSelectionChangedCounter likewise mutes
 * lbFilters_SelectionChanged during programmatic list changes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace QuabeDor
{
    #region Using Directives

    using System.Linq;
    using Interfaces.Applications.Objects;
    using RepositoryManager.Utilities;
    using RepositoryManager.Utilities.Filters;

    #endregion

    /// <summary>
    /// Interaction logic for NavigationControl.xaml
    /// </summary>
    public partial class NavigationControl : UserControl
    {
        #region Private Fields

        /// <summary>
        /// Working filter set for the panel. SyncFilter, lbFilters_SelectionChanged and the clear
        /// handler replace it, and AddFilter repoints it at CurrentFilters.Filters before merging a
        /// category into it.
        /// </summary>
        RepositoryManager.Utilities.Filters.SearchFilters m_filters;
        /// <summary>
        /// One field per filter category. SetSearch first resets each to a fresh default, then
        /// points it at the matching instance found in the set being applied. Because these are
        /// reference types assigned with "as", later edits in the handlers change that same object
        /// inside the set.
        /// </summary>
        RepositoryManager.Utilities.Filters.ReleaseType m_updateTypeFilter;
        RepositoryManager.Utilities.Filters.Criticality m_criticalityFilter;
        RepositoryManager.Utilities.Filters.FormFactor m_formFactorFilter;
        RepositoryManager.Utilities.Filters.OperatingSystems m_OsFilter;
        RepositoryManager.Utilities.Filters.ComponentVersion m_componentVersionFilter;
        RepositoryManager.Utilities.Filters.SearchText m_searchTextFilter;
        RepositoryManager.Utilities.Filters.SupportedPlatforms m_supportedPlatformsFilter;
        RepositoryManager.Utilities.Filters.SupportedDevices m_supportedDevicesFilter;
        RepositoryManager.Utilities.Filters.ReleaseDate m_releaseDateFilter;
        RepositoryManager.Utilities.Filters.PCIDeviceInfo m_pciDeviceInfoFilter;

        /// <summary>
        /// Nesting counter rather than a flag. Each muting caller increments it before programmatic
        /// changes and decrements it afterwards, so nested mutes unwind correctly.
        /// lbFilters_SelectionChanged acts only while it is exactly zero.
        /// </summary>
        private int m_IgnoringSelectionChangedCounter;
        /// <summary>
        /// Starts true, so change handlers raised while InitializeComponent applies the XAML's
        /// initial states skip filter updates until the first SetSearch finishes and clears it. It
        /// is true again for the whole of every later SetSearch.
        /// </summary>
        private bool m_bSetSearch = true;
        /// <summary>
        /// While true, choosing a saved filter uses the list's copy instead of reloading it from
        /// its file, and choosing the first entry takes CurrentFilters.Filters instead of an empty
        /// set.
        /// </summary>
        private bool m_bHandlingManageFilters;

        /// <summary>
        /// Debounce timers for the three free-text boxes. Each keystroke restarts its timer, and
        /// only the tick copies the text into the filter.
        /// </summary>
        private DispatcherTimer m_searchTextTimer = new DispatcherTimer();
        private DispatcherTimer m_pciInfoTimer = new DispatcherTimer();
        private DispatcherTimer m_versionTimer = new DispatcherTimer();
        #endregion

        #region Private Properties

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
        #endregion

        #region Public Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="NavigationControl"/> class.
        /// </summary>
        public NavigationControl()
        {
            // Default filter objects are created before InitializeComponent, so handlers and
            // captions never see a null category filter before any filter set is applied.
            m_OsFilter = new RepositoryManager.Utilities.Filters.OperatingSystems();
            m_componentVersionFilter = new RepositoryManager.Utilities.Filters.ComponentVersion();
            m_criticalityFilter = new RepositoryManager.Utilities.Filters.Criticality();
            m_formFactorFilter = new RepositoryManager.Utilities.Filters.FormFactor();
            m_pciDeviceInfoFilter = new RepositoryManager.Utilities.Filters.PCIDeviceInfo();
            m_supportedPlatformsFilter = new RepositoryManager.Utilities.Filters.SupportedPlatforms();
            m_supportedDevicesFilter = new RepositoryManager.Utilities.Filters.SupportedDevices();
            m_releaseDateFilter = new RepositoryManager.Utilities.Filters.ReleaseDate();
            m_updateTypeFilter = new RepositoryManager.Utilities.Filters.ReleaseType();
            m_searchTextFilter = new RepositoryManager.Utilities.Filters.SearchText();
            IgnoringSelectionChangedCounter = 0;
            InitializeComponent();
            // Subscriptions to SharedEvents let other parts of the program add or remove
            // repositories, replace or edit the saved-filter list, move the selection and refresh
            // the summary counts. Each one lands in a handler below.
            SharedEvents.OnRepositoryAdded += new ItemAddedDelegate(SharedEvents_OnRepositoryAdded);
            SharedEvents.OnRemoveRepositoryFromList += new ButtonClickDelegate(SharedEvents_OnRemoveRepositoryFromList);
            SharedEvents.OnRemoveRepositoryAt += new RemoveAtDelegate(SharedEvents_OnRemoveRepositoryAt);
            SharedEvents.OnSelectedIndex += new SetSelectedIndexDelegate(SharedEvents_OnSelectedIndex);
            SharedEvents.OnRefreshRepositorySummary += new SetRepositorySummaryDelegate(SharedEvents_OnRefreshRepositorySummary);
            SharedEvents.OnSetSearchFilters += new SetSearchFiltersDelegate(SharedEvents_OnSetSearchFilters);
            SharedEvents.OnSetSearchFilter += SetSearch;
            SharedEvents.OnSetSelectedFilter += new SetSelectedFilterDelegate(SetSelectedFilter);
            SharedEvents.OnAddSearchFilter += new AddSearchFilterDelegate(SharedEvents_OnAddSearchFilter);
            SharedEvents.OnClearFilter += new ButtonClickDelegate(SharedEvents_OnClearFilter);
            SharedEvents.OnRemoveSearchFilter += new RemoveSearchFilterDelegate(SharedEvents_OnRemoveSearchFilter);
            SharedEvents.OnSetSearch += new ButtonClickDelegate(SharedEvents_OnSetSearch);
            // A filter-tab toggle re-applies CurrentFilters.SelectedFilter through
            // ReactToTabChange.
            CurrentFilters.OnToggleFilters += new ButtonClickDelegate(ReactToTabChange);
            // The chained assignment gives all three debounce timers the same 500 ms interval.
            m_versionTimer.Interval = m_pciInfoTimer.Interval = m_searchTextTimer.Interval = TimeSpan.FromMilliseconds(500.0);
            m_searchTextTimer.Tick += new EventHandler(m_searchTextTimer_Tick);
            m_versionTimer.Tick += new EventHandler(m_versionTimer_Tick);
            m_pciInfoTimer.Tick += new EventHandler(m_pciInfoTimer_Tick);
        }

        /// <summary>
        /// Debounced commit of the PCI text. Stopping the timer first makes each start produce
        /// exactly one tick. A tick started by SetSearch assigning the text arrives after SetSearch
        /// has returned, so it writes that same text back through AddFilter.
        /// </summary>
        private void m_pciInfoTimer_Tick(object sender, EventArgs e)
        {
            m_pciInfoTimer.Stop();
            if (!m_bSetSearch)
            {
                m_pciDeviceInfoFilter.PCIDeviceInfoString = txtPCIContains.Text;
                AddFilter(m_pciDeviceInfoFilter);
            }
        }

        /// <summary>
        /// Debounced commit of the component-version text, the same pattern as the PCI tick: stop,
        /// then copy txtComponentVersion into ContainsString and merge through AddFilter.
        /// </summary>
        private void m_versionTimer_Tick(object sender, EventArgs e)
        {
            m_versionTimer.Stop();
            if (!m_bSetSearch)
            {
                m_componentVersionFilter.ContainsString = txtComponentVersion.Text;
                AddFilter(m_componentVersionFilter);
            }
        }

        /// <summary>
        /// Debounced commit of the free-text search. The text only reaches the filter here, 500 ms
        /// after the last keystroke.
        /// </summary>
        private void m_searchTextTimer_Tick(object sender, EventArgs e)
        {
            m_searchTextTimer.Stop();
            if (!m_bSetSearch)
            {
                m_searchTextFilter.SearchString = txtSearch.Text;
                AddFilter(m_searchTextFilter);
            }
        }
        #endregion

        #region SharedEvent Handling
        /// <summary>
        /// Re-applies the current working set to every control without changing it.
        /// </summary>
        private void SharedEvents_OnSetSearch()
        {
            SetSearch(m_filters);
        }

        /// <summary>
        /// The selection handler is detached for the removal, so a selection shift caused by
        /// removing the item doesn't load a filter. Removing a delegate built from the same method
        /// and target matches the one added. The lookup builds a fresh ListItem, so it only finds
        /// the earlier entry if ListItem compares by value. A null filter just re-attaches the
        /// handler.
        /// </summary>
        private void SharedEvents_OnRemoveSearchFilter(SerializedFilter filter)
        {
            lbFilters.SelectionChanged -= new SelectionChangedEventHandler(lbFilters_SelectionChanged);

            if (filter != null)
            {
                ListItem item = new ListItem(filter.FilterName, filter);

                if (lbFilters.Items.Contains(item))
                {
                    lbFilters.Items.Remove(item);
                }
            }
            lbFilters.SelectionChanged += new SelectionChangedEventHandler(lbFilters_SelectionChanged);
        }

        /// <summary>
        /// Index 0 is the "Select Search Filter" placeholder. Setting it may run
        /// lbFilters_SelectionChanged, since the counter is not raised here. The lines after it
        /// then install an empty set, clear the selected filter, refresh the controls and
        /// broadcast, whatever that handler did.
        /// </summary>
        private void SharedEvents_OnClearFilter()
        {
            lbFilters.SelectedIndex = 0;
            m_filters = new RepositoryManager.Utilities.Filters.SearchFilters();
            CurrentFilters.SelectedFilter = null;
            SetSearch(m_filters);
            SharedEvents.SearchFilterChanged(m_filters, CurrentFilters.SelectedFilter);
        }

        /// <summary>
        /// The new entry is appended after the two fixed entries, with the selection handler
        /// detached so that selecting it here doesn't load it.
        /// </summary>
        private void SharedEvents_OnAddSearchFilter(SerializedFilter filter, bool bSelected)
        {
            lbFilters.SelectionChanged -= new SelectionChangedEventHandler(lbFilters_SelectionChanged);

            ListItem item = new ListItem(filter.FilterName, filter);
            lbFilters.Items.Add(item);

            if (bSelected)
            {
                lbFilters.SelectedItem = item;
            }

            // More than two items means at least one saved filter follows the two fixed entries,
            // so only then is the list enabled. Nothing here disables it again.
            if (lbFilters.Items.Count > 2)
            {
                lbFilters.IsEnabled = true;
            }
            lbFilters.SelectionChanged += new SelectionChangedEventHandler(lbFilters_SelectionChanged);
        }

        /// <summary>
        /// Rebuilds the saved-filter list with the counter raised, so Clear (index -1) and the
        /// reset to index 0 don't load anything. A null list leaves the current items untouched.
        /// </summary>
        private void SharedEvents_OnSetSearchFilters(List<object> lstSerializedFilters)
        {
            if (lstSerializedFilters != null)
            {
                IgnoringSelectionChangedCounter++;
                lbFilters.Items.Clear();

                // Position matters: index 0 is the placeholder and index 1 opens filter
                // management. Saved filters start at 2, and lbFilters_SelectionChanged relies on
                // this layout.
                ListItem item = new ListItem("Select Search Filter", "");
                lbFilters.Items.Add(item);

                item = new ListItem("Manage Search Filters", "");
                lbFilters.Items.Add(item);
                foreach (object obj in lstSerializedFilters)
                {
                    // Entries that are not SerializedFilter throw on the cast, and null entries
                    // throw on FilterName. Both are swallowed, so such entries are simply left out
                    // of the list.
                    try
                    {
                        SerializedFilter ctFilter = (SerializedFilter)obj;
                        item = new ListItem(ctFilter.FilterName, ctFilter);
                        lbFilters.Items.Add(item);
                    }
                    catch { }
                }
                lbFilters.SelectedIndex = 0;

                IgnoringSelectionChangedCounter--;
            }
        }

        /// <summary>
        /// Applies a filter set to the controls. Every category first gets a fresh default, so a
        /// category absent from the set shows as unrestricted. A null set shows all defaults. If
        /// the set holds two filters of one type, the later one wins.
        /// </summary>
        private void SetSearch(RepositoryManager.Utilities.Filters.SearchFilters filters)
        {
            m_bSetSearch = true;
            m_OsFilter = new RepositoryManager.Utilities.Filters.OperatingSystems();
            m_componentVersionFilter = new RepositoryManager.Utilities.Filters.ComponentVersion();
            m_criticalityFilter = new RepositoryManager.Utilities.Filters.Criticality();
            m_formFactorFilter = new RepositoryManager.Utilities.Filters.FormFactor();
            m_pciDeviceInfoFilter = new RepositoryManager.Utilities.Filters.PCIDeviceInfo();
            m_supportedPlatformsFilter = new RepositoryManager.Utilities.Filters.SupportedPlatforms();
            m_supportedDevicesFilter = new RepositoryManager.Utilities.Filters.SupportedDevices();
            m_releaseDateFilter = new RepositoryManager.Utilities.Filters.ReleaseDate();
            m_updateTypeFilter = new RepositoryManager.Utilities.Filters.ReleaseType();
            m_searchTextFilter = new RepositoryManager.Utilities.Filters.SearchText();
            // Dispatch by runtime type. Each category field ends up pointing at the set's own
            // instance, so later control edits change that instance.
            if (filters != null)
            {
                foreach (RepositoryManager.Utilities.Filters.SearchFilterBase baseFilter in filters.Filters)
                {
                    if (baseFilter is RepositoryManager.Utilities.Filters.SearchText)
                    {
                        m_searchTextFilter = baseFilter as RepositoryManager.Utilities.Filters.SearchText;
                    }
                    else if (baseFilter is ReleaseType)
                    {
                        m_updateTypeFilter = baseFilter as ReleaseType;
                    }
                    else if (baseFilter is Criticality)
                    {
                        m_criticalityFilter = baseFilter as Criticality;
                    }
                    else if (baseFilter is FormFactor)
                    {
                        m_formFactorFilter = baseFilter as FormFactor;
                    }
                    else if (baseFilter is ComponentVersion)
                    {
                        m_componentVersionFilter = baseFilter as ComponentVersion;
                    }
                    else if (baseFilter is OperatingSystems)
                    {
                        m_OsFilter = baseFilter as OperatingSystems;
                    }
                    else if (baseFilter is SupportedDevices)
                    {
                        m_supportedDevicesFilter = baseFilter as SupportedDevices;
                    }
                    else if (baseFilter is SupportedPlatforms)
                    {
                        m_supportedPlatformsFilter = baseFilter as SupportedPlatforms;
                    }
                    else if (baseFilter is ReleaseDate)
                    {
                        m_releaseDateFilter = baseFilter as ReleaseDate;
                    }
                    else if (baseFilter is PCIDeviceInfo)
                    {
                        m_pciDeviceInfoFilter = baseFilter as PCIDeviceInfo;
                    }
                }
            }

            // Assigning the text raises txtSearch_TextChanged, which updates the caption and
            // starts the debounce timer.
            txtSearch.Text = m_searchTextFilter.SearchString;

            // Each Set* call assigns IsChecked or Text. Any change handler this raises sees
            // m_bSetSearch true, so it only refreshes its expander caption.
            SetUpdateType(m_updateTypeFilter);
            SetCriticality(m_criticalityFilter);
            SetFormFactor(m_formFactorFilter);
            SetComponentVersion(m_componentVersionFilter);
            SetOSes(m_OsFilter);
            SetSupportedDevices(m_supportedDevicesFilter);
            SetSupportedPlatforms(m_supportedPlatformsFilter);
            SetReleaseDate(m_releaseDateFilter);
            SetPCIDeviceInfo(m_pciDeviceInfoFilter);


            // The OS, platform and device lists are rebuilt last, after the radio states are set,
            // and each re-selects the entries saved in its filter.
            SetOSesList(m_OsFilter);
            SetPlatformsList(ref m_supportedPlatformsFilter);
            SetDevicesList(ref m_supportedDevicesFilter);
            // Re-enables the handlers only after every control reflects the new set. An exception
            // above would leave this flag true.
            m_bSetSearch = false;
        }

        private void SetSearchText(RepositoryManager.Utilities.Filters.SearchText filter)
        {
            txtSearch.Text = filter.SearchString;
        }

        /// <summary>
        /// Copies the five release-type flags onto their check boxes, one to one.
        /// </summary>
        private void SetUpdateType(ReleaseType filter)
        {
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

        private void SetFormFactor(FormFactor filter)
        {
            chkRack.IsChecked = filter.Rack;
            chkBlade.IsChecked = filter.Blade;
            chkTower.IsChecked = filter.Tower;
        }

        private void SetComponentVersion(ComponentVersion filter)
        {
            rbtAllComponentVersion.IsChecked = filter.All;
            rbtMostRecentComponentVersion.IsChecked = filter.Recent;
            rbtContainsComponentVersion.IsChecked = filter.Contains;
            txtComponentVersion.Text = filter.ContainsString;
            // The version text is editable only while the "contains" mode is on.
            txtComponentVersion.IsReadOnly = !filter.Contains;
        }

        /// <summary>
        /// The OS list is greyed out while "all OSes" is chosen, since a specific pick would not
        /// apply then.
        /// </summary>
        private void SetOSes(RepositoryManager.Utilities.Filters.OperatingSystems filter)
        {
            rbtAllOses.IsChecked = filter.All;

            rbtWindows.IsChecked = filter.Windows;
            rbtLinux.IsChecked = filter.Linux;
            if (filter.All)
            {
                lbOses.IsEnabled = false;
            }
            else
            {
                lbOses.IsEnabled = true;
            }
        }

        private void SetSupportedPlatforms(RepositoryManager.Utilities.Filters.SupportedPlatforms filter)
        {
            rbtAllPlatforms.IsChecked = filter.All;
            // The "selected platforms" radio follows the saved list rather than a flag. Any saved
            // platform turns it on, and an empty list turns it off.
            rbtSelectedPlatforms.IsChecked = filter.SelectedPlatforms.Count > 0;
        }

        private void SetSupportedDevices(RepositoryManager.Utilities.Filters.SupportedDevices filter)
        {
            rbtAllDevices.IsChecked = filter.AllDevices;
            rbtNIC.IsChecked = filter.NIC;
            // The filter's PERC flag drives the Storage radio; rbtAllDevices_Checked maps it back
            // the same way.
            rbtStorage.IsChecked = filter.PERC;
            rbtHardDisk.IsChecked = filter.HardDisk;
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
            // Shown as a short date in the current culture, which Datepicker_SelectedDateChanged
            // parses back with DateTime.TryParse in that same culture.
            dtReleaseDate.Text = filter.ComponentReleaseDate.ToShortDateString();
        }

        /// <summary>
        /// Returns quietly if lbOses is not yet assigned. Otherwise it always clears the list, and
        /// it fills it only when Utility.GetOSesForRepository reports success for this filter.
        /// </summary>
        private void SetOSesList(RepositoryManager.Utilities.Filters.OperatingSystems filter)
        {
            if(lbOses == null)
            {
                return;
            }
            lbOses.Items.Clear();

            List<IOperatingSystem> operatingSystems = new List<IOperatingSystem>();
            if (Utility.GetOSesForRepository(filter, ref operatingSystems))
            {
                foreach (IOperatingSystem os in operatingSystems)
                {
                    // Each OS description serves as both text and value, and duplicates are
                    // skipped through ListItem equality. The value is what lbOses_SelectionChanged
                    // stores in SelectedOSes.
                    ListItem item = new ListItem(os.Description, os.Description);
                    if (!lbOses.Items.Contains(item))
                    {
                        lbOses.Items.Add(item);
                    }
                }
                // Walks the saved OS names from last to first. Each one is resolved by FindOsItem,
                // and only names that match a listed OS are re-selected.
                for (int i = filter.SelectedOSes.Count - 1; i >= 0; i--)
                {
                    ListItem itemToSelect = FindOsItem(filter.SelectedOSes[i], operatingSystems);
                    if (itemToSelect != null)
                    {
                        lbOses.SelectedItems.Add(itemToSelect);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first item whose value or text equals the given string, or null.
        /// </summary>
        private ListItem FindOsItem(string strOSDesc)
        {
            foreach (object obj in lbOses.Items)
            {
                ListItem item = obj as ListItem;
                if (item.Value.ToString() == strOSDesc || item.Text.ToString() == strOSDesc)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Resolves a saved OS name in two stages: first an OS whose description equals it, then
        /// one whose OSCode equals it. So a filter saved with an OS code still finds an item built
        /// from that OS's description. Returns null when neither matches.
        /// </summary>
        private ListItem FindOsItem(string filterText, List<IOperatingSystem> operatingSystems)
        {
            IOperatingSystem itemToFind=null;
            foreach(IOperatingSystem os in operatingSystems)
            {
                if(filterText == os.Description)
                {
                    itemToFind=os;
                    break;
                }
            }

            if(itemToFind==null)
            {
                foreach(IOperatingSystem os in operatingSystems)
                {
                    if(filterText==os.OSCode)
                    {
                        itemToFind=os;
                        break;
                    }
                }
            }

            if(itemToFind!=null)
            {
                // The list items are checked by description first and then by OS code, and the
                // first match in list order is returned.
                foreach(ListItem itm in lbOses.Items.OfType<ListItem>())
                {
                    if(itm.Text.ToString()==itemToFind.Description||itm.Value.ToString()==itemToFind.Description)
                    {
                        return itm;
                    }
                }
                foreach(ListItem itm in lbOses.Items.OfType<ListItem>())
                {
                    if(itm.Text.ToString()==itemToFind.OSCode||itm.Value.ToString()==itemToFind.OSCode)
                    {
                        return itm;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Rebuilds the platform list. It is always cleared, and it is filled only while a
        /// repository is selected; otherwise the list stays empty and no saved platform is
        /// re-selected.
        /// </summary>
        private void SetPlatformsList(ref RepositoryManager.Utilities.Filters.SupportedPlatforms filter)
        {
            lbPlatforms.Items.Clear();
            if (LoadedRepositories.SelectedRepository != null)
            {
                List<IPlatform> platforms = new List<IPlatform>();
                filter.ToString();
                string strResult = "";
                // Platforms come sorted, and each is shown as "BrandName ModelName". That text is
                // also the value that lbPlatforms_SelectionChanged saves.
                if (RepositoryOperations.GetSystemsForRepository(LoadedRepositories.SelectedRepository, ref platforms, ref strResult))
                {
                    Utility.SortList(ref platforms);
                    foreach (IPlatform platform in platforms)
                    {
                        string platformText = string.Format("{0} {1}", platform.BrandName, platform.ModelName);
                        ListItem item = new ListItem(platformText, platformText);
                        lbPlatforms.Items.Add(item);
                    }
                }
                // Saved platforms are re-selected only if present in the rebuilt list, so names
                // missing from this repository are dropped from the selection.
                foreach (string strPlatform in filter.SelectedPlatforms)
                {
                    var itemToSelect = FindPlatformItem(strPlatform);
                    if (itemToSelect != null)
                    {
                        lbPlatforms.SelectedItems.Add(itemToSelect);
                    }
                }
            }
        }

        /// <summary>
        /// Compares each item's ToString() with the saved name, so a match depends on
        /// ListItem.ToString producing the same "brand model" text stored as the value. Returns the
        /// first match or null.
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

        /// <summary>
        /// Rebuilds the device list for the selected repository. The category chosen in the filter
        /// picks the search string passed to ComponentOperations.SearchRepositoryForDevices.
        /// </summary>
        private void SetDevicesList(ref RepositoryManager.Utilities.Filters.SupportedDevices filter)
        {
            if(lbDevices == null)
            {
                return;
            }

            lbDevices.Items.Clear();
            if (LoadedRepositories.SelectedRepository != null)
            {
                List<IDevice> devices = new List<IDevice>();
                string searchStringFilter = "";
                // The checks run in order PERC, NIC, then HardDisk, so only the first set flag
                // counts. When none is set, as with "all devices", an empty search string is
                // passed.
                if (filter.PERC)
                {
                    searchStringFilter = "PERC|CERC|^SAS.+Adapter|^SAS.+Integrated";
                }
                else if (filter.NIC)
                {
                    searchStringFilter = "NIC";
                }
                else if (filter.HardDisk)
                {
                    searchStringFilter = "hard drive";
                }
                string strResult = "";
                if (ComponentOperations.SearchRepositoryForDevices(searchStringFilter, LoadedRepositories.SelectedRepository, ref devices, ref  strResult))
                {
                    Utility.SortList(ref devices);
                    foreach (IDevice device in devices)
                    {
                        // Items show the device name and carry its ID as the value. The ID is what
                        // lbDevices_SelectionChanged saves, and duplicates are skipped through
                        // ListItem equality.
                        ListItem item = new ListItem(device.Name, device.ID);
                        if (!lbDevices.Items.Contains(item))
                        {
                            lbDevices.Items.Add(item);
                        }
                    }
                }
                // FindDeviceItem returns null for a saved device that is no longer listed.
                // Contains(null) is false, so that device is skipped.
                for (int i = filter.SelectedDevices.Count - 1; i >= 0; i--)
                {
                    ListItem itemToSelect = FindDeviceItem(filter.SelectedDevices[i]);
                    if (lbDevices.Items.Contains(itemToSelect))
                    {
                        lbDevices.SelectedItems.Add(itemToSelect);
                    }
                }
            }
        }

        /// <summary>
        /// Matches a saved entry against either the item's value (the device ID) or its displayed
        /// name, returning the first match.
        /// </summary>
        private ListItem FindDeviceItem(string strDeviceID)
        {
            foreach (object obj in lbDevices.Items)
            {
                ListItem item = obj as ListItem;
                if (item.Value.ToString() == strDeviceID || item.Text == strDeviceID)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// A null summary leaves the current counts on screen.
        /// </summary>
        private void SharedEvents_OnRefreshRepositorySummary(RepositoryInformation info)
        {
            if (info != null)
            {
                txtBundlesCount.Content = info.NumBundles.ToString();
                txtComponentsCount.Content = info.NumComponents.ToString();
            }
        }

        /// <summary>
        /// Negative indexes and an empty picker are ignored. A valid change raises
        /// lbRepositories_SelectionChanged, which broadcasts it and re-syncs the filters.
        /// </summary>
        private void SharedEvents_OnSelectedIndex(int index)
        {
            if (index >= 0 && lbRepositories.Items.Count > 0)
            {
                lbRepositories.SelectedIndex = index;
            }
        }

        private void SharedEvents_OnRemoveRepositoryAt(int index)
        {
            if (index >= 0)
            {
                lbRepositories.Items.RemoveAt(index);
            }
        }
        /// <summary>
        /// Removes the selected repository. If any remain, the first is selected, which re-runs the
        /// selection broadcast; otherwise both summary counts show "none".
        /// </summary>
        private void SharedEvents_OnRemoveRepositoryFromList()
        {
            if (lbRepositories.SelectedIndex >= 0)
            {
                lbRepositories.Items.RemoveAt(lbRepositories.SelectedIndex);
                if (lbRepositories.Items.Count > 0)
                {
                    lbRepositories.SelectedIndex = 0;
                }
                else
                {
                    txtBundlesCount.Content = "none";
                    txtComponentsCount.Content = "none";
                }
            }
        }

        /// <summary>
        /// The comparison is made against the ListItem inside each wrapping ComboBoxItem.
        /// </summary>
        private void SharedEvents_OnRepositoryAdded(ListItem item, bool bSelected)
        {
            // An equal repository already present is not added again. When bSelected is set,
            // marking the new item selected raises lbRepositories_SelectionChanged.
            if (!lbRepositories.Items.Cast<ComboBoxItem>().Any(i => item.Equals(i.Content)))
            {
                ComboBoxItem i = new ComboBoxItem();
                i.Content = item;
                lbRepositories.Items.Add(i);
                if (bSelected)
                {
                    i.IsSelected = true;
                }
            }
        }

        #endregion

        #region Control Events

        /// <summary>
        /// The selected item is cast to a ComboBoxItem wrapping a ListItem, which matches how
        /// SharedEvents_OnRepositoryAdded builds the entries.
        /// </summary>
        private void lbRepositories_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lbRepositories.SelectedItem != null)
            {
                ComboBoxItem cbItem = (ComboBoxItem)lbRepositories.SelectedItem;
                ListItem item = (ListItem)cbItem.Content;
                // The new repository is broadcast first. SyncFilter then runs with the counter
                // raised, so its own changes to lbFilters' index don't load a filter a second
                // time.
                SharedEvents.RepositorySelectionChanged(item, lbRepositories.SelectedIndex);
                IgnoringSelectionChangedCounter++;

                SyncFilter();
                IgnoringSelectionChangedCounter--;
            }
        }

        /// <summary>
        /// Opens the Add Repository window
        /// </summary>
        /// <param name="sender">Object invoking the event</param>
        /// <param name="e">Event data</param>
        private void uiAddHyperlink_Click(object sender, RoutedEventArgs e)
        {
            SharedEvents.AddRepository();
        }

        /// <summary>
        /// Like the other link handlers here, it only raises the matching SharedEvents request and
        /// leaves the work to its subscribers.
        /// </summary>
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

        /// <summary>
        /// Same muted re-sync as after a repository change, triggered by
        /// CurrentFilters.OnToggleFilters.
        /// </summary>
        private void ReactToTabChange()
        {
            IgnoringSelectionChangedCounter++;

            SyncFilter();
            IgnoringSelectionChangedCounter--;
        }

        /// <summary>
        /// Re-applies CurrentFilters.SelectedFilter to the whole panel, using an empty set when
        /// there is none. Afterwards CurrentFilters.SelectedFilter is never null, because a fresh
        /// SerializedFilter is stored in its place. Callers raise the counter so the index changes
        /// below don't re-enter lbFilters_SelectionChanged.
        /// </summary>
        private void SyncFilter()
        {
            SerializedFilter selected = CurrentFilters.SelectedFilter;
            m_filters = selected != null ? selected.Filters : new RepositoryManager.Utilities.Filters.SearchFilters();

            // call set filters on local
            SetSearch(m_filters);
            if (selected == null)
            {
                selected = new SerializedFilter();
            }
            CurrentFilters.SelectedFilter = selected;

            SharedEvents.SearchFilterChanged(m_filters, CurrentFilters.SelectedFilter);

            // Defaults to the placeholder, then selects the entry whose text equals the selected
            // filter's name. The loop doesn't stop early, so the last entry with that name wins.
            lbFilters.SelectedIndex = 0;
            for (int i = 0; i < lbFilters.Items.Count; i++)
            {
                ListItem itm = lbFilters.Items[i] as ListItem;
                if (itm != null)
                {
                    if (itm.Text == selected.FilterName)
                    {
                        lbFilters.SelectedIndex = i;
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when not muted by the counter. SelectedIndex 2 and up is a saved filter, 1 is
        /// the "Manage" entry, and 0 (or -1 after a clear) means no saved filter.
        /// </summary>
        private void lbFilters_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (IgnoringSelectionChangedCounter == 0)
            {
                SerializedFilter selectedFilter = null;
                if (lbFilters.SelectedIndex > 1)
                {
                    ListItem selectedItem = (ListItem)lbFilters.SelectedItem;

                    selectedFilter = (SerializedFilter)selectedItem.Value;
                    // Normally the saved filter is reloaded from its file, so the panel shows what
                    // is on disk. If that load returns null, the list's own copy is used.
                    if (!HandlingManageFilters)
                    {
                        string strResult = string.Empty;
                        SerializedFilter searchFilter = SearchUtilities.GetSearchFilter(selectedFilter.FileName, ref strResult);
                        if (searchFilter != null)
                        {
                            selectedFilter = searchFilter;
                        }
                    }

                    m_filters = selectedFilter.Filters;
                }
                else if (lbFilters.SelectedIndex == 1)
                {
                    IgnoringSelectionChangedCounter++;
                    SharedEvents.ManageFilters();
                    SyncFilter();
                    IgnoringSelectionChangedCounter--;
                    return;
                }
                else
                {
                    if (HandlingManageFilters)
                    {
                        m_filters = CurrentFilters.Filters;
                    }
                    else
                    {
                        m_filters = new RepositoryManager.Utilities.Filters.SearchFilters();
                    }
                }
                // Common tail: apply the chosen set to the controls, make sure
                // CurrentFilters.SelectedFilter is non-null, then broadcast the change.
                SetSearch(m_filters);
                if (selectedFilter == null)
                {
                    selectedFilter = new SerializedFilter();
                }
                CurrentFilters.SelectedFilter = selectedFilter;
                SharedEvents.SearchFilterChanged(m_filters, CurrentFilters.SelectedFilter);
            }
        }

        /// <summary>
        /// Finds the list entry whose saved filter equals the given one, using
        /// SerializedFilter.Equals; the last equal entry wins. The two fixed entries hold "" as
        /// their value, so the "as" cast skips them. A null filter, one named "none" or no match
        /// selects the placeholder.
        /// </summary>
        private void SetSelectedFilter(SerializedFilter selectedFilter)
        {
            int filterIndexToSelect = 0;
            if (selectedFilter != null && selectedFilter.FilterName != "none")
            {
                int i = 0;
                foreach (ListItem item in lbFilters.Items)
                {
                    SerializedFilter curFilter = item.Value as SerializedFilter;
                    if (curFilter != null)
                    {
                        if (selectedFilter.Equals(curFilter))
                        {
                            filterIndexToSelect = i;
                        }
                    }
                    i++;
                }
            }
            // The index is assigned only when it actually differs, so re-announcing the current
            // filter doesn't raise lbFilters_SelectionChanged again.
            if (lbFilters.SelectedIndex != filterIndexToSelect)
            {
                lbFilters.SelectedIndex = filterIndexToSelect;
            }
        }

        /// <summary>
        /// Ignored while SetSearch is applying a set. Otherwise it repoints the working set at
        /// CurrentFilters.Filters, merges the category filter into it, and stores the result on the
        /// selected saved filter if there is one. It then raises SearchFilterChanged so subscribers
        /// refresh.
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
        /// A null IsChecked, as from an indeterminate three-state control, throws on .Value. That
        /// is logged and read as false. Controls other than radio buttons and check boxes also give
        /// false.
        /// </summary>
        private bool GetBoolValue(Control control)
        {
            try
            {
                bool bIsChecked = false;
                if (control is RadioButton)
                {
                    bIsChecked = ((RadioButton)control).IsChecked.Value;
                }
                else if (control is CheckBox)
                {
                    bIsChecked = ((CheckBox)control).IsChecked.Value;
                }
                return bIsChecked;
            }
            catch (Exception ex)
            {
                Utilities.Logger.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Calls with a RadioButton argument resolve to this overload; check boxes use the Control
        /// one.
        /// </summary>
        private bool GetBoolValue(RadioButton radioButton)
        {
            try
            {
                return radioButton.IsChecked.Value;
            }
            catch (Exception ex)
            {
                Utilities.Logger.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Reads all three version radios together, so it gives the same result whichever one
        /// raised the event. The text box is unlocked only for "contains".
        /// </summary>
        private void rbtAllComponentVersion_Checked(object sender, RoutedEventArgs e)
        {
            if (!m_bSetSearch)
            {
                m_componentVersionFilter.All = GetBoolValue(rbtAllComponentVersion);
                m_componentVersionFilter.Contains =
                    GetBoolValue(rbtContainsComponentVersion);
                m_componentVersionFilter.Recent =
                    GetBoolValue(rbtMostRecentComponentVersion);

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
                // The filter is committed only on the Checked event. Any other routed event wired
                // to this handler, such as the one from the radio being cleared in the same group,
                // updates the flags without a second AddFilter.
                if (e.RoutedEvent.Name == "Checked")
                {
                    AddFilter(m_componentVersionFilter);
                }
            }
            // The expander is starred for "most recent", or for "contains" with non-blank text.
            // "All", or "contains" with blank text, shows no star.
            if (m_componentVersionFilter.Recent)
            {
                SetCaption(uiComponentVersion, true);
            }
            else if (m_componentVersionFilter.Contains &&
                !string.IsNullOrEmpty(m_componentVersionFilter.ContainsString.Trim()))
            {
                SetCaption(uiComponentVersion, true);
            }
            else
            {
                SetCaption(uiComponentVersion, false);
            }
        }
        #endregion

        #region Filtering Functionality

        #region Form Factor

        /// <summary>
        /// Reads all three form-factor boxes at once, so any box can share this handler. The star
        /// appears when the filter's ToString() is non-blank after trimming.
        /// </summary>
        private void chkRack_Checked(object sender, RoutedEventArgs e)
        {
            if (!m_bSetSearch)
            {
                m_formFactorFilter.Blade = GetBoolValue(chkBlade);
                m_formFactorFilter.Rack = GetBoolValue(chkRack);
                m_formFactorFilter.Tower = GetBoolValue(chkTower);
                AddFilter(m_formFactorFilter);
            }
            if (!string.IsNullOrEmpty(m_formFactorFilter.ToString().Trim()))
            {
                SetCaption(uiFormFactor, true);
            }
            else
            {
                SetCaption(uiFormFactor, false);
            }
        }

        #endregion Form Factor

        #region Criticality

        /// <summary>
        /// Same pattern for criticality: read all three boxes, commit, then star the expander if
        /// the filter's text form is non-blank.
        /// </summary>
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
            }
            else
            {
                SetCaption(uiCriticality, false);
            }
        }
        /// <summary>
        /// Adds a "  *  " marker once; a header that already contains '*' is left alone. Clearing
        /// strips every '*' and trims, so "Criticality  *  " becomes "Criticality" again.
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
        #endregion Criticality

        #region Update Type


        /// <summary>
        /// Reads all five release-type boxes together and commits them as one ReleaseType filter.
        /// </summary>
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
            }
            else
            {
                SetCaption(uiReleaseType, false);
            }
        }
        #endregion Update Type

        #region OS Restrictions

        /// <summary>
        /// On Checked, the OS list is rebuilt for the new OS family before the filter is committed,
        /// and it is enabled only when not "all". The caption is refreshed even while SetSearch is
        /// running.
        /// </summary>
        private void rbtAllOses_Checked(object sender, RoutedEventArgs e)
        {
            if (!m_bSetSearch)
            {
                m_OsFilter.All = GetBoolValue(rbtAllOses);
                m_OsFilter.Windows = GetBoolValue(rbtWindows);
                m_OsFilter.Linux = GetBoolValue(rbtLinux);
                if (e.RoutedEvent.Name == "Checked")
                {
                    SetOSesList(m_OsFilter);
                    AddFilter(m_OsFilter);
                }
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
            }
            else
            {
                SetCaption(uiOSRestrictions, false);
            }
        }

        /// <summary>
        /// Rebuilds SelectedPlatforms from the current selection and keeps the radios consistent
        /// with it. Picking items while "all" is checked switches to "selected"; clearing every
        /// item while "selected" is checked switches back to "all".
        /// </summary>
        private void lbPlatforms_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bSetSearch)
            {
                m_supportedPlatformsFilter.SelectedPlatforms.Clear();
                for (int i = 0; i < lbPlatforms.SelectedItems.Count; i++)
                {
                    ListItem selectedItem = (ListItem)lbPlatforms.SelectedItems[i];
                    m_supportedPlatformsFilter.SelectedPlatforms.Add((string)selectedItem.Value);
                }
                if (rbtAllPlatforms.IsChecked.Value && m_supportedPlatformsFilter.SelectedPlatforms.Count > 0)
                {
                    // m_bSetSearch is raised around the programmatic radio change so
                    // rbtAllPlatforms_Checked doesn't commit a half-updated filter. The flags are
                    // then set by hand, and the single AddFilter below commits everything.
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
            }
            else
            {
                SetCaption(uiSupportedPlatforms, false);
            }
        }

        /// <summary>
        /// Stores the value of each selected OS item, which is its description string, then
        /// commits. The list is rebuilt each time rather than patched.
        /// </summary>
        private void lbOses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bSetSearch)
            {
                m_OsFilter.SelectedOSes.Clear();
                for (int i = 0; i < lbOses.SelectedItems.Count; i++)
                {
                    ListItem selectedItem = (ListItem)lbOses.SelectedItems[i];
                    m_OsFilter.SelectedOSes.Add((string)selectedItem.Value);
                }
                AddFilter(m_OsFilter);
            }

            if (!string.IsNullOrEmpty(m_OsFilter.ToString().Trim()))
            {
                SetCaption(uiOSRestrictions, true);
            }
            else
            {
                SetCaption(uiOSRestrictions, false);
            }
        }
        #endregion OS Restrictions

        #region Supported Platforms

        /// <summary>
        /// When "all platforms" is checked, both the saved names and the list selection are
        /// cleared, so no stale platforms remain in the filter.
        /// </summary>
        private void rbtAllPlatforms_Checked(object sender, RoutedEventArgs e)
        {
            if (!m_bSetSearch)
            {
                m_supportedPlatformsFilter.All = GetBoolValue(rbtAllPlatforms);
                m_supportedPlatformsFilter.Selected = GetBoolValue(rbtSelectedPlatforms);
                if (e.RoutedEvent.Name == "Checked")
                {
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
            }
            else
            {
                SetCaption(uiSupportedPlatforms, false);
            }
        }

        #endregion Supported Platforms

        #region Supported Devices

        /// <summary>
        /// A change of device category rebuilds the device list with the new search string before
        /// committing. The Storage radio maps to the PERC flag.
        /// </summary>
        private void rbtAllDevices_Checked(object sender, RoutedEventArgs e)
        {
            if (!m_bSetSearch)
            {
                m_supportedDevicesFilter.AllDevices = GetBoolValue(rbtAllDevices);
                m_supportedDevicesFilter.HardDisk = GetBoolValue(rbtHardDisk);
                m_supportedDevicesFilter.NIC = GetBoolValue(rbtNIC);
                m_supportedDevicesFilter.PERC = GetBoolValue(rbtStorage);
                if (e.RoutedEvent.Name == "Checked")
                {
                    SetDevicesList(ref m_supportedDevicesFilter);
                    AddFilter(m_supportedDevicesFilter);
                }
            }
            if (!string.IsNullOrEmpty(m_supportedDevicesFilter.ToString().Trim()))
            {
                SetCaption(uiSupportedDevices, true);
            }
            else
            {
                SetCaption(uiSupportedDevices, false);
            }
        }

        /// <summary>
        /// Saves the IDs (the item values) of the selected devices, not their names, then commits.
        /// </summary>
        private void lbDevices_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bSetSearch)
            {
                m_supportedDevicesFilter.SelectedDevices.Clear();
                for (int i = 0; i < lbDevices.SelectedItems.Count; i++)
                {
                    ListItem selectedItem = (ListItem)lbDevices.SelectedItems[i];
                    m_supportedDevicesFilter.SelectedDevices.Add((string)selectedItem.Value);
                }
                AddFilter(m_supportedDevicesFilter);
            }
            if (!string.IsNullOrEmpty(m_supportedDevicesFilter.ToString().Trim()))
            {
                SetCaption(uiSupportedDevices, true);
            }
            else
            {
                SetCaption(uiSupportedDevices, false);
            }
        }

        #endregion Supported Devices

        #region Release Date

        /// <summary>
        /// Reads all three date-mode radios and commits on the Checked event only, as with the
        /// version radios.
        /// </summary>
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
            // Starred for "most recent" or "exact date", or for "prior to" with a date other than
            // today. "Prior to" today counts as no restriction, so no star.
            if (m_releaseDateFilter.MostRecent || m_releaseDateFilter.ExactDate)
            {
                SetCaption(uiReleaseDate, true);
            }
            else if (m_releaseDateFilter.PriorTo &&
                !m_releaseDateFilter.ComponentReleaseDate.Date.Equals(DateTime.Now.Date))
            {
                SetCaption(uiReleaseDate, true);
            }
            else
            {
                SetCaption(uiReleaseDate, false);
            }
        }

        /// <summary>
        /// Parses the picker text in the current culture. Invalid text is reset to today, and that
        /// reset may raise this handler again; the stored date then stays unchanged, but the filter
        /// is still committed.
        /// </summary>
        private void Datepicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!m_bSetSearch)
            {
                DateTime dTemp = DateTime.Now;
                if (DateTime.TryParse(dtReleaseDate.Text, out dTemp))
                {
                    m_releaseDateFilter.ComponentReleaseDate = dTemp.Date;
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
            }
            else if (m_releaseDateFilter.PriorTo && !m_releaseDateFilter.ComponentReleaseDate.Date.Equals(DateTime.Now.Date))
            {
                SetCaption(uiReleaseDate, true);
            }
            else
            {
                SetCaption(uiReleaseDate, false);
            }
        }

        #endregion Release Date

        #region PCIDeviceInfo
        /// <summary>
        /// Leaving "contains" locks and empties the text box. That fires
        /// txtPCIContains_TextChanged, whose timer later writes the empty string into the filter.
        /// </summary>
        private void rbtAllPCI_Checked(object sender, RoutedEventArgs e)
        {
            if (!m_bSetSearch)
            {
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
                        txtPCIContains.Text = "";
                    }
                }
                if (e.RoutedEvent.Name == "Checked")
                {
                    AddFilter(m_pciDeviceInfoFilter);
                }
            }
            // Starred only in "contains" mode with non-blank text.
            if (m_pciDeviceInfoFilter.Contains && !string.IsNullOrEmpty(m_pciDeviceInfoFilter.PCIDeviceInfoString.Trim()))
            {
                SetCaption(uiPCIInfo, true);
            }
            else
            {
                SetCaption(uiPCIInfo, false);
            }
        }
        #endregion PCIDeviceInfo
        #endregion Filtering Functionality

        /// <summary>
        /// Debounce: both branches leave the timer running, and stopping it first restarts its 500
        /// ms countdown. Typing "abc" with 200 ms between keys yields one tick, 500 ms after "c".
        /// The caption tracks the live text at once, while the filter waits for the tick.
        /// </summary>
        private void txtPCIContains_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (m_pciInfoTimer.IsEnabled)
            {
                m_pciInfoTimer.Stop();
                m_pciInfoTimer.Start();
            }
            else
            {
                m_pciInfoTimer.Start();
            }

            if (!string.IsNullOrEmpty(txtPCIContains.Text.Trim()) && m_pciDeviceInfoFilter.Contains)
            {
                SetCaption(uiPCIInfo, true);
            }
            else
            {
                SetCaption(uiPCIInfo, false);
            }
        }

        /// <summary>
        /// Same debounce for the free-text search; the star shows as soon as the box holds
        /// non-blank text.
        /// </summary>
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
            }
            else
            {
                SetCaption(uiTextSearch, false);
            }
        }

        /// <summary>
        /// Same debounce for the version text. The star follows "most recent", or "contains" with
        /// non-blank text, mirroring rbtAllComponentVersion_Checked.
        /// </summary>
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

            if (m_componentVersionFilter.Recent)
            {
                SetCaption(uiComponentVersion, true);
            }
            else if (!string.IsNullOrEmpty(txtComponentVersion.Text.Trim()) && m_componentVersionFilter.Contains)
            {
                SetCaption(uiComponentVersion, true);
            }
            else
            {
                SetCaption(uiComponentVersion, false);
            }
        }

        /// <summary>
        /// Forwards clicks on the summary counts to SharedEvents for other parts to handle.
        /// </summary>
        private void txtBundlesCount_Click(object sender, RoutedEventArgs e)
        {
            SharedEvents.BundlesCountClick();
        }

        private void txtComponentsCount_Click(object sender, RoutedEventArgs e)
        {
            SharedEvents.ComponentsCountClick();
        }

        /// <summary>
        /// Key-up and key-down previews share one check, so both halves of an arrow press are
        /// stopped at the list ends.
        /// </summary>
        private void ListBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            ListBox control = sender as ListBox;
            HandleKeyPress(e, control);
        }

        private void ListBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            ListBox control = sender as ListBox;
            HandleKeyPress(e, control);
        }

        /// <summary>
        /// Marks Up as handled when at the first item or with nothing selected, and Down when at
        /// the last item, so the preview stops there. With 5 items, count is 4: Down at index 4 is
        /// handled, while Down at index 3 passes through.
        /// </summary>
        private void HandleKeyPress(KeyEventArgs e, ListBox control)
        {
            if (control != null)
            {
                int count = control.Items.Count - 1;
                if ((e.Key == Key.Up && control.SelectedIndex <= 0) ||
                    (e.Key == Key.Down && control.SelectedIndex >= count))
                {
                    e.Handled = true;
                }
            }
        }
    }
}
