/*
 * Hosts two tabs, the first for bundles and the second for components, and turns mouse clicks on
 * them into SharedEvents.BundlesTabClick and ComponentsTabClick. It also selects either tab when
 * the matching shared event is raised. A stored tab name stops a repeat click on the current tab
 * from raising its event again.
 */
using System.Windows;
using System.Windows.Controls;

namespace QuabeDor
{
    public partial class TabbedGridControl : UserControl
    {
        /// <summary>
        /// Name of the tab last clicked with the left button; empty at start, so the first click on
        /// either tab always raises its event.
        /// </summary>
        string m_strPrevButton = "";

        public TabbedGridControl()
        {
            InitializeComponent();
            TabItem oTabBundles = (TabItem)this.TabsControl1.Items[0];
            TabItem oTabComponents = (TabItem)this.TabsControl1.Items[1];
            // Passing true also delivers MouseDown events that the tab has already marked handled.
            oTabBundles.AddHandler(UIElement.MouseDownEvent, new System.Windows.Input.MouseButtonEventHandler(TabBundles_MouseDown), true);
            oTabComponents.AddHandler(UIElement.MouseDownEvent, new System.Windows.Input.MouseButtonEventHandler(TabComponents_MouseDown), true);

            RepositoryManager.Utilities.SharedEvents.OnSelectBundlesTab += new RepositoryManager.Utilities.ButtonClickDelegate(SharedEvents_OnSelectBundlesTab);
            RepositoryManager.Utilities.SharedEvents.OnSelectComponentsTab += new RepositoryManager.Utilities.ButtonClickDelegate(SharedEvents_OnSelectComponentsTab);
        }

        /// <summary>
        /// Selecting a tab from code leaves m_strPrevButton as it was.
        /// </summary>
        void SharedEvents_OnSelectComponentsTab()
        {
            TabItem oTabComponents = (TabItem)this.TabsControl1.Items[1];
            oTabComponents.IsSelected = true;
        }

        void SharedEvents_OnSelectBundlesTab()
        {
            TabItem oTabBundles = (TabItem)this.TabsControl1.Items[0];
            oTabBundles.IsSelected = true;
        }

        void TabBundles_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                TabItem oTabBundles = (TabItem)this.TabsControl1.Items[0];
                // The event is raised only when the previous left click was on another tab, or on
                // none yet.
                if (m_strPrevButton != oTabBundles.Name)
                    RepositoryManager.Utilities.SharedEvents.BundlesTabClick();
                m_strPrevButton = oTabBundles.Name;
            }
        }

        void TabComponents_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                TabItem oTabComponents = (TabItem)this.TabsControl1.Items[1];
                if (m_strPrevButton != oTabComponents.Name)
                    RepositoryManager.Utilities.SharedEvents.ComponentsTabClick();
                m_strPrevButton = oTabComponents.Name;
            }
        }

        /// <summary>
        /// Pushes the current search filter and the selected filter back out through the shared
        /// events.
        /// </summary>
        private static void ResetFilters()
        {
            RepositoryManager.Utilities.SharedEvents.SetSearchFilter(RepositoryManager.Utilities.CurrentFilters.Filters);
            RepositoryManager.Utilities.SharedEvents.SetSelectedFilter(RepositoryManager.Utilities.CurrentFilters.SelectedFilter);
        }
    }
}
