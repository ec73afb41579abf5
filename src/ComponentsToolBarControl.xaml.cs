/*
 * Toolbar for the components view. Shared events set its title and save button: a refresh updates
 * the title and enables Save when ChangedRepositories reports changes, and a reset blanks both.
 * Save and Help go to LoadedRepositories and Utility.
 */
using System.Windows;
using System.Windows.Controls;
using RepositoryManager.Utilities;
using RepositoryManager.Utilities.Filters;
using Interfaces.Applications.Objects;

namespace QuabeDor
{
    /// <summary>
    /// Interaction logic for ComponentsToolBarControl.xaml
    /// </summary>
    public partial class ComponentsToolBarControl : UserControl
    {
        /// <summary>
        /// Filter text compared in RefreshView to decide whether the title needs rewriting.
        /// </summary>
        private string m_strSearch = "";

        public ComponentsToolBarControl()
        {
            InitializeComponent();

            SharedEvents.OnRefreshComponentsToolBar +=new RefreshContentViewDelegate(SharedEvents_OnRefreshComponentsToolBar);
            SharedEvents.OnResetComponentsToolBar += new ResetToolBarDelegate(SharedEvents_OnResetComponentsToolBar);
            
        }

        private void SharedEvents_OnRefreshComponentsToolBar(SearchFilters filters, IRepository repository, bool bDirtyFlag)
        {
            RefreshView(filters, repository, bDirtyFlag);
        }
   
        private void SharedEvents_OnResetComponentsToolBar()
        {
            ResetView();
        }

        /// <summary>
        /// The title is rewritten when the filters differ or the dirty flag is set. The finally
        /// block sets the save button from the repository's changed state even if building the
        /// title throws.
        /// </summary>
        private void RefreshView(SearchFilters filters, IRepository repository, bool bDirtyFlag)
        {
            try
            {
                if (filters.ToString() != m_strSearch || bDirtyFlag)
                {

                    lblComponentsContentTitle.Text = Utility.GetRepositoryTitle(repository) + ": Components";
                }
            }
            finally
            {
                btnSave.IsEnabled = ChangedRepositories.IsChangedRepository(repository);
            }

        }

        public void ResetView()
        {
            lblComponentsContentTitle.Text = "";
            btnSave.IsEnabled = false;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The button turns off only after a successful save, so a failed save leaves it
            // enabled for another attempt.
            if (LoadedRepositories.SaveSelected())
            {
                btnSave.IsEnabled = false;
            }
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            Utility.LaunchHelp();
        }
    
    }
}
