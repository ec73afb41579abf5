/*
 * Shows the selected repository's components in a grid with per-row check boxes, a select-all
 * header box, a bundle filter list and sortable column headers. Shared events drive it: bundle
 * changes rebuild the filter list, refresh events reload the grid, and deselect-all clears every
 * check. RefreshView loads rows only when the filter text or the refresh registry calls for it.
 * Otherwise it just re-applies the selection kept in RepositoryContext. Any change to the
 * selection ends in UpdateTotalSelect and EnableDisableEditButtons, which update the count label,
 * the header box and the shared toolbar flags. m_bDoCheck is cleared whenever code sets the header
 * box, so its handlers do not rewrite every row.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Interfaces.Applications.Objects;
using RepositoryManager.Utilities;
using System.Collections.Generic;
using RepositoryManager.Utilities.Filters;
using System.Data;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Documents;
using System;
using System.Windows.Media;
using ListItem = RepositoryManager.Utilities.ListItem;
using IComponent = Interfaces.Applications.Objects.IComponent;

namespace QuabeDor
{
    /// <summary>
    /// Interaction logic for ComponentsContentControl.xaml
    /// </summary>
    public partial class ComponentsContentControl : UserControl
    {
        /// <summary>
        /// Filter text of the last load; RefreshView compares against it to skip reloading when the
        /// filters have not changed.
        /// </summary>
        private string m_strSearch = "";
        /// <summary>
        /// False only while code itself sets chkAll.IsChecked, so chkAll_Checked/Unchecked leave
        /// the rows and RepositoryContext alone.
        /// </summary>
        private bool m_bDoCheck = true;
        /// <summary>
        /// Result of Utility.CheckRepoTreatedAsReadOnly, refreshed at the end of every RefreshView
        /// and read by EnableDisableEditButtons.
        /// </summary>
        private bool m_bFtpTorritixCom;
        /// <summary>
        /// Header, adorner and direction of the previous sort, kept so a second click on the same
        /// header reverses the order and the old arrow can be removed.
        /// </summary>
        private GridViewColumnHeader _lastHeaderClicked = null;
        private SortAdorner _LastSortAdorner = null;
        private ListSortDirection _lastDirection;

        public ComponentsContentControl()
        {
            InitializeComponent();

            // The handlers subscribe to static shared events, so other controls can refresh, clear
            // or rebind this view without a reference to it.
            SharedEvents.OnRefreshComponentsViews += new RefreshContentViewDelegate(SharedEvents_OnRefreshComponentsViews);

            SharedEvents.OnDeSelectAllComponents +=new ButtonClickDelegate(SharedEvents_OnDeSelectAllComponents);

            SharedEvents.OnSetBundles +=new SetBundlesDelegate(SharedEvents_OnSetBundles);
        }

        private void SharedEvents_OnSetBundles(bool bRefresh)
        {
            SetSelectedBundles(bRefresh);
        }
      
        private void SharedEvents_OnDeSelectAllComponents()
        {
            // Run directly, as the header may be unchecked already: it clears the row "Selected"
            // values, and UpdateTotalSelect then unchecks the header.
            chkAll_Unchecked(chkAll, null);
            RepositoryContext.SelectedComponentIds.Clear();
        }

        private void SharedEvents_OnRefreshComponentsViews(SearchFilters filters, IRepository repository, bool bDirtyFlag)
        {
            RefreshView(filters, repository, bDirtyFlag);
        }

        private void chkRowSelected_Checked(object sender, RoutedEventArgs e)
        {
            // The check box Tag carries the component id, which is the same value as the row's
            // "File Name" column that SetSelectedRow matches on.
            CheckBox chk = (CheckBox)e.Source;

            string strComponentId = chk.Tag.ToString();

            // Guarded so a box re-checked by SetSelectedRows does not add the id twice.
            if (!RepositoryContext.SelectedComponentIds.Contains(strComponentId))
            {
                RepositoryContext.SelectedComponentIds.Add(strComponentId);
            }


            // Clearing the grid's own selection keeps the row-highlight state separate from the
            // check-box selection.
            dgComponents.SelectedItem = null;

            EnableDisableEditButtons();

            UpdateTotalSelect();
        }

        private void chkRowSelected_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox chk = (CheckBox)e.Source;
            string strComponentId = chk.Tag.ToString();

            RepositoryContext.SelectedComponentIds.Remove(strComponentId);
            // Unchecking any single row means not all components are selected any more.
            RepositoryContext.AllComponentsSelected = false;

            EnableDisableEditButtons();

            UpdateTotalSelect();
        }

        private void chkAll_Checked(object sender, RoutedEventArgs e)
        {
            // Skipped when UpdateTotalSelect or SetSelectedRows set the box themselves; only a
            // user click marks every row.
            if (m_bDoCheck)
            {
                RepositoryContext.AllComponentsSelected = true;

                RepositoryContext.SelectAllComponents();

                foreach (DataRowView drv in dgComponents.Items)
                {
                    drv.Row["Selected"] = true;// set to selected all the time
                }
            }

            // Runs even on the guarded path, so the grid selection is cleared whichever way the
            // box became checked.
            dgComponents.SelectedItem = null;// always can see all details

            UpdateTotalSelect();
        }

        private void chkAll_Unchecked(object sender, RoutedEventArgs e)
        {
            // Same guard as chkAll_Checked: when UpdateTotalSelect unchecks the header because one
            // row was unchecked, the other rows keep their checks.
            if (m_bDoCheck)
            {
                RepositoryContext.AllComponentsSelected = false;
                RepositoryContext.SelectedComponentIds.Clear();

                foreach (DataRowView drv in dgComponents.Items)
                {
                    drv.Row["Selected"] = false;
                }
            }

            UpdateTotalSelect();
        }

        private void AddUnAssignedOption()
        {
            // Only runs once SetBundlesInListControl has built the full list. Index 1 places the
            // entry just after "All Components", which matches the order that method builds.
            if (lbBundles.Items.Count > 1)
            {
                //Everything is choose, count is 2
                //but if count is one 
                if (RepositorySummaries.SelectedRepositorySummary.UnAssignedComponents)
                {
                    ListItem item = new ListItem("UnAssigned Components", eCurrentSelection.UnAssigned);
                    // The insert is skipped when the list already holds an equal entry, so
                    // repeated refreshes do not duplicate it.
                    if (!lbBundles.Items.Contains(item))
                    {
                        lbBundles.Items.Insert(1, item);
                    }
                }
            }
        }
        
        /// <summary>
        /// Always uses the bundles currently selected in RepositoryContext.
        /// </summary>
        private void RefreshView(SearchFilters filters, IRepository repository, bool bDirtyFlag)
        {
            RefreshView(filters, RepositoryContext.SelectedBundles, repository);            
        }

        /// <summary>
        /// Loads the grid for the chosen list entry and bundles, or only re-marks the checked rows
        /// when nothing requires a reload. The finally block runs even if loading throws. That way
        /// the read-only flag, button flags and count label always match the repository passed in.
        /// </summary>
        private void RefreshView(SearchFilters filters, List<IBundle> lstBundles, IRepository repository)
        {
            string strErrorMsg = "";

            try
            {

                AddUnAssignedOption();

                List<IComponent> lstComponents = new List<IComponent>();
                bool bMustRefresh = RepositoriesToRefresh.DoRefresh(LoadedRepositories.SelectedRepository);

                List<IBundle> lstUseBundles = new List<IBundle>();

                // A separate copy, so the list handed to ComponentOperations is not the caller's
                // list.
                lstUseBundles.AddRange(lstBundles);

                
                // For example, after sorting or toggling a bundle with the same filters and no
                // refresh request, the existing rows stay and only the checks are re-applied.
                if (m_strSearch != filters.ToString() || bMustRefresh)
                {
                    DataSet dsNew = new DataSet();

                    // With no entry selected, loads as the "All Components" entry does.
                    ListItem li = (ListItem)lbBundles.SelectedItem ?? new ListItem("All Components", eCurrentSelection.All);

                    // The loader depends on the selected entry's value. A single-bundle entry with
                    // exactly one bundle, or the "Selected Bundles" list with any count, loads by
                    // bundles. Any other value is read as an eCurrentSelection.
                    if ((lstUseBundles.Count == 1) && (li.Value is IBundle))
                    {
                        dsNew = ComponentOperations.GetComponentsData(filters, lstUseBundles, ref lstComponents, ref strErrorMsg);
                    }
                    else if (lstUseBundles.Count >= 1 && (li.Value is List<IBundle>))
                    {
                        dsNew = ComponentOperations.GetComponentsData(filters, lstUseBundles, ref lstComponents, ref strErrorMsg);
                    }
                    else if ((lstUseBundles.Count == 0) && (li.Value is List<IBundle>))
                    {
                        dsNew = ComponentOperations.GetComponentsData(filters, lstUseBundles, ref lstComponents, ref strErrorMsg);
                    }
                    else
                    {
                        eCurrentSelection currSelection = (eCurrentSelection)li.Value;
                        // "UnAssigned Components" with no bundles passes true to the repository
                        // loader, while "All Components" uses the overload without it.
                        if (lstUseBundles.Count == 0 && currSelection == eCurrentSelection.UnAssigned)
                        {
                            dsNew = ComponentOperations.GetComponentsData(filters, repository, ref lstComponents, true, ref strErrorMsg);
                        }
                        else
                        {
                            dsNew = ComponentOperations.GetComponentsData(filters, repository, ref lstComponents, ref strErrorMsg);
                        }

                    }
                    // Recorded even when the load returned null, so the same filters will not
                    // trigger another load until a refresh is requested.
                    m_strSearch = filters.ToString();

                    // A null data set leaves the previous rows, component list and checks in
                    // place.
                    if (dsNew != null)
                    {
                        RepositoryContext.Components = lstComponents;
                        // The first table becomes the grid's data; its rows are DataRowViews with
                        // "Selected" and "File Name" columns used throughout this class.
                        dgComponents.DataContext = dsNew.Tables[0];
                        SetSelectedRows();
                    }
                }
                else
                {
                    SetSelectedRows();
                }
            }
            finally
            {
                m_bFtpTorritixCom = Utility.CheckRepoTreatedAsReadOnly(repository);

                EnableDisableEditButtons();

                UpdateTotalSelect();
            }
        }

        private void UpdateTotalSelect()
        {
            // Shows selected over total: 3 of 10 components selected gives "(3/10)".
            lblTotalSelectedActual.Text = string.Format("({1}/{0})", RepositoryContext.Components.Count, RepositoryContext.SelectedComponents.Count);

            // The header box follows the counts. It is checked only when every component is
            // selected and there is at least one, so an empty grid (0/0) stays unchecked. The
            // guard stops this from rewriting the rows.
            m_bDoCheck = false;
            chkAll.IsChecked = (RepositoryContext.Components.Count == RepositoryContext.SelectedComponents.Count && RepositoryContext.Components.Count > 0);
            m_bDoCheck = true;
        }

        /// <summary>
        /// Turns the selection count and the read-only flag into a bit set of
        /// eMenuButtonEnableFlags and broadcasts it. Writable with one selection sets all five
        /// flags, and writable with none sets only CanEditRepo. Read-only with a selection allows
        /// component edit (single selection only) plus assign and unassign. Read-only with none
        /// gives zero.
        /// </summary>
        private void EnableDisableEditButtons()
        {
            int iUseFlags = 0;
            bool bEditRepo = !m_bFtpTorritixCom;
            bool bEditComponent = false;
            // AddBundle starts from the read-only flag but is turned off again when nothing is
            // selected, so on a writable repository it depends on having a selection.
            bool bAddBundle = !m_bFtpTorritixCom;

            bool bAssignSelectedComponents = false;
            bool bUnAssignBundle = false;

            if (!m_bFtpTorritixCom && RepositoryContext.SelectedComponentIds.Count > 0)
            {
                bUnAssignBundle = true;
                bAssignSelectedComponents = true;
                bAddBundle = true;

                if (RepositoryContext.SelectedComponentIds.Count == 1)
                {
                    bEditComponent = true;

                }
                else
                {
                    bEditComponent = false;
                }
            }
            else if (!m_bFtpTorritixCom &&
                     RepositoryContext.SelectedComponentIds.Count == 0)
            {
                bEditComponent = false;
                bUnAssignBundle = false;
                bAssignSelectedComponents = false;
                bAddBundle = false;
            }
            else if (m_bFtpTorritixCom && RepositoryContext.SelectedComponentIds.Count > 0)
            {
                if (RepositoryContext.SelectedComponentIds.Count == 1)
                {
                    bEditComponent = true;// extreme edge case
                }
                else
                {
                    bEditComponent = false;
                }

                bUnAssignBundle = true;
                bAssignSelectedComponents = true;
            }
            else if (m_bFtpTorritixCom &&
                     RepositoryContext.SelectedComponentIds.Count == 0)
            {
                bEditComponent = false;
                bUnAssignBundle = false;
                bAssignSelectedComponents = false;
            }


            if (bEditRepo)
            {
                iUseFlags = iUseFlags | (int)eMenuButtonEnableFlags.CanEditRepo;
            }

            if (bAddBundle)
            {
                iUseFlags = iUseFlags | (int)eMenuButtonEnableFlags.CanAddBundle;
            }
            if (bEditComponent)
            {
                iUseFlags = iUseFlags | (int)eMenuButtonEnableFlags.CanEditComponent;
            }

            if (bUnAssignBundle)
            {
                iUseFlags = iUseFlags | (int)eMenuButtonEnableFlags.CanUnAssignComponent;
            }


            if (bAssignSelectedComponents)
            {
                iUseFlags = iUseFlags | (int)eMenuButtonEnableFlags.CanAssignComponent;
            }

            // Other controls receive the combined flags through SharedEvents.
            SharedEvents.EnableComponentsButtons(iUseFlags);
        }

        /// <summary>
        /// Builds the filter list in a fixed order: "All Components", then "UnAssigned Components"
        /// when the summary reports any, then "Selected Bundles", then one entry per bundle.
        /// SetSelectedBundles relies on these positions.
        /// </summary>
        private void SetBundlesInListControl()
        {
            lbBundles.Items.Clear();
            ListItem item = null;

            // A repository with unassigned components and no bundles gets only the "UnAssigned
            // Components" entry.
            if (RepositoryContext.Bundles.Count == 0 &&
                RepositorySummaries.SelectedRepositorySummary.UnAssignedComponents &&
                RepositorySummaries.SelectedRepositorySummary.NumBundles == 0
                )
            {
                //This case repo comes back with unassigned components but has no bundles
                item = new ListItem("UnAssigned Components", eCurrentSelection.UnAssigned);
                lbBundles.Items.Add(item);
            }
            else
            {
                item = new ListItem("All Components", eCurrentSelection.All);
                lbBundles.Items.Add(item);

                if (RepositorySummaries.SelectedRepositorySummary.UnAssignedComponents)
                {
                    item = new ListItem("UnAssigned Components", eCurrentSelection.UnAssigned);
                    lbBundles.Items.Add(item);
                }


                List<IBundle> lstBundles = new List<IBundle>();
                // A snapshot of the selected bundles; SetSelectedBundles compares its count with
                // RepositoryContext to detect a change.
                lstBundles.AddRange(RepositoryContext.SelectedBundles);

                item = new ListItem("Selected Bundles", lstBundles);
                lbBundles.Items.Add(item);

                foreach (IBundle b in RepositoryContext.Bundles)
                {
                    item = new ListItem(b.Name, b);
                    // The bundle ID in Tag lets SetSelectedBundles find the entry for a single
                    // selected bundle.
                    item.Tag = b.ID;

                    lbBundles.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Without bRefresh, only the "Selected Bundles" snapshot is renewed, and only when its
        /// count differs, then the row checks are re-applied. With bRefresh the list is rebuilt and
        /// an entry chosen. Setting SelectedIndex raises SelectionChanged when the selection
        /// changes, which reloads the grid through lbBundles_SelectionChanged.
        /// </summary>
        private void SetSelectedBundles(bool bRefresh)
        {
            if (!bRefresh)
            {
                for (int i = 0; i < lbBundles.Items.Count; ++i)
                {
                    ListItem li = (ListItem)lbBundles.Items[i];

                    if (li.Text == "Selected Bundles")
                    {
                        List<IBundle> lstBundles = (List<IBundle>)li.Value;
                        if (lstBundles.Count != RepositoryContext.SelectedBundles.Count)
                        {
                            lstBundles = new List<IBundle>();
                            lstBundles.AddRange(RepositoryContext.SelectedBundles);

                            li.Value = lstBundles;
                            // Assigning the entry back into Items makes the list see the new
                            // value.
                            lbBundles.Items[i] = li;
                        }
                    }
                }

                SetSelectedRows();
            }
            else
            {
                SetBundlesInListControl();

                if (lbBundles.Items.Count > 0)
                {
                    // With no bundles and a single entry, that entry ("All Components" or
                    // "UnAssigned Components") is selected.
                    if (RepositoryContext.Bundles.Count == 0 && lbBundles.Items.Count == 1)
                    {
                        lbBundles.SelectedIndex = 0;
                        return;
                    }
                    else if (RepositoryContext.SelectedBundles.Count == 1)
                    {
                        IBundle b = RepositoryContext.SelectedBundles[0];

                        for (int i = 0; i < lbBundles.Items.Count; ++i)
                        {
                            ListItem li = (ListItem)lbBundles.Items[i];

                            // Selects the entry whose Tag equals the bundle's ID; the "All",
                            // "UnAssigned" and "Selected Bundles" entries have no Tag and are
                            // passed over.
                            if (li.Tag != null && li.Tag.ToString() == b.ID)
                            {
                                lbBundles.SelectedIndex = i;
                            }
                        }


                    }
                    else if (RepositoryContext.SelectedBundles.Count > 1 && RepositorySummaries.SelectedRepositorySummary.UnAssignedComponents)
                    {
                        // Several bundles map to "Selected Bundles", which is at index 2 when the
                        // "UnAssigned Components" entry exists and at index 1 otherwise.
                        lbBundles.SelectedIndex = 2;
                    }
                    else if (RepositoryContext.SelectedBundles.Count > 1 && !RepositorySummaries.SelectedRepositorySummary.UnAssignedComponents)
                    {
                        lbBundles.SelectedIndex = 1;
                    }
                    else
                    {
                        lbBundles.SelectedIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Re-applies RepositoryContext's selection to the current rows. In all-selected mode every
        /// row is checked and its id added. Otherwise stored ids are matched to rows, and ids with
        /// no row are dropped. Finally the header box is checked when the id count equals the row
        /// count.
        /// </summary>
        private void SetSelectedRows()
        {
            if (RepositoryContext.AllComponentsSelected)
            {
                foreach (DataRowView drv in dgComponents.Items)
                {
                    drv["Selected"] = true;
                    // The component id is the row's "File Name" value.
                    RepositoryContext.AddSelectedComponentId(drv["File Name"].ToString());
                }
            }
            else
            {
                // Sets the header without running chkAll_Unchecked, which would clear every stored
                // id before they are re-applied below.
                m_bDoCheck = false;
                chkAll.IsChecked = false;
                RepositoryContext.AllComponentsSelected = false;
                m_bDoCheck = true;

                // Runs backwards so RemoveAt does not shift the ids still to be visited. For
                // example, with ids [a, b, c] where b has no row, removing index 1 leaves a at
                // index 0 still to check.
                for (int i = RepositoryContext.SelectedComponentIds.Count - 1; i >= 0; i--)
                {
                    //This id does not exist anymore
                    if (!SetSelectedRow(RepositoryContext.SelectedComponentIds[i]))
                    {
                        RepositoryContext.SelectedComponentIds.RemoveAt(i);
                    }
                }
            }

            //If we have all true.
            if (dgComponents.Items.Count > 0 && RepositoryContext.SelectedComponentIds.Count == dgComponents.Items.Count)
            {
                m_bDoCheck = false;
                RepositoryContext.AllComponentsSelected = true;
                chkAll.IsChecked = true;
                m_bDoCheck = true;
            }
        }

        /// <summary>
        /// Checks the first row whose "File Name" equals the id and returns whether one was found;
        /// false tells SetSelectedRows to drop the id.
        /// </summary>
        private bool SetSelectedRow(string strComponentId)
        {
            bool bFound = false;
            foreach (DataRowView drv in dgComponents.Items)
            {
                if (drv["File Name"] != null && (drv["File Name"].ToString() == strComponentId))
                {
                    drv["Selected"] = true;
                    bFound = true;
                    break;
                }
            }

            return bFound;
        }

        #region Events
        /// <summary>
        /// Narrows the grid to the chosen entry. The repository is registered with
        /// RepositoriesToRefresh, which RefreshView consults through DoRefresh, so a bundle change
        /// can reload even when the filters are unchanged. SelectedBundleIds is rebuilt to match
        /// the entry: one bundle, the snapshot list, or empty for "All"/"UnAssigned".
        /// </summary>
        private void lbBundles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lbBundles.SelectedItem != null)
            {
                ListItem li = (ListItem)lbBundles.SelectedItem;

                List<IBundle> lstBundles = new List<IBundle>();

                RepositoriesToRefresh.AddRepository(LoadedRepositories.SelectedRepository);

                RepositoryContext.AllBundlesSelected = false;

                if (li.Value is IBundle)
                {
                    IBundle b = (IBundle)li.Value;
                    RepositoryContext.SelectedBundleIds.Clear();
                    RepositoryContext.SelectedBundleIds.Add(b.ID);
                    lstBundles.Add(b);
                    
                    RefreshView(CurrentFilters.Filters, lstBundles, LoadedRepositories.SelectedRepository);
                }
                else if (li.Value is List<IBundle>)
                {
                    lstBundles.AddRange((List<IBundle>)li.Value);

                    RefreshView(CurrentFilters.Filters, lstBundles, LoadedRepositories.SelectedRepository);

                    //Event with a "All Bundles" Selected is treated the same
                    //as selcting individual bundles
                    RepositoryContext.SelectedBundleIds.Clear();
                    foreach (IBundle b in lstBundles)
                    {
                        RepositoryContext.SelectedBundleIds.Add(b.ID);
                    }
                }
                else if (li.Value is eCurrentSelection)
                {
                    RepositoryContext.SelectedBundleIds.Clear();
                    RefreshView(CurrentFilters.Filters, RepositoryContext.SelectedBundles, LoadedRepositories.SelectedRepository);
                }
            }
        }

        /// <summary>
        /// Reports a double-clicked row's component id through
        /// SharedEvents.ComponentsRowDoubleClick.
        /// </summary>
        private void dgComponents_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Prevent Header Click Firing this as well
            if (dgComponents.SelectedItem != null)
            {
                DependencyObject originalSource = e.OriginalSource as DependencyObject;
                // Climbs from the clicked element to its ListViewItem; clicks on a header or empty
                // space find none and return.
                while (originalSource != null && !(originalSource is ListViewItem))
                {
                    DependencyObject parent;

                    try
                    {
                        // VisualTreeHelper.GetParent throws for elements that are not visuals,
                        // such as text content. In that case the climb uses the logical tree
                        // instead.
                        parent = VisualTreeHelper.GetParent(originalSource);
                    }
                    catch (Exception)
                    {
                        parent = null;
                    }

                    if (parent != null)
                    {
                        originalSource = VisualTreeHelper.GetParent(originalSource);
                    }
                    else
                    {
                        originalSource = LogicalTreeHelper.GetParent(originalSource);
                    }
                }


                if (originalSource == null)
                {
                    return;
                }
                // Confirms the container belongs to a data row before using the grid's selected
                // row.
                DataRowView row = dgComponents.ItemContainerGenerator.ItemFromContainer(originalSource) as DataRowView;

                if (row != null)
                {

                    DataRowView drv = dgComponents.SelectedItem as DataRowView;
                    
                    SharedEvents.ComponentsRowDoubleClick(drv["File Name"].ToString());
                }
            }
        }
        #endregion


        #region Sorting of GridView Header
        /// <summary>
        /// Sorts by the clicked header. Clicking the same header again flips the direction, while a
        /// new header starts ascending. An adorner draws the arrow and is moved from the previous
        /// header.
        /// </summary>
        private void GridViewColumnHeaderClickHandler(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = e.OriginalSource as GridViewColumnHeader;

            if (headerClicked != null)
            {
                if (headerClicked.Column != null)
                {

                    string strClicked = headerClicked.Content as string;

                    // Check to see if its All, do nothing
                    if (String.IsNullOrEmpty(strClicked) || strClicked.Contains("All")) return;
                    else
                    {
                        // Padding headers fill space to the right of the last column and have no
                        // column to sort.
                        if (headerClicked.Role != GridViewColumnHeaderRole.Padding)
                        {
                            ListSortDirection direction;
                            if (headerClicked != _lastHeaderClicked)
                            {
                                direction = ListSortDirection.Ascending;
                            }
                            else
                            {
                                if (_lastDirection == ListSortDirection.Ascending)
                                {
                                    direction = ListSortDirection.Descending;
                                }
                                else
                                {
                                    direction = ListSortDirection.Ascending;
                                }
                            }
                            if (_lastHeaderClicked != null)
                            {
                                AdornerLayer.GetAdornerLayer(_lastHeaderClicked).Remove(_LastSortAdorner);
                            }

                            // The header text is the sort property, so it must match a column name
                            // of the bound table.
                            Sort(strClicked, direction);

                            _LastSortAdorner = new SortAdorner(headerClicked, direction);
                            AdornerLayer.GetAdornerLayer(headerClicked).Add(_LastSortAdorner);
                            _lastHeaderClicked = headerClicked;
                            _lastDirection = direction;

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces any previous sort with a single-column sort on the grid's default collection
        /// view and refreshes the view.
        /// </summary>
        private void Sort(string sortBy, ListSortDirection direction)
        {
            ICollectionView dataView = CollectionViewSource.GetDefaultView(dgComponents.ItemsSource);

            if (dataView != null)
            {
                dataView.SortDescriptions.Clear();
                SortDescription sd = new SortDescription(sortBy, direction);
                dataView.SortDescriptions.Add(sd);
                dataView.Refresh();
            }
        }

        #endregion

    }
}
