/*
 * Shows the selected repository's bundles in a grid with a checkbox on each row and a select-all
 * checkbox in the header, and keeps those checks in step with the bundle ids held in
 * RepositoryManager.Utilities.RepositoryContext. Static SharedEvents drive it: a refresh event
 * reloads the grid through BundleOperations.GetBundlesData when the filter text changes or the
 * repository is marked dirty, and a deselect event clears every check. Each change in selection
 * picks which bundle buttons are enabled, sends them as one bit mask through
 * SharedEvents.EnableBundlesButtons, and rewrites the selected/total label. Clicking a column
 * header sorts the view and moves an arrow adorner to that header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Data;
using System.ComponentModel;
using System.Windows.Data;


namespace QuabeDor
{
    /// <summary>
    /// Interaction logic for BundlesContentControl.xaml
    /// </summary>
    public partial class BundlesContentControl : UserControl
    {
        /// <summary>
        /// Gate for the chkAll handlers: while false, setting chkAll.IsChecked from code only
        /// updates the label and leaves the selection unchanged.
        /// </summary>
        bool m_bDoCheck = true;
        /// <summary>
        /// Filter text of the last load, compared in RefreshView to skip reloading when nothing
        /// changed; empty at start, so the first call with non-empty filter text always loads.
        /// </summary>
        string m_strSearch = "";
        /// <summary>
        /// Holds CheckRepoTreatedAsReadOnly for the repository last passed to RefreshView;
        /// EnableDisableEditButtons uses it to pick the set of buttons.
        /// </summary>
        bool m_bFtpTorritixCom = false;


        /// <summary>
        /// Sort state shared across header clicks: the header last sorted on, the arrow adorner
        /// drawn on it, and its direction, so a second click on the same header reverses the order.
        /// </summary>
        GridViewColumnHeader _lastHeaderClicked = null;
        SortAdorner _LastSortAdorner = null;
        System.ComponentModel.ListSortDirection _lastDirection = ListSortDirection.Ascending;

        public BundlesContentControl()
        {
            InitializeComponent();
            // Both handlers are attached to static events, so other parts of the program can
            // reload this view or clear its selection without a reference to the control.
            RepositoryManager.Utilities.SharedEvents.OnRefreshBundlesView += new RepositoryManager.Utilities.RefreshContentViewDelegate(SharedEvents_OnRefreshBundlesView);
            RepositoryManager.Utilities.SharedEvents.OnDeSelectAllBundles += new RepositoryManager.Utilities.ButtonClickDelegate(SharedEvents_OnDeSelectAllBundles);
        }

        void SharedEvents_OnDeSelectAllBundles()
        {
            DeselectAll();
        }

        void SharedEvents_OnRefreshBundlesView(RepositoryManager.Utilities.Filters.SearchFilters filters, Interfaces.Applications.Objects.IRepository repository, bool bDirtyFlag)
        {
            RefreshView(filters, repository, bDirtyFlag);
        }

        /// <summary>
        /// The row checkbox's Tag holds the bundle id; checking it adds the id to the shared
        /// selection and queues the selected repository for refresh.
        /// </summary>
        void chkRowSelected_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox chk = (CheckBox)e.Source;
            string strBundleId = chk.Tag.ToString();
            RepositoryManager.Utilities.RepositoryContext.AddSelectedBundleId(strBundleId);
            RepositoryManager.Utilities.RepositoriesToRefresh.AddRepository(RepositoryManager.Utilities.LoadedRepositories.SelectedRepository);
            // Clears the grid's highlighted row, leaving the checkboxes as the only selection
            // shown.
            this.dgBundles.SelectedItem = null;
            EnableDisableEditButtons();
            UpdateTotalSelect();
        }

        /// <summary>
        /// Unchecking also drops AllBundlesSelected, or the next SetSelectedRows would check every
        /// row again.
        /// </summary>
        void chkRowSelected_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox chk = (CheckBox)e.Source;
            string strBundleId = chk.Tag.ToString();
            RepositoryManager.Utilities.RepositoryContext.SelectedBundleIds.Remove(strBundleId);
            RepositoryManager.Utilities.RepositoryContext.AllBundlesSelected = false;
            RepositoryManager.Utilities.RepositoriesToRefresh.AddRepository(RepositoryManager.Utilities.LoadedRepositories.SelectedRepository);
            this.dgBundles.SelectedItem = null;
            EnableDisableEditButtons();
            UpdateTotalSelect();
        }
        /// <summary>
        /// Reloads from the repository only when needed, and otherwise just reapplies the stored
        /// selection to the rows already shown.
        /// </summary>
        private void RefreshView(RepositoryManager.Utilities.Filters.SearchFilters filters, Interfaces.Applications.Objects.IRepository repository, bool bDirtyFlag)
        {
            string strError = "";
            try
            {
                if (!bDirtyFlag)
                {
                    // A caller's false flag can still be overridden when RepositoriesToRefresh
                    // reports the selected repository as pending.
                    bDirtyFlag = RepositoryManager.Utilities.RepositoriesToRefresh.DoRefresh(RepositoryManager.Utilities.LoadedRepositories.SelectedRepository);
                }
                if (filters.ToString() != m_strSearch || bDirtyFlag)
                {
                    m_strSearch = filters.ToString();

                    List<Interfaces.Applications.Objects.IBundle> bundlesArray = new List<Interfaces.Applications.Objects.IBundle>();
                    // GetBundlesData fills bundlesArray and strError through ref; a null DataSet
                    // leaves the old table bound, though the bundle list has already been
                    // replaced.
                    DataSet dsView = RepositoryManager.Utilities.BundleOperations.GetBundlesData(filters, repository, ref bundlesArray, ref strError);
                    RepositoryManager.Utilities.RepositoryContext.Bundles = bundlesArray;
                    if (dsView != null)
                    {
                        this.dgBundles.DataContext = dsView.Tables[0];
                        SetSelectedRows();
                    }
                }
                else
                    SetSelectedRows();
            }
            finally
            {
                // The finally block updates the buttons and the count label even when loading
                // throws; the exception still propagates.
                m_bFtpTorritixCom = RepositoryManager.Utilities.Utility.CheckRepoTreatedAsReadOnly(repository);
                EnableDisableEditButtons();
                UpdateTotalSelect();
            }
        }
        /// <summary>
        /// Label reads selected/total, e.g. 3 of 10 bundles gives "(3/10)"; the header is checked
        /// only when every bundle is selected and there is at least one.
        /// </summary>
        void UpdateTotalSelect()
        {
            this.lblTotalSelectedActual.Text = string.Format("({1}/{0})", RepositoryManager.Utilities.RepositoryContext.Bundles.Count, RepositoryManager.Utilities.RepositoryContext.SelectedBundles.Count);
            // m_bDoCheck is cleared so the Checked or Unchecked event raised by this assignment
            // does not change the selection; the handler calls this method again, which by then
            // sets the same value.
            m_bDoCheck = false;
            this.chkAll.IsChecked = ((RepositoryManager.Utilities.RepositoryContext.Bundles.Count == RepositoryManager.Utilities.RepositoryContext.SelectedBundles.Count) && RepositoryManager.Utilities.RepositoryContext.Bundles.Count > 0);
            m_bDoCheck = true;
        }
        /// <summary>
        /// Turns the read-only flag and the number of selected ids into a button bit mask. Writable
        /// with 1 selected: all six buttons; writable with 3: add, new and remove; writable with
        /// none: only add. Read-only: add, new and add-components stay off, remove needs a
        /// selection, copy and edit need exactly one.
        /// </summary>
        void EnableDisableEditButtons()
        {
            int nValue = 0;
            bool bAdd = !m_bFtpTorritixCom;
            bool bAddComponents = !m_bFtpTorritixCom;
            bool bRemove = false;
            bool bNew = !m_bFtpTorritixCom;
            bool bEdit = false;
            bool bCopy = false;

            if(!m_bFtpTorritixCom && RepositoryManager.Utilities.RepositoryContext.SelectedBundleIds.Count > 0)
            {
                bRemove = true;
                bNew = true;

                if (RepositoryManager.Utilities.RepositoryContext.SelectedBundleIds.Count == 1)
                {
                    bAddComponents = true;
                    bCopy = true;
                    bEdit = true;
                }
                else
                {
                    bAddComponents = false;
                    bCopy = false;
                    bEdit = false;
                }
            }
            else if(!m_bFtpTorritixCom && RepositoryManager.Utilities.RepositoryContext.SelectedBundleIds.Count == 0)
            {
                bRemove = false;
                bNew = false;
                bAddComponents = false;
                bCopy = false;
                bEdit = false;
            }
            else if (m_bFtpTorritixCom && RepositoryManager.Utilities.RepositoryContext.SelectedBundleIds.Count > 0)
            {
                if (RepositoryManager.Utilities.RepositoryContext.SelectedBundleIds.Count == 1)
                {
                    bCopy = true;
                    bEdit = true;
                }
                else
                {
                    bCopy = false;
                    bEdit = false;
                }
                bRemove = true;
            }
            else if (m_bFtpTorritixCom && RepositoryManager.Utilities.RepositoryContext.SelectedBundleIds.Count == 0)
            {
                bCopy = false;
                bEdit = false;
                bRemove = false;
            }


            if (bAdd)
                nValue |= (int)RepositoryManager.Utilities.ButtonEnabled.eAddBundleButton;
            if (bNew)
                nValue |= (int)RepositoryManager.Utilities.ButtonEnabled.eNewBundleButton;
            if (bRemove)
                nValue |= (int)RepositoryManager.Utilities.ButtonEnabled.eRemoveBundleButton;
            if (bCopy)
                nValue |= (int)RepositoryManager.Utilities.ButtonEnabled.eCopyBundleButton;
            if (bEdit)
                nValue |= (int)RepositoryManager.Utilities.ButtonEnabled.eEditBundleButton;
            if (bAddComponents)
                nValue |= (int)RepositoryManager.Utilities.ButtonEnabled.eAddComponentButton;
            RepositoryManager.Utilities.SharedEvents.EnableBundlesButtons(nValue);
        }
        /// <summary>
        /// With the gate open, marks every bundle selected in the context and in the Selected
        /// column of every row; the label is updated either way.
        /// </summary>
        private void chkAll_Checked(object sender, RoutedEventArgs e)
        {
            if (m_bDoCheck)
            {
                RepositoryManager.Utilities.RepositoryContext.AllBundlesSelected = true;
                RepositoryManager.Utilities.RepositoryContext.SelectAllBundles();
                foreach (System.Data.DataRowView row in dgBundles.Items)
                    row.Row["Selected"] = true;
            }
            UpdateTotalSelect();
        }

        /// <summary>
        /// Clears the selection state and every row's Selected column when the gate is open.
        /// </summary>
        private void chkAll_Unchecked(object sender, RoutedEventArgs e)
        {
            if (m_bDoCheck)
            {
                RepositoryManager.Utilities.RepositoryContext.AllBundlesSelected = false;
                RepositoryManager.Utilities.RepositoryContext.SelectedBundleIds.Clear();
                foreach (System.Data.DataRowView row in dgBundles.Items)
                    row.Row["Selected"] = false;
            }
            UpdateTotalSelect();
        }

        /// <summary>
        /// Maps the stored selection onto freshly loaded rows and trims ids that no longer appear
        /// among them.
        /// </summary>
        private void SetSelectedRows()
        {
            if (RepositoryManager.Utilities.RepositoryContext.AllBundlesSelected)
            {
                // The gate is open here, so if the header was unchecked, chkAll_Checked also runs
                // its select-all body.
                chkAll.IsChecked = true;
                foreach (System.Data.DataRowView row in dgBundles.Items)
                {
                    row["Selected"] = true;
                    RepositoryManager.Utilities.RepositoryContext.AddSelectedBundleId(row["BundleId"].ToString());
                }
            }
            else
            {
                m_bDoCheck = false;
                chkAll.IsChecked = false;
                RepositoryManager.Utilities.RepositoryContext.AllBundlesSelected = false;
                m_bDoCheck = true;
                // Runs backwards so RemoveAt does not shift ids not yet visited; e.g. ids [a, b,
                // c] against rows a and c drop b and keep a and c.
                for (int i = RepositoryManager.Utilities.RepositoryContext.SelectedBundleIds.Count - 1; i >= 0; i--)
                {
                    if(!SetSelectedRow(RepositoryManager.Utilities.RepositoryContext.SelectedBundleIds[i]))
                        RepositoryManager.Utilities.RepositoryContext.SelectedBundleIds.RemoveAt(i);
                }
                // When every shown row is selected, the state switches to all-selected with the
                // gate closed, so no extra select-all pass runs.
                if (dgBundles.Items.Count > 0 && RepositoryManager.Utilities.RepositoryContext.SelectedBundleIds.Count == dgBundles.Items.Count)
                {
                    m_bDoCheck = false;
                    RepositoryManager.Utilities.RepositoryContext.AllBundlesSelected = true;
                    chkAll.IsChecked = true;
                    m_bDoCheck = true;
                }
            }
        }

        /// <summary>
        /// Checks the first row whose BundleId text equals the id, and returns false when no shown
        /// row has it.
        /// </summary>
        private bool SetSelectedRow(string strBundleId)
        {
            foreach (System.Data.DataRowView row in dgBundles.Items)
            {
                if (row["BundleId"] != null && row["BundleId"].ToString() == strBundleId)
                {
                    row["Selected"] = true;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Runs chkAll_Unchecked directly, as the header may be unchecked already: it clears the
        /// rows, and UpdateTotalSelect then unchecks the header.
        /// </summary>
        private void DeselectAll()
        {
            // The handler does not read its arguments, so null event args are accepted here.
            chkAll_Unchecked(chkAll, null);
            // Clears the ids again because the handler skips its clearing while m_bDoCheck is
            // false.
            RepositoryManager.Utilities.RepositoryContext.SelectedBundleIds.Clear();
        }

        /// <summary>
        /// Acts only when the grid has a selected item and the click landed inside a row container.
        /// </summary>
        private void dgBundles_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (dgBundles.SelectedItem != null)
            {
                DependencyObject dep = e.OriginalSource as DependencyObject;

                // iteratively traverse the visual tree
                while ((dep != null) && !(dep is ListViewItem))
                {
                    DependencyObject parent;
                    try
                    {
                        // GetParent throws for elements that are not Visual or Visual3D; those,
                        // and elements with no visual parent, fall back to the logical tree.
                        parent = System.Windows.Media.VisualTreeHelper.GetParent(dep);
                    }
                    catch (Exception)
                    {
                        parent = null;
                    }
                    if (parent != null)
                        dep = System.Windows.Media.VisualTreeHelper.GetParent(dep);
                    else
                        dep = LogicalTreeHelper.GetParent(dep);
                }
                if (dep == null)
                    return;

                // The container must map back to a data row; the id sent is read from the grid's
                // selected item, not from this container.
                DataRowView item = dgBundles.ItemContainerGenerator.ItemFromContainer(dep) as DataRowView;
                if (item != null)
                {
                    DataRowView row = dgBundles.SelectedItem as DataRowView;
                    RepositoryManager.Utilities.SharedEvents.BundlesRowDoubleClick(row["BundleId"].ToString());
                }
            }
        }
        /// <summary>
        /// Sorts the bundles view by the given property.
        /// </summary>
        /// <param name="sortBy"></param>
        /// <param name="direction"></param>
        private void Sort(string sortBy, ListSortDirection direction)
        {
            // Sorts the default collection view of ItemsSource, so the order is shared by every
            // control bound to that same source.
            ICollectionView dataView = CollectionViewSource.GetDefaultView(dgBundles.ItemsSource);
            if (dataView == null)
                return;

            // Earlier sort keys are removed, so only the newest column orders the view.
            dataView.SortDescriptions.Clear();
            SortDescription sd = new SortDescription(sortBy, direction);
            dataView.SortDescriptions.Add(sd);
            dataView.Refresh();
        }
        /// <summary>
        /// Event handler used to handle mouse single clicks
        /// on coulmn headers (as opposed to thumb drag etc).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridViewColumnHeaderClickHandler(object sender, RoutedEventArgs e)
        {
            // Ignores clicks whose source is not a header with a column, and headers with no text
            // or whose text contains "All".
            GridViewColumnHeader headerClicked =
                      e.OriginalSource as GridViewColumnHeader;

            // Cannot allow double clicking on thumb to
            // set off sorting.

            if (headerClicked != null &&
                headerClicked.Column != null)
            {
                // A new header starts ascending; each further click on the same header toggles the
                // direction.
                ListSortDirection direction;

                // Get header text.

                string header = headerClicked.Content as string;

                // Cannot sort empty headers.

                if (string.IsNullOrEmpty(header) ||
                   header.Contains("All"))
                    return;

                // The ID column sorts on the bundle id field.
                if (header == "ID")
                    header = "BundleId";

                // Cannot sort padding headers.
                if (headerClicked.Role !=
                    GridViewColumnHeaderRole.Padding)
                {
                    // Have we sorted on this header before.
                    // If so, get new sort direction.

                    if (headerClicked != _lastHeaderClicked)
                        direction = ListSortDirection.Ascending;
                    else
                        direction = _lastDirection == ListSortDirection.Ascending ?
                            ListSortDirection.Descending :
                              ListSortDirection.Ascending;

                    // The previous arrow is removed even when the same header is clicked, since a
                    // fresh adorner with the new direction replaces it.
                    if (_lastHeaderClicked != null)
                        AdornerLayer.GetAdornerLayer(_lastHeaderClicked).Remove(_LastSortAdorner);

                    // Sort data.
                    Sort(header, direction);

                    // Update direction indicator.

                    _LastSortAdorner = new SortAdorner(headerClicked, direction);

                    // The adorner is added to the header's adorner layer after sorting; the header
                    // is stored so the next click can remove it.
                    AdornerLayer.GetAdornerLayer(headerClicked).Add(_LastSortAdorner);

                    _lastHeaderClicked = headerClicked;

                    // Kept so that a repeat click on the same header knows which direction to
                    // reverse.
                    _lastDirection = direction;
                }
            }
        }
    }
}
