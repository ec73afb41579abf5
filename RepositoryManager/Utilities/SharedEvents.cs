/*
 * Declares the delegate types and a static hub of events through which the program's controls and
 * the main window reach one another without holding references to each other. A static method
 * beside each event raises it, and a raise with no subscriber does nothing. One half carries
 * commands to the controls: fill or clear lists, reload views, enable buttons and switch tabs. The
 * other half carries the user's requests to the main window. The main window subscribes to those
 * requests in its constructor and answers them by raising events of the first half. Handlers run
 * at once, on the raising thread, in the order they subscribed.
 */
using System.Collections.Generic;
using Interfaces.Applications.Objects;
using RepositoryManager.Utilities.Filters;

namespace RepositoryManager.Utilities
{
    #region Delegates

    /// <summary>
    /// Shared by every event that carries no data: button clicks, list clears, tab switches and
    /// most of the main window's requests.
    /// </summary>
    public delegate void ButtonClickDelegate();
    /// <summary>
    /// bSelected asks the receiving list to make the new item its selection as well as adding it;
    /// the main window passes true for each repository it loads.
    /// </summary>
    public delegate void ItemAddedDelegate(ListItem item, bool bSelected);
    public delegate void RemoveAtDelegate(int index);
    public delegate void SetSelectedIndexDelegate(int index);
    public delegate void SetRepositorySummaryDelegate(RepositoryInformation info);
    /// <summary>
    /// Takes a List&lt;object&gt; rather than a typed list. The main window fills it from
    /// SearchUtilities.GetSearchFilters, whose entries are SerializedFilter objects ordered by
    /// FilterName.
    /// </summary>
    public delegate void SetSearchFiltersDelegate(List<object> lstSerializedFilters);
    public delegate void SetSearchFilterDelegate(SearchFilters filters);
    public delegate void SetSelectedFilterDelegate(SerializedFilter filter);
    /// <summary>
    /// bSelected asks the receiving list to select the filter it adds.
    /// </summary>
    public delegate void AddSearchFilterDelegate(SerializedFilter filter, bool bSelected);
    public delegate void RemoveSearchFilterDelegate(SerializedFilter filter);
    /// <summary>
    /// A true bDirtyFlag asks the view to reload even when the filters match the ones it last used.
    /// RefreshViews passes its own flag to the views but always passes true to the components
    /// toolbar.
    /// </summary>
    public delegate void RefreshContentViewDelegate(SearchFilters filters, IRepository repository, bool bDirtyFlag);
    public delegate void SetBundlesDelegate(bool bRefresh);
    public delegate void ResetToolBarDelegate();
    /// <summary>
    /// iState is a bit set tested against BundleButtons or ComponentButtons; 0, which the main
    /// window sends before anything is loaded, sets no bit.
    /// </summary>
    public delegate void ButtonStateChangedDelegate(int iState);
    /// <summary>
    /// index is the item's position in the list; the main window's handler uses only the item,
    /// whose Value it casts to IRepository.
    /// </summary>
    public delegate void RepositorySelectionChangedDelegate(ListItem item, int index);
    /// <summary>
    /// Carries the whole filter set together with the saved filter it was taken from, so the
    /// receiver can store both at once.
    /// </summary>
    public delegate void SearchFilterChangedDelegate(SearchFilters filters, SerializedFilter selectedFilter);
    /// <summary>
    /// The bundles grid passes a bundle ID and the components grid a component file name; the main
    /// window looks up the first bundle or component with that value.
    /// </summary>
    public delegate void RowDoubleClickDelegate(string id);

    #endregion

    /// <summary>
    /// The controls talk only through these events: the On… events tell the controls what to show,
    /// and the requests tell the main window what the user asked for.
    /// </summary>
    public static class SharedEvents
    {
        #region Button Bits

        /// <summary>
        /// The bits of BundlesActionButtonsControl's buttons, as BundlesContentControl sets them.
        /// </summary>
        public enum BundleButtons
        {
            /// <summary>
            /// Each member takes its numeric value from ButtonEnabled, so the bit layout is defined
            /// there, and changing a ButtonEnabled value moves the matching bit here as well.
            /// </summary>
            Add = ButtonEnabled.eAddBundleButton,
            Remove = ButtonEnabled.eRemoveBundleButton,
            Clone = ButtonEnabled.eCopyBundleButton,
            Properties = ButtonEnabled.eEditBundleButton,
            Compare = ButtonEnabled.eNewBundleButton,
            Export = ButtonEnabled.eAddComponentButton
        }

        /// <summary>
        /// The bits of ComponentsActionButtonsControl's buttons, as ComponentsContentControl sets
        /// them.
        /// </summary>
        public enum ComponentButtons
        {
            /// <summary>
            /// The values come from eMenuButtonEnableFlags rather than ButtonEnabled, so the
            /// component bits follow that enum's layout, separately from BundleButtons.
            /// </summary>
            Add = eMenuButtonEnableFlags.CanEditRepo,
            Remove = eMenuButtonEnableFlags.CanAddBundle,
            Properties = eMenuButtonEnableFlags.CanEditComponent,
            Download = eMenuButtonEnableFlags.CanUnAssignComponent,
            Export = eMenuButtonEnableFlags.CanAssignComponent
        }

        #endregion

        #region Events To The Controls

        /// <summary>
        /// These are static events, so a subscriber stays referenced by the event until it
        /// unsubscribes. A handler that throws stops the later handlers and passes the exception
        /// back to whoever raised the event.
        /// </summary>
        public static event ItemAddedDelegate OnRepositoryAdded;
        public static event ButtonClickDelegate OnRemoveRepositoryFromList;
        public static event RemoveAtDelegate OnRemoveRepositoryAt;
        public static event SetSelectedIndexDelegate OnSelectedIndex;
        public static event SetRepositorySummaryDelegate OnRefreshRepositorySummary;
        public static event SetSearchFiltersDelegate OnSetSearchFilters;
        public static event SetSearchFilterDelegate OnSetSearchFilter;
        public static event SetSelectedFilterDelegate OnSetSelectedFilter;
        public static event AddSearchFilterDelegate OnAddSearchFilter;
        public static event ButtonClickDelegate OnClearFilter;
        public static event RemoveSearchFilterDelegate OnRemoveSearchFilter;
        public static event ButtonClickDelegate OnSetSearch;
        public static event RefreshContentViewDelegate OnRefreshBundlesView;
        public static event ButtonClickDelegate OnDeSelectAllBundles;
        /// <summary>
        /// OnRefreshComponentsViews and OnRefreshComponentsToolBar share a delegate type but are
        /// separate events, so the toolbar can be given a different dirty flag than the views.
        /// </summary>
        public static event RefreshContentViewDelegate OnRefreshComponentsViews;
        public static event ButtonClickDelegate OnDeSelectAllComponents;
        /// <summary>
        /// The main window passes true from RefreshViews and false when only the components tab was
        /// clicked.
        /// </summary>
        public static event SetBundlesDelegate OnSetBundles;
        public static event RefreshContentViewDelegate OnRefreshComponentsToolBar;
        public static event ResetToolBarDelegate OnResetComponentsToolBar;
        public static event ButtonStateChangedDelegate OnEnableBundlesButtons;
        public static event ButtonStateChangedDelegate OnEnableComponentsButtons;
        public static event ButtonClickDelegate OnSelectBundlesTab;
        public static event ButtonClickDelegate OnSelectComponentsTab;

        /// <summary>
        /// Each raiser reads its event once through ?. and calls it only when a handler is
        /// attached. With none attached the call is a no-op, so a message raised before its
        /// receiver subscribes is lost.
        /// </summary>
        public static void RepositoryAdded(ListItem item, bool bSelected) { OnRepositoryAdded?.Invoke(item, bSelected); }
        public static void RemoveRepositoryFromList() { OnRemoveRepositoryFromList?.Invoke(); }
        public static void RemoveRepositoryAt(int index) { OnRemoveRepositoryAt?.Invoke(index); }
        public static void SetSelectedIndex(int index) { OnSelectedIndex?.Invoke(index); }
        public static void RefreshRepositorySummary(RepositoryInformation info) { OnRefreshRepositorySummary?.Invoke(info); }
        public static void SetSearchFilters(List<object> lstSerializedFilters) { OnSetSearchFilters?.Invoke(lstSerializedFilters); }
        public static void SetSearchFilter(SearchFilters filters) { OnSetSearchFilter?.Invoke(filters); }
        public static void SetSelectedFilter(SerializedFilter filter) { OnSetSelectedFilter?.Invoke(filter); }
        public static void AddSearchFilter(SerializedFilter filter, bool bSelected) { OnAddSearchFilter?.Invoke(filter, bSelected); }
        public static void ClearFilter() { OnClearFilter?.Invoke(); }
        public static void RemoveSearchFilter(SerializedFilter filter) { OnRemoveSearchFilter?.Invoke(filter); }
        public static void SetSearch() { OnSetSearch?.Invoke(); }
        public static void RefreshBundlesView(SearchFilters filters, IRepository repository, bool bDirtyFlag) { OnRefreshBundlesView?.Invoke(filters, repository, bDirtyFlag); }
        public static void DeSelectAllBundles() { OnDeSelectAllBundles?.Invoke(); }
        public static void RefreshComponentsViews(SearchFilters filters, IRepository repository, bool bDirtyFlag) { OnRefreshComponentsViews?.Invoke(filters, repository, bDirtyFlag); }
        public static void DeSelectAllComponents() { OnDeSelectAllComponents?.Invoke(); }
        public static void SetBundles(bool bRefresh) { OnSetBundles?.Invoke(bRefresh); }
        public static void RefreshComponentsToolBar(SearchFilters filters, IRepository repository, bool bDirtyFlag) { OnRefreshComponentsToolBar?.Invoke(filters, repository, bDirtyFlag); }
        public static void ResetComponentsToolBar() { OnResetComponentsToolBar?.Invoke(); }
        public static void EnableBundlesButtons(int iState) { OnEnableBundlesButtons?.Invoke(iState); }
        public static void EnableComponentsButtons(int iState) { OnEnableComponentsButtons?.Invoke(iState); }
        public static void SelectBundlesTab() { OnSelectBundlesTab?.Invoke(); }
        public static void SelectComponentsTab() { OnSelectComponentsTab?.Invoke(); }

        #endregion

        #region Requests To The Main Window

        /// <summary>
        /// The main window subscribes a handler to each of these requests in its constructor, so a
        /// control raising one reaches the main window without knowing it.
        /// </summary>
        public static event ButtonClickDelegate OnAddRepository;
        public static event ButtonClickDelegate OnRemoveRepository;
        public static event ButtonClickDelegate OnOpenRepositoryDetails;
        public static event ButtonClickDelegate OnOpenRepositoryCompare;
        public static event ButtonClickDelegate OnExportRepositoryXML;
        public static event RepositorySelectionChangedDelegate OnRepositorySelectionChanged;
        public static event SearchFilterChangedDelegate OnSearchFilterChanged;
        public static event ButtonClickDelegate OnManageFilters;
        public static event ButtonClickDelegate OnBundlesCountClick;
        public static event ButtonClickDelegate OnComponentsCountClick;
        public static event ButtonClickDelegate OnBundlesTabClick;
        public static event ButtonClickDelegate OnComponentsTabClick;
        public static event ButtonClickDelegate OnAddBundles;
        public static event ButtonClickDelegate OnRemoveBundles;
        public static event ButtonClickDelegate OnCloneBundles;
        public static event ButtonClickDelegate OnCompareBundles;
        public static event ButtonClickDelegate OnExportBundles;
        public static event ButtonClickDelegate OnBundleProperties;
        public static event RowDoubleClickDelegate OnBundlesRowDoubleClick;
        public static event ButtonClickDelegate OnAddComponents;
        public static event ButtonClickDelegate OnRemoveComponents;
        public static event ButtonClickDelegate OnDownloadComponents;
        public static event ButtonClickDelegate OnExportComponents;
        public static event ButtonClickDelegate OnComponentProperties;
        public static event RowDoubleClickDelegate OnComponentsRowDoubleClick;

        public static void AddRepository() { OnAddRepository?.Invoke(); }
        public static void RemoveRepository() { OnRemoveRepository?.Invoke(); }
        public static void OpenRepositoryDetails() { OnOpenRepositoryDetails?.Invoke(); }
        public static void OpenRepositoryCompare() { OnOpenRepositoryCompare?.Invoke(); }
        public static void ExportRepositoryXML() { OnExportRepositoryXML?.Invoke(); }
        /// <summary>
        /// The index is passed along, but the main window's handler acts on the item alone.
        /// </summary>
        public static void RepositorySelectionChanged(ListItem item, int index) { OnRepositorySelectionChanged?.Invoke(item, index); }
        public static void SearchFilterChanged(SearchFilters filters, SerializedFilter selectedFilter) { OnSearchFilterChanged?.Invoke(filters, selectedFilter); }
        public static void ManageFilters() { OnManageFilters?.Invoke(); }
        public static void BundlesCountClick() { OnBundlesCountClick?.Invoke(); }
        public static void ComponentsCountClick() { OnComponentsCountClick?.Invoke(); }
        public static void BundlesTabClick() { OnBundlesTabClick?.Invoke(); }
        public static void ComponentsTabClick() { OnComponentsTabClick?.Invoke(); }
        public static void AddBundles() { OnAddBundles?.Invoke(); }
        public static void RemoveBundles() { OnRemoveBundles?.Invoke(); }
        public static void CloneBundles() { OnCloneBundles?.Invoke(); }
        public static void CompareBundles() { OnCompareBundles?.Invoke(); }
        public static void ExportBundles() { OnExportBundles?.Invoke(); }
        public static void BundleProperties() { OnBundleProperties?.Invoke(); }
        /// <summary>
        /// The ID arrives unchanged in the main window's ShowBundleProperties; components do the
        /// same with a file name through ComponentsRowDoubleClick.
        /// </summary>
        public static void BundlesRowDoubleClick(string bundleId) { OnBundlesRowDoubleClick?.Invoke(bundleId); }
        public static void AddComponents() { OnAddComponents?.Invoke(); }
        public static void RemoveComponents() { OnRemoveComponents?.Invoke(); }
        public static void DownloadComponents() { OnDownloadComponents?.Invoke(); }
        public static void ExportComponents() { OnExportComponents?.Invoke(); }
        public static void ComponentProperties() { OnComponentProperties?.Invoke(); }
        public static void ComponentsRowDoubleClick(string fileName) { OnComponentsRowDoubleClick?.Invoke(fileName); }

        #endregion
    }
}
