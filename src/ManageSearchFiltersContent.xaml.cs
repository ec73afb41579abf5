using System.Windows;
using QuabeDor.Dialog;
using RepositoryManager.Utilities;
using RepositoryManager.Utilities.Filters;

namespace QuabeDor
{
    /// <summary>
    /// Saves the current filters under a name, deletes saved filters and clears the filters in
    /// force. The navigation controls hear of each change through SharedEvents.
    /// </summary>
    public partial class ManageSearchFiltersContent : DialogContentBase
    {
        public ManageSearchFiltersContent()
        {
            InitializeComponent();
            lbSavedFilters.ItemsSource = SearchUtilities.GetSearchFilters();
        }

        /// <summary>
        /// A filter saved again under its name replaces the old entry in the list.
        /// </summary>
        private void uiSaveButton_Click(object sender, RoutedEventArgs e)
        {
            string strName = uiFilterName.Text.Trim();
            if (strName == "")
            {
                MessageBox.Show("Please enter a name for the filter.", "Save Search Filter", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            SerializedFilter filter = SearchUtilities.SaveSearchFilter(strName, CurrentFilters.Filters);
            CurrentFilters.SelectedFilter = filter;
            SharedEvents.RemoveSearchFilter(filter);
            SharedEvents.AddSearchFilter(filter, true);
            lbSavedFilters.ItemsSource = SearchUtilities.GetSearchFilters();
        }

        private void uiDeleteButton_Click(object sender, RoutedEventArgs e)
        {
            SerializedFilter filter = lbSavedFilters.SelectedItem as SerializedFilter;
            if (filter != null)
            {
                SearchUtilities.DeleteSearchFilter(filter);
                SharedEvents.RemoveSearchFilter(filter);
                lbSavedFilters.ItemsSource = SearchUtilities.GetSearchFilters();
            }
        }

        private void uiClearButton_Click(object sender, RoutedEventArgs e)
        {
            SharedEvents.ClearFilter();
        }

        private void uiCloseButton_Click(object sender, RoutedEventArgs e)
        {
            OnContentCompleted(true);
        }
    }
}
