/*
 * Routes left clicks on the tab strip to shared "tab clicked" notifications and lets other code
 * select the first tab through SharedEvents. The constructor hooks the mouse handler to the first
 * tab even for events already marked handled. m_strPrevButton remembers the name of the last tab
 * clicked, so a click on the same tab again raises no new notification.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RepositoryManager.Utilities.Filters;
using RepositoryManager.Utilities;

namespace QuabeDor
{
    /// <summary>
    /// Interaction logic for ClientTabbedGridControl.xaml
    /// </summary>
    public partial class ClientTabbedGridControl : UserControl
    {
        /// <summary>
        /// Name of the last tab clicked; starts empty so the first click always notifies.
        /// </summary>
        private string m_strPrevButton = "";

        public ClientTabbedGridControl()
        {
            InitializeComponent();

            TabItem oTabComponents = (TabItem)this.TabsControl1.Items[0];
            // The third argument true makes the handler run even when the TabItem has already
            // handled MouseDown.
            oTabComponents.AddHandler(UIElement.MouseDownEvent, new MouseButtonEventHandler(TabComponents_MouseDown), true);

            SharedEvents.OnSelectComponentsTab += SharedEvents_OnSelectComponentsTab;
        }

        private void SharedEvents_OnSelectComponentsTab()
        {
            ((TabItem)this.TabsControl1.Items[0]).IsSelected = true;
        }

        private void SharedEvents_OnSelectBundlesTab()
        {
            ((TabItem)this.TabsControl1.Items[0]).IsSelected = true;
        }
    
        private void TabBundles_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                TabItem oTab = (TabItem)this.TabsControl1.Items[0];

                // Notifies only when the click moves to a different tab than last time; both mouse
                // handlers share this field.
                if (m_strPrevButton != oTab.Name)
                {                
                    SharedEvents.BundlesTabClick();
                }
                m_strPrevButton = oTab.Name;
            }
        }
      
        private void TabComponents_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                TabItem oTab = (TabItem)this.TabsControl1.Items[0];

                if (m_strPrevButton != oTab.Name)
                {                
                    SharedEvents.ComponentsTabClick();
                }
                m_strPrevButton = oTab.Name;
            }
        } 

        /// <summary>
        /// Sends the current search filter and selected filter back out through SharedEvents.
        /// </summary>
        static void ResetFilters()
        {
            SharedEvents.SetSearchFilter(CurrentFilters.Filters);
            SharedEvents.SetSelectedFilter(CurrentFilters.SelectedFilter);
        }
                        
    }
}
