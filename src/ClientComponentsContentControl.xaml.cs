/*
 * Drives a list of repository components with check-box selection, a bundle filter list and
 * sortable column headers. Static SharedEvents notifications trigger a refresh, a rebuild of the
 * bundle list, or a clear of the selection. Refreshes run through RefreshView, which reloads the
 * grid's DataTable or only re-applies the marks. Selection is kept in
 * RepositoryContext.SelectedComponentIds as "File Name" values and mirrored into each row's
 * "Selected" column. After most changes UpdateTotalSelect recomputes the counter and the
 * select-all box, and EnableDisableEditButtons recomputes the menu flags. The m_bDoCheck guard
 * lets code set chkAll without its handlers rewriting the selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Interfaces.Applications.Objects;
using RepositoryManager.Utilities;
using RepositoryManager.Utilities.Filters;
using ListItem = RepositoryManager.Utilities.ListItem;
using IComponent = Interfaces.Applications.Objects.IComponent;

namespace QuabeDor
{
    /// <summary>
    /// Interaction logic for ClientComponentsContentControl.xaml
    /// </summary>
    public partial class ClientComponentsContentControl : UserControl
    {
        /// <summary>
        /// Text of the filters used by the last reload; RefreshView reloads only when the current
        /// filters' ToString() differs from it, or when RepositoriesToRefresh asks for it.
        /// </summary>
        private string m_strSearch = "";
        /// <summary>
        /// Holds the result of Utility.CheckRepoTreatedAsReadOnly for the repository last
        /// refreshed; EnableDisableEditButtons reads it to choose which button flags to set.
        /// </summary>
        private bool m_bFtpTorritixCom;

        /// <summary>
        /// Header and adorner of the last sort, kept so a second click on the same header flips the
        /// direction and the old arrow can be removed.
        /// </summary>
        private GridViewColumnHeader _lastHeaderClicked;
        private SortAdorner _LastSortAdorner;
        private ListSortDirection _lastDirection;
        /// <summary>
        /// While false, chkAll_Checked and chkAll_Unchecked leave the selection alone, so code can
        /// set chkAll.IsChecked only to reflect the current state.
        /// </summary>
        private bool m_bDoCheck = true;

        public ClientComponentsContentControl()
        {
            InitializeComponent();

            // Subscribes to static events for the control's lifetime; no matching unsubscribe
            // appears in this class.
            SharedEvents.OnRefreshComponentsViews += new RefreshContentViewDelegate(SharedEvents_OnRefreshComponentsViews);
            SharedEvents.OnDeSelectAllComponents += new ButtonClickDelegate(SharedEvents_OnDeSelectAllComponents);
            SharedEvents.OnSetBundles += new SetBundlesDelegate(SharedEvents_OnSetBundles);
        }

        private void SharedEvents_OnSetBundles(bool bRefresh)
        {
            SetSelectedBundles(bRefresh);
        }

        private void SharedEvents_OnDeSelectAllComponents()
        {
            // Calls the handler directly with a null event argument, because it only uses its
            // sender-independent logic.
            chkAll_Unchecked(this.chkAll, null);
            RepositoryContext.SelectedComponentIds.Clear();
        }
    
        #region ISetContentView Members

        // Refresh the view component,image and layout control
        private void SharedEvents_OnRefreshComponentsViews(SearchFilters filters, IRepository repository, bool bDirtyFlag)
        {
            RefreshView(filters, repository, bDirtyFlag);
        }

        #endregion

        //Delegate Methods

        private void chkRowSelected_Checked(object sender, RoutedEventArgs e)
        {            
            // Each row's check box carries its component id in Tag, the same value as the row's
            // "File Name" column.
            CheckBox chk = (CheckBox)e.Source;
            String strFile = chk.Tag.ToString();

            // Checked only, so a component is never listed twice even if the event repeats.
            if (!RepositoryContext.SelectedComponentIds.Contains(strFile))
                RepositoryContext.SelectedComponentIds.Add(strFile);

            this.dgComponents.SelectedItem = null;
            EnableDisableEditButtons();
            UpdateTotalSelect();            
        }

        private void chkRowSelected_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox chk = (CheckBox)e.Source;

            String strFile = chk.Tag.ToString();            
            
            RepositoryContext.SelectedComponentIds.Remove(strFile);

            // Any single uncheck means not all components are selected any more.
            RepositoryContext.AllComponentsSelected = false;

            EnableDisableEditButtons();
            UpdateTotalSelect();
        }

        private void chkAll_Checked(object sender, RoutedEventArgs e)
        {
            if (m_bDoCheck)
            {
                RepositoryContext.AllComponentsSelected = true;
                // Fills the shared selection first, then marks every visible row so the row check
                // boxes follow.
                RepositoryContext.SelectAllComponents();
                foreach (DataRowView drv in this.dgComponents.Items)
                {
                    drv.Row["Selected"] = true;
                }
            }

            UpdateTotalSelect();

            this.dgComponents.SelectedItem = null;
        }

        private void chkAll_Unchecked(object sender, RoutedEventArgs e)
        {
            if (m_bDoCheck)
            {
                RepositoryContext.AllComponentsSelected = false;
                RepositoryContext.SelectedComponentIds.Clear();

                // Unmarks only the rows currently in the grid; the id list was already emptied
                // above.
                foreach (DataRowView drv in this.dgComponents.Items)
                {
                    drv.Row["Selected"] = false;
                }
            }

            UpdateTotalSelect();
        }

        private void AddUnAssignedOption()
        {
            // Inserts "UnAssigned Components" at index 1, directly after "All Components", only
            // when the list already has more than the first entry and the repository summary
            // reports unassigned components.
            if (lbBundles.Items.Count > 1 && RepositorySummaries.SelectedRepositorySummary.UnAssignedComponents)
            {             
                ListItem li = new ListItem("UnAssigned Components", eCurrentSelection.UnAssigned);
                if (!lbBundles.Items.Contains(li))
                    lbBundles.Items.Insert(1, li);
            }
        }

        /// <summary>
        /// Ignores bDirtyFlag and refreshes with the bundles currently held in
        /// RepositoryContext.SelectedBundles.
        /// </summary>
        private void RefreshView(SearchFilters filters, IRepository repository, bool bDirtyFlag)                    
        {
            RefreshView(filters, RepositoryContext.SelectedBundles, repository);
        }

        /// <summary>
        /// Reloads the grid when the filters changed or a refresh is due, otherwise only re-marks
        /// selected rows; the finally block always recomputes the read-only state, buttons and
        /// counter, even if the load throws.
        /// </summary>
        private void RefreshView(SearchFilters filters, List<IBundle> lstBundles, IRepository repository)                    
        {
            string strErrorMessage = "";

            try
            {

                AddUnAssignedOption();

                List<IComponent> lstComponents = new List<IComponent>();

                // Consulted before the filter comparison, so a repository queued by
                // lbBundles_SelectionChanged can force a reload under unchanged filters.
                bool bRefresh = RepositoriesToRefresh.DoRefresh(LoadedRepositories.SelectedRepository);

                // create a new instance for bundles to avoid any sync issues
                List<IBundle> lstBundlesToUse = new List<IBundle>();
                lstBundlesToUse.AddRange(lstBundles);

                if (m_strSearch != filters.ToString() || bRefresh)
                {
                    DataSet ds = new DataSet();

                    // we need to find out which mode to refresh the content with
                    ListItem li = (ListItem)this.lbBundles.SelectedItem ?? new ListItem("All Components", eCurrentSelection.All);
                    // The branch follows the type of the chosen combo entry's Value. An IBundle or
                    // a List<IBundle> loads by bundles, and an eCurrentSelection loads from the
                    // whole repository; with no entry selected, it loads as "All Components".
                    if (lstBundlesToUse.Count == 1 && li.Value is IBundle)
                    {
                        // a single bundle is selected, show content related to it
                        ds = ComponentOperations.GetComponentsData(filters, lstBundlesToUse, ref lstComponents, ref strErrorMessage);
                    }
                    else if (lstBundlesToUse.Count >= 1 && li.Value is List<IBundle>)
                    {
                        // list of bundles are selected, show all content for selected bundles
                        ds = ComponentOperations.GetComponentsData(filters, lstBundlesToUse, ref lstComponents, ref strErrorMessage);
                    }
                    else if (lstBundlesToUse.Count == 0 && li.Value is List<IBundle>)
                    {
                        // show content for list of bundles ONLY if there not choosen for unassigned
                        ds = ComponentOperations.GetComponentsData(filters, lstBundlesToUse, ref lstComponents, ref strErrorMessage);
                    }
                    else
                    {
                        // Reached for "All Components" or "UnAssigned Components". For example,
                        // selecting "All Components" with zero bundles lands here and loads the
                        // whole repository through the four-argument overload.
                        eCurrentSelection eCurrent = (eCurrentSelection)li.Value;

                        // unassigned components need to be pulled out
                        if (lstBundlesToUse.Count == 0 && eCurrent == eCurrentSelection.UnAssigned)
                        {                            
                            // The extra true argument asks for components outside any bundle.
                            ds = ComponentOperations.GetComponentsData(filters, repository, ref lstComponents, true, ref strErrorMessage);   
                        }
                        else
                        {
                            ds = ComponentOperations.GetComponentsData(filters, repository, ref lstComponents, ref strErrorMessage);                            
                        }
                    }

                    // Recorded before the null check on ds, so the same filters will not reload
                    // again unless a refresh is flagged.
                    m_strSearch = filters.ToString();

                    if (ds != null)
                    {
                        RepositoryContext.Components = lstComponents;
                        // The grid binds to the first table of the returned DataSet; the shared
                        // Components list is replaced at the same moment so counts match the grid.
                        this.dgComponents.DataContext = ds.Tables[0];
                        SetSelectedRows();
                    }
                }
                else
                    SetSelectedRows();
            }              
            finally
            {
                m_bFtpTorritixCom = Utility.CheckRepoTreatedAsReadOnly(repository);
                EnableDisableEditButtons();
                UpdateTotalSelect();
            }                
        }

        /// <summary>
        /// Shows "(selected/total)"; for 3 selected out of 10 components the label reads "(3/10)".
        /// </summary>
        private void UpdateTotalSelect()
        {
            this.lblTotalSelectedActual.Text = string.Format("({1}/{0})", RepositoryContext.Components.Count, RepositoryContext.SelectedComponents.Count);                      
            
            m_bDoCheck = false;
            // The select-all box is checked only when every loaded component is selected and at
            // least one exists, so an empty list shows it unchecked.
            this.chkAll.IsChecked = (RepositoryContext.Components.Count == RepositoryContext.SelectedComponents.Count && RepositoryContext.Components.Count > 0);
            m_bDoCheck = true;
        }

        /// <summary>
        /// Turns the read-only flag and the number of selected ids into a bit mask of
        /// eMenuButtonEnableFlags and passes it to SharedEvents.EnableComponentsButtons.
        /// </summary>
        private void EnableDisableEditButtons()
        {            
            int iFlags = 0;
            // Starting values: with m_bFtpTorritixCom false, the first two flags start on; every
            // case below then sets the rest.
            bool bDelete = !m_bFtpTorritixCom;
            bool bCompare = !m_bFtpTorritixCom;
            bool bEdit = false;
            bool bHistory = false;
            bool bPreview = false;

            // Example: not read-only with one selected id turns on all five flags; with two ids
            // every flag except CanEditComponent is set.
            if (!m_bFtpTorritixCom && RepositoryContext.SelectedComponentIds.Count > 0)
            {
                bCompare = true;
                bHistory = true;                
                bPreview = true;

                if (RepositoryContext.SelectedComponentIds.Count == 1)
                {                    
                    bEdit = true;                                     
                }                
                else
                    bEdit = false;                                                              
            }
            else if (!m_bFtpTorritixCom && RepositoryContext.SelectedComponentIds.Count == 0)
            {
                bCompare = false;
                bEdit = false;
                bHistory = false;
                bPreview = false;
            }
            else if(m_bFtpTorritixCom && RepositoryContext.SelectedComponentIds.Count > 0)
            {
                if (RepositoryContext.SelectedComponentIds.Count == 1)
                {                    
                    bEdit = true;                                     
                }
                else
                    bEdit = false;                

                bHistory = true;
                bPreview = true;
            }
            else if (m_bFtpTorritixCom && RepositoryContext.SelectedComponentIds.Count == 0)
            {
                bEdit = false;
                bHistory = false;
                bPreview = false;
            }

            // Each boolean maps to exactly one flag bit; the bits are combined with OR and sent
            // once.
            if (bDelete)
                iFlags |= (int)eMenuButtonEnableFlags.CanEditRepo;

            if (bCompare)
                iFlags |= (int)eMenuButtonEnableFlags.CanAddBundle;

            if (bEdit)
                iFlags |= (int)eMenuButtonEnableFlags.CanEditComponent;

            if (bHistory)
                iFlags |= (int)eMenuButtonEnableFlags.CanUnAssignComponent;

            if (bPreview)
                iFlags |= (int)eMenuButtonEnableFlags.CanAssignComponent;

            SharedEvents.EnableComponentsButtons(iFlags);
        }

        /// <summary>
        /// Builds the entries in a fixed order: "All Components" at 0, "UnAssigned Components" at 1
        /// when the summary reports them, "Selected Bundles", then one entry per bundle with its ID
        /// in Tag. SetSelectedBundles relies on these positions.
        /// </summary>
        private void SetBundlesInListControl()
        {
            lbBundles.Items.Clear();

            ListItem li = null;
            // A repository with no bundles but with unassigned components gets only the
            // "UnAssigned Components" entry.
            if (RepositoryContext.Bundles.Count == 0 && RepositorySummaries.SelectedRepositorySummary.UnAssignedComponents && RepositorySummaries.SelectedRepositorySummary.NumBundles == 0)
            {                
                li = new ListItem("UnAssigned Components", eCurrentSelection.UnAssigned);
                lbBundles.Items.Add(li);
                return;
            }

            li = new ListItem("All Components", eCurrentSelection.All);
            lbBundles.Items.Add(li);

            if (RepositorySummaries.SelectedRepositorySummary.UnAssignedComponents)
            {
                li = new ListItem("UnAssigned Components", eCurrentSelection.UnAssigned);
                lbBundles.Items.Add(li);
            }

            // A copy, so later changes to RepositoryContext.SelectedBundles do not change the list
            // stored in this entry.
            List<IBundle> lstBundlesToUse = new List<IBundle>();
            lstBundlesToUse.AddRange(RepositoryContext.SelectedBundles);

            li = new ListItem("Selected Bundles", lstBundlesToUse);
            lbBundles.Items.Add(li);
                     
            foreach (IBundle bundle in RepositoryContext.Bundles)
            {
                li = new ListItem(bundle.Name, bundle);
                li.Tag = bundle.ID;

                lbBundles.Items.Add(li);
            }
        }

        /// <summary>
        /// With bRefresh false it only updates the "Selected Bundles" entry and re-marks rows; with
        /// true it rebuilds the list and picks the entry matching the current bundle selection.
        /// </summary>
        private void SetSelectedBundles(bool bRefresh)
        {
            if (!bRefresh)
            {
                for (int i = 0; i < lbBundles.Items.Count; i++)
                {
                    ListItem li = (ListItem)lbBundles.Items[i];

                    if (li.Text == "Selected Bundles")
                    {
                        List<IBundle> lstItems = (List<IBundle>)li.Value;
                        // Only the counts are compared; a different set of bundles with the same
                        // count keeps the old list.
                        if (lstItems.Count != RepositoryContext.SelectedBundles.Count)
                        {
                            lstItems = new List<IBundle>();
                            lstItems.AddRange(RepositoryContext.SelectedBundles);
                            
                            li.Value = lstItems;
                            // Reassigning the item puts the updated entry back at the same
                            // position in the list.
                            lbBundles.Items[i] = li;
                        }
                    }
                }

                SetSelectedRows();

                return;
            }          

            SetBundlesInListControl();

            if (lbBundles.Items.Count > 0)
            {
                // The list holds just the "UnAssigned Components" entry built for a bundle-less
                // repository.
                if (RepositoryContext.Bundles.Count == 0 && lbBundles.Items.Count == 1)
                {
                    lbBundles.SelectedIndex = 0;
                }
                else
                {
                    if (RepositoryContext.SelectedBundles.Count == 1)
                    {
                        IBundle bundle = RepositoryContext.SelectedBundles[0];
                        // Matches through Tag, which only the per-bundle entries carry.
                        for (int i = 0; i < lbBundles.Items.Count; i++)
                        {
                            ListItem li = (ListItem)lbBundles.Items[i];

                            if (li.Tag != null && li.Tag.ToString() == bundle.ID)
                                lbBundles.SelectedIndex = i;
                        }
                    }
                    else if (RepositoryContext.SelectedBundles.Count > 1
                        && RepositorySummaries.SelectedRepositorySummary.UnAssignedComponents)
                    {
                        // Index 2 is "Selected Bundles" when "UnAssigned Components" sits at 1;
                        // without it, "Selected Bundles" is at index 1.
                        lbBundles.SelectedIndex = 2;
                    }
                    else if (RepositoryContext.SelectedBundles.Count > 1
                        && !RepositorySummaries.SelectedRepositorySummary.UnAssignedComponents)
                    {
                        lbBundles.SelectedIndex = 1;
                    }
                    else
                        lbBundles.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Applies the shared selection to the grid's current rows and prunes ids that no longer
        /// appear, then sets select-all if the counts match.
        /// </summary>
        private void SetSelectedRows()
        {            
            if (RepositoryContext.AllComponentsSelected)
            {
                // verify items are really there
                foreach (DataRowView drv in this.dgComponents.Items)
                {
                    drv["Selected"] = true;
                    RepositoryContext.AddSelectedComponentId(drv["File Name"].ToString());
                }
            }
            else
            {
                // The guard keeps chkAll_Unchecked from clearing the id list while the box is
                // reset.
                m_bDoCheck = false;
                this.chkAll.IsChecked = false;
                RepositoryContext.AllComponentsSelected = false;
                m_bDoCheck = true;

                // Walks backwards so RemoveAt does not shift ids still to be checked; ids with no
                // matching row are dropped.
                for (int i = RepositoryContext.SelectedComponentIds.Count - 1; i >= 0; i--)
                {
                    if (!SetSelectedRow(RepositoryContext.SelectedComponentIds[i]))
                        RepositoryContext.SelectedComponentIds.RemoveAt(i);
                }
            }

            // Example: 5 rows and 5 remaining ids switch back to select-all; an empty grid never
            // does.
            if (this.dgComponents.Items.Count > 0 && RepositoryContext.SelectedComponentIds.Count == this.dgComponents.Items.Count)
            {
                m_bDoCheck = false;
                RepositoryContext.AllComponentsSelected = true;
                this.chkAll.IsChecked = true;
                m_bDoCheck = true;
            }
        }

        /// <summary>
        /// Marks the first row whose "File Name" equals the id and returns whether one was found.
        /// </summary>
        private bool SetSelectedRow(string strComponentId)
        {            
            foreach (DataRowView drv in this.dgComponents.Items)
            {
                if (drv["File Name"] != null && drv["File Name"].ToString() == strComponentId)
                {                   
                    drv["Selected"] = true;                       
                    return true;
                }
            } 
          
            return false;
        }

        private void lbBundles_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.lbBundles.SelectedItem != null)
            {
                ListItem li = (ListItem)this.lbBundles.SelectedItem;
                List<IBundle> lstBundlesToUse = new List<IBundle>();                

                // Queues the repository before RefreshView, which reads
                // RepositoriesToRefresh.DoRefresh to decide whether to reload.
                RepositoriesToRefresh.AddRepository(LoadedRepositories.SelectedRepository);

                RepositoryContext.AllBundlesSelected = false;

                if (li.Value is IBundle)
                {
                    IBundle bundle = (IBundle)li.Value;

                    // A single bundle entry replaces the selected bundle ids with just that
                    // bundle's id.
                    RepositoryContext.SelectedBundleIds.Clear();
                    RepositoryContext.SelectedBundleIds.Add(bundle.ID);

                    lstBundlesToUse.Add(bundle);                    

                    RefreshView(CurrentFilters.Filters, lstBundlesToUse, LoadedRepositories.SelectedRepository);
                }
                else if (li.Value is List<IBundle>)
                {
                    lstBundlesToUse.AddRange((List<IBundle>)li.Value);                    

                    RefreshView(CurrentFilters.Filters, lstBundlesToUse, LoadedRepositories.SelectedRepository);

                    // The ids are rebuilt from the entry's list after the refresh has run.
                    RepositoryContext.SelectedBundleIds.Clear();
                    foreach (IBundle bundle in lstBundlesToUse)
                    {
                        RepositoryContext.SelectedBundleIds.Add(bundle.ID);
                    }
                }
                else if (li.Value is eCurrentSelection)
                {                    
                    // "All" and "UnAssigned" entries clear the bundle id selection before
                    // refreshing.
                    RepositoryContext.SelectedBundleIds.Clear();
                    RefreshView(CurrentFilters.Filters, RepositoryContext.SelectedBundles, LoadedRepositories.SelectedRepository);
                }
            }
        }

        private void dgComponents_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.dgComponents.SelectedItem != null)
            {
                DependencyObject dep = (e.OriginalSource as DependencyObject);

                // Climbs from the clicked element to its ListViewItem; if GetParent throws or
                // returns null the logical parent is used instead, and clicks outside any item end
                // at null.
                while ((dep != null) && !(dep is ListViewItem))
                {
                    DependencyObject oTemp;
                    try
                    {
                        oTemp = VisualTreeHelper.GetParent(dep);
                    }
                    catch (Exception)
                    {

                        oTemp = null;
                    }

                    if (oTemp != null)
                        dep = VisualTreeHelper.GetParent(dep);
                    else
                        dep = LogicalTreeHelper.GetParent(dep);
                }

                if (dep == null)
                {
                    return;
                }

                // Confirms the click landed on a data row; the id sent comes from the grid's
                // SelectedItem.
                DataRowView row = this.dgComponents.ItemContainerGenerator.ItemFromContainer(dep) as DataRowView;

                if (row != null)
                {
                    DataRowView cRow = this.dgComponents.SelectedItem as DataRowView;

                    SharedEvents.ComponentsRowDoubleClick(cRow["File Name"].ToString());
                    
                }
            }
        }

        private void GridViewColumnHeaderClickHandler(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader headerClicked = (e.OriginalSource as GridViewColumnHeader);
            if (headerClicked != null)
            {
                if (headerClicked.Column != null)
                {
                    String strField = headerClicked.Content as string;

                    // Headers with no text, or whose text contains "All", do not sort.
                    if (String.IsNullOrEmpty(strField) || strField.Contains("All"))
                        return;

                    // The Padding header is the filler area to the right of the last column.
                    if (headerClicked.Role != GridViewColumnHeaderRole.Padding)
                    {
                        ListSortDirection direction;
                        // A new header starts ascending; clicking the same header again flips the
                        // last direction.
                        if (headerClicked != _lastHeaderClicked)
                        {
                            direction = ListSortDirection.Ascending;
                        }
                        else
                        {
                            direction = (_lastDirection == ListSortDirection.Ascending) ?
                                ListSortDirection.Descending : ListSortDirection.Ascending;
                        }                        

                        if (_lastHeaderClicked != null)
                        {                            
                            // Only one sort arrow is shown, so the previous header's adorner is
                            // removed first.
                            AdornerLayer.GetAdornerLayer(_lastHeaderClicked).Remove(_LastSortAdorner);
                        }                   

                        Sort(strField, direction);

                        _LastSortAdorner = new SortAdorner(headerClicked, direction);
                        AdornerLayer.GetAdornerLayer(headerClicked).Add(_LastSortAdorner);

                        _lastHeaderClicked = headerClicked;
                        _lastDirection = direction;                     
                    }
                }
            }            
        }
        
        /// <summary>
        /// Sorts the default view of the grid's source by the header text, which must match a
        /// column name in the bound table.
        /// </summary>
        private void Sort(string sortBy, ListSortDirection direction)
        {            
            ICollectionView dataView = CollectionViewSource.GetDefaultView(this.dgComponents.ItemsSource);
            if (dataView == null)
                return;

            // Clearing first keeps the sort on one column only.
            dataView.SortDescriptions.Clear();
            SortDescription sd = new SortDescription(sortBy, direction);
            dataView.SortDescriptions.Add(sd);
            
            dataView.Refresh();       
        }        
    }    
}
