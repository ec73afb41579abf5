/*
 * Builds the controls for the mode chosen at startup and answers every request they raise through
 * SharedEvents. Repository state lives in shared holders reached by type name (LoadedRepositories,
 * RepositoryContext, CurrentFilters, RepositoriesToRefresh, ChangedRepositories). A handler
 * updates those holders, then raises SharedEvents so the controls reload, usually through
 * RefreshViews; actions that change the selected repository end with RefreshChangedRepository.
 * Slow work (import, ISO export, downloads) runs on a pool thread under RunWithProgress. That
 * method blocks behind a modal progress dialog until the work ends, so results assigned inside the
 * work are ready when it returns. Failures from loads, exports and progress work go through
 * ShowFailure, which logs them and shows them.
 */
namespace QuabeDor
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using Interfaces.Applications.Objects;
    using Microsoft.Win32;
    using QuabeDor.ClarityProgressBar;
    using QuabeDor.Dialog;
    using QuabeDor.Dialog.Dialogs;
    using QuabeDor.Dialogs;
    using RepositoryManager.Utilities;
    using RepositoryManager.Utilities.Filters;
    using IComponent = Interfaces.Applications.Objects.IComponent;

    /// <summary>
    /// Holds the controls of the chosen mode and answers their requests. The controls talk only
    /// through SharedEvents; the work that needs no window is done by the library.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Used for opening, exporting and adding from repository files: the part before the bar is
        /// the text shown to the user, the part after it is the file pattern.
        /// </summary>
        private const string RepositoryFileFilter = "Repository (*.xml)|*.xml";

        /// <summary>
        /// Fixed at construction. It decides which controls exist, which welcome screen shows,
        /// whether RefreshViews touches the bundles view and whether ShowSelectedRepository copies
        /// the bundles.
        /// </summary>
        private readonly bool m_bClient;

        #region Public Constructor

        /// <summary>
        /// Creates the controls of the mode: in server mode the bundles and components tabs, in
        /// client mode the components tab with its toolbar and action buttons.
        /// </summary>
        public MainWindow(bool bClient)
        {
            // Must run first: it creates uiHeader, uiNavigation and uiMainPanel, which the next
            // lines fill.
            InitializeComponent();
            m_bClient = bClient;
            if (bClient)
            {
                uiHeader.Content = new ClientHeaderGridControl();
                uiNavigation.Content = new ClientNavigationControl();
                // A DockPanel docks its children in the order they are added, so the toolbar sits
                // above the action buttons and the grid is placed after both.
                AddToMainPanel(new ComponentsToolBarControl(), Dock.Top);
                AddToMainPanel(new ComponentsActionButtonsControl(), Dock.Top);
                AddToMainPanel(new ClientTabbedGridControl(), Dock.Bottom);
            }
            else
            {
                uiHeader.Content = new HeaderGridControl();
                uiNavigation.Content = new NavigationControl();
                AddToMainPanel(new TabbedGridControl(), Dock.Bottom);
            }

            // Row double-clicks go straight to ShowBundleProperties and ShowComponentProperties
            // with the ID or file name the grid passes; every other request goes to its
            // SharedEvents_ handler.
            SharedEvents.OnRepositorySelectionChanged += new RepositorySelectionChangedDelegate(SharedEvents_OnRepositorySelectionChanged);
            SharedEvents.OnSearchFilterChanged += new SearchFilterChangedDelegate(SharedEvents_OnSearchFilterChanged);
            SharedEvents.OnBundlesTabClick += new ButtonClickDelegate(SharedEvents_OnBundlesTabClick);
            SharedEvents.OnComponentsTabClick += new ButtonClickDelegate(SharedEvents_OnComponentsTabClick);
            SharedEvents.OnBundlesCountClick += new ButtonClickDelegate(SharedEvents_OnBundlesCountClick);
            SharedEvents.OnComponentsCountClick += new ButtonClickDelegate(SharedEvents_OnComponentsCountClick);
            SharedEvents.OnAddRepository += new ButtonClickDelegate(SharedEvents_OnAddRepository);
            SharedEvents.OnRemoveRepository += new ButtonClickDelegate(SharedEvents_OnRemoveRepository);
            SharedEvents.OnOpenRepositoryDetails += new ButtonClickDelegate(SharedEvents_OnOpenRepositoryDetails);
            SharedEvents.OnOpenRepositoryCompare += new ButtonClickDelegate(SharedEvents_OnOpenRepositoryCompare);
            SharedEvents.OnExportRepositoryXML += new ButtonClickDelegate(SharedEvents_OnExportRepositoryXML);
            SharedEvents.OnManageFilters += new ButtonClickDelegate(SharedEvents_OnManageFilters);
            SharedEvents.OnAddBundles += new ButtonClickDelegate(SharedEvents_OnAddBundles);
            SharedEvents.OnRemoveBundles += new ButtonClickDelegate(SharedEvents_OnRemoveBundles);
            SharedEvents.OnCloneBundles += new ButtonClickDelegate(SharedEvents_OnCloneBundles);
            SharedEvents.OnCompareBundles += new ButtonClickDelegate(SharedEvents_OnCompareBundles);
            SharedEvents.OnExportBundles += new ButtonClickDelegate(SharedEvents_OnExportBundles);
            SharedEvents.OnBundleProperties += new ButtonClickDelegate(SharedEvents_OnBundleProperties);
            SharedEvents.OnBundlesRowDoubleClick += new RowDoubleClickDelegate(ShowBundleProperties);
            SharedEvents.OnAddComponents += new ButtonClickDelegate(SharedEvents_OnAddComponents);
            SharedEvents.OnRemoveComponents += new ButtonClickDelegate(SharedEvents_OnRemoveComponents);
            SharedEvents.OnDownloadComponents += new ButtonClickDelegate(SharedEvents_OnDownloadComponents);
            SharedEvents.OnExportComponents += new ButtonClickDelegate(SharedEvents_OnExportComponents);
            SharedEvents.OnComponentProperties += new ButtonClickDelegate(SharedEvents_OnComponentProperties);
            SharedEvents.OnComponentsRowDoubleClick += new RowDoubleClickDelegate(ShowComponentProperties);

            // Nothing is loaded yet, so no action applies.
            SharedEvents.EnableBundlesButtons(0);
            SharedEvents.EnableComponentsButtons(0);
        }

        /// <summary>
        /// Sets the attached Dock property before adding the element, so the panel lays it out on
        /// that side from the start.
        /// </summary>
        private void AddToMainPanel(UIElement element, Dock dock)
        {
            DockPanel.SetDock(element, dock);
            uiMainPanel.Children.Add(element);
        }

        #endregion

        #region Start And Close

        /// <summary>
        /// Shows the welcome screen unless the user asked not to, fills the saved filters, then
        /// imports the source site's repository when auto-import is set.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Read from the settings file each time; only the exact text True suppresses the
            // welcome screen.
            if (!Utility.CheckDoNotShow())
            {
                // The cast gives both branches of the conditional the same type.
                DialogContentBase welcome = m_bClient ? (DialogContentBase)new WelcomeScreenClientContent() : new WelcomeScreenContent();
                ShowDialogBox("Welcome", welcome);
            }

            // Filter files that cannot be read are left out of the list rather than stopping the
            // startup.
            SharedEvents.SetSearchFilters(SearchUtilities.GetSearchFilters());

            if (Utility.CheckAutoFtp())
            {
                IRepository repository = null;
                // A total of 0 gives a moving bar. The lambda runs on a pool thread and sets the
                // local, but RunWithProgress returns only after the work has ended, so the check
                // below sees the result. A failed load leaves the local null once the failure has
                // been shown.
                RunWithProgress("Importing the repository of the source site...", 0, report => repository = LoadedRepositories.Load(Utility.SourceLocation));
                if (repository != null)
                {
                    // True asks the navigation list to select the new entry.
                    SharedEvents.RepositoryAdded(new ListItem(repository.Name, repository), true);
                }
            }
        }

        /// <summary>
        /// With unsaved repositories, asks whether to save them; the dialog's true (Cancel, or a
        /// failed save) keeps the window open.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (ChangedRepositories.Repositories.Count > 0)
            {
                ClosingNotificationsViewModel vm = new ClosingNotificationsViewModel(ChangedRepositories.Repositories);
                // The location argument is not used; each repository is saved by
                // LoadedRepositories.Save.
                vm.RequestSaveRepositoryFunc = (location, repository) => LoadedRepositories.Save(repository);
                ClosingNotificationsView view = new ClosingNotificationsView(vm) { Owner = this };
                // ShowDialog returns a nullable bool: false lets the window close, while true and
                // null both cancel the close.
                e.Cancel = view.ShowDialog() != false;
            }
        }

        #endregion

        #region Repositories And Filters

        /// <summary>
        /// The repository is marked for refresh, so its views load even when the filters are the
        /// same as for the last one.
        /// </summary>
        private void SharedEvents_OnRepositorySelectionChanged(ListItem item, int index)
        {
            // The item's Value is the repository itself, as put there by the ListItem built when
            // the repository was added.
            LoadedRepositories.SelectedRepository = (IRepository)item.Value;
            RepositoriesToRefresh.AddRepository(LoadedRepositories.SelectedRepository);
            // The bundle and component selections belong to the previous repository, so they are
            // dropped before the new one is shown.
            RepositoryContext.ClearSelections();
            ShowSelectedRepository();
        }

        private void SharedEvents_OnSearchFilterChanged(SearchFilters filters, SerializedFilter selectedFilter)
        {
            // Stored before any refresh, because RefreshViews and the tab handlers read the
            // filters from CurrentFilters rather than taking them as arguments.
            CurrentFilters.Filters = filters;
            CurrentFilters.SelectedFilter = selectedFilter;
            if (LoadedRepositories.SelectedRepository == null)
            {
                // With no repository there is nothing to reload, so only the toolbar goes back to
                // its empty state.
                SharedEvents.ResetComponentsToolBar();
                return;
            }
            RefreshViews(false);
        }

        /// <summary>
        /// Reloads every view of the selected repository; bDirty reloads even when the filters did
        /// not change. The toolbar's title is always set again, as it keeps no filters of its own.
        /// </summary>
        private void RefreshViews(bool bDirty)
        {
            IRepository repository = LoadedRepositories.SelectedRepository;
            if (!m_bClient)
            {
                // Client mode creates no bundles view, so it is not asked to reload.
                SharedEvents.RefreshBundlesView(CurrentFilters.Filters, repository, bDirty);
            }
            if (bDirty)
            {
                RepositoriesToRefresh.AddRepository(repository);
            }
            SharedEvents.SetBundles(true);
            SharedEvents.RefreshComponentsViews(CurrentFilters.Filters, repository, bDirty);
            SharedEvents.RefreshComponentsToolBar(CurrentFilters.Filters, repository, true);
        }

        /// <summary>
        /// After the selected repository changed: its counts and every view again.
        /// </summary>
        private void RefreshChangedRepository()
        {
            // The counts are shown first, so the summary reflects the change before the views
            // reload.
            ShowSelectedRepository();
            RefreshViews(true);
        }

        /// <summary>
        /// The selected repository's counts; in client mode, with no bundles view to set them, its
        /// bundles too.
        /// </summary>
        private void ShowSelectedRepository()
        {
            if (m_bClient)
            {
                // new List copies the bundles into a list of its own, so RepositoryContext.Bundles
                // can change without touching the repository's list. A selected repository is
                // needed here, since it is read without a null check.
                RepositoryContext.Bundles = new List<IBundle>(LoadedRepositories.SelectedRepository.Bundles);
            }
            SharedEvents.RefreshRepositorySummary(RepositorySummaries.SelectedRepositorySummary);
        }

        /// <summary>
        /// The repository is marked for refresh, so the bundles view reloads after the components
        /// view's bundle chooser has changed the selection.
        /// </summary>
        private void SharedEvents_OnBundlesTabClick()
        {
            RepositoriesToRefresh.AddRepository(LoadedRepositories.SelectedRepository);
            CurrentFilters.ToggleFilters();
        }

        private void SharedEvents_OnComponentsTabClick()
        {
            // The filters are toggled before the components view reloads, so it reloads with this
            // tab's filters. false lets it skip the reload when those filters are unchanged.
            CurrentFilters.ToggleFilters();
            SharedEvents.SetBundles(false);
            if (LoadedRepositories.SelectedRepository != null)
            {
                SharedEvents.RefreshComponentsViews(CurrentFilters.Filters, LoadedRepositories.SelectedRepository, false);
            }
        }

        private void SharedEvents_OnBundlesCountClick()
        {
            // Switches the visible tab through the controls, then does what a click on that tab
            // does.
            SharedEvents.SelectBundlesTab();
            SharedEvents_OnBundlesTabClick();
        }

        private void SharedEvents_OnComponentsCountClick()
        {
            SharedEvents.SelectComponentsTab();
            SharedEvents_OnComponentsTabClick();
        }

        private void SharedEvents_OnAddRepository()
        {
            string strPath = AskOpenFile(RepositoryFileFilter);
            if (strPath != null)
            {
                // Try turns a failed load into a shown message and a null result, so nothing is
                // added.
                IRepository repository = Try(() => LoadedRepositories.Load(strPath));
                if (repository != null)
                {
                    SharedEvents.RepositoryAdded(new ListItem(repository.Name, repository), true);
                }
            }
        }

        /// <summary>
        /// The navigation control then selects the first repository left; with none left the views
        /// are emptied.
        /// </summary>
        private void SharedEvents_OnRemoveRepository()
        {
            // When no repository is selected, this shows the no-repository message and returns
            // null, so nothing is removed.
            IRepository repository = GetSelectedRepository();
            if (repository == null)
            {
                return;
            }
            LoadedRepositories.Remove(repository);
            SharedEvents.RemoveRepositoryFromList();
            // The views are cleared here only when the last repository is gone.
            if (LoadedRepositories.Repositories.Count == 0)
            {
                // An empty repository stands in while the views reload, so they show nothing.
                LoadedRepositories.SelectedRepository = new Repository();
                RepositoryContext.ClearSelections();
                RepositoryContext.Bundles = new List<IBundle>();
                RefreshViews(true);
                LoadedRepositories.SelectedRepository = null;
                SharedEvents.ResetComponentsToolBar();
            }
        }

        private void SharedEvents_OnOpenRepositoryDetails()
        {
            IRepository repository = GetSelectedRepository();
            if (repository != null)
            {
                MessageBox.Show(RepositoryOperations.GetDetails(repository), "Repository Details");
            }
        }

        private void SharedEvents_OnOpenRepositoryCompare()
        {
            IRepository repository = GetSelectedRepository();
            if (repository != null)
            {
                MessageBox.Show(RepositoryOperations.GetComparison(repository, LoadedRepositories.Repositories), "Compare Repositories");
            }
        }

        private void SharedEvents_OnExportRepositoryXML()
        {
            IRepository repository = GetSelectedRepository();
            // The save dialog opens only when a repository is selected; a cancelled dialog gives
            // null and nothing is written.
            string strPath = repository == null ? null : AskSaveFile(RepositoryFileFilter);
            if (strPath != null)
            {
                // Try needs a result type, so the lambda returns true; that value is not used.
                Try(() => { Repository.Save(repository, strPath); return true; });
            }
        }

        private void SharedEvents_OnManageFilters()
        {
            ShowDialogBox("Manage Search Filters", new ManageSearchFiltersContent());
        }

        #endregion

        #region Bundle Actions

        private void SharedEvents_OnAddBundles()
        {
            // GetSelectedRepository has already told the user when none is selected. Otherwise the
            // chosen file is read without joining the loaded list.
            IRepository source = GetSelectedRepository() == null ? null : AskRepositoryFile();
            if (source != null)
            {
                BundleOperations.AddBundles(LoadedRepositories.SelectedRepository, source);
                RefreshChangedRepository();
            }
        }

        private void SharedEvents_OnRemoveBundles()
        {
            BundleOperations.RemoveBundles(LoadedRepositories.SelectedRepository, RepositoryContext.SelectedBundles);
            // The selection named the bundles just removed, so it is cleared before the views
            // reload.
            RepositoryContext.ClearSelections();
            RefreshChangedRepository();
        }

        private void SharedEvents_OnCloneBundles()
        {
            // Uses only the first selected bundle and needs at least one bundle to be selected.
            CloneBundleView view = new CloneBundleView(new CloneBundleViewModel(RepositoryContext.SelectedBundles[0])) { Owner = this };
            view.ShowDialog();
            // Refreshes only when the repository is now listed as changed, so a dialog that
            // changed nothing leaves the views as they are.
            if (ChangedRepositories.IsChangedRepository(LoadedRepositories.SelectedRepository))
            {
                RefreshChangedRepository();
            }
        }

        private void SharedEvents_OnCompareBundles()
        {
            MessageBox.Show(BundleOperations.CompareBundles(RepositoryContext.SelectedBundles, LoadedRepositories.SelectedRepository, LoadedRepositories.Repositories), "Compare Bundles");
        }

        /// <summary>
        /// Asks for a custom script, then for the ISO file, and writes the selected bundle into it.
        /// </summary>
        private void SharedEvents_OnExportBundles()
        {
            ExportData exportData = null;
            // Any result but true, from Cancel or from closing the box, ends the export before a
            // file is asked for.
            if (ShowDialogBox("Export Bundle", new IncludeCustomScriptForISO(ref exportData)) != true)
            {
                return;
            }
            string strPath = AskSaveFile("ISO image (*.iso)|*.iso");
            if (strPath != null)
            {
                // Read on the window's thread before the work starts; the worker then uses this
                // captured bundle.
                IBundle bundle = RepositoryContext.SelectedBundles[0];
                RunWithProgress("Exporting " + bundle.Name + "...", 0, report => BundleOperations.ExportIso(LoadedRepositories.SelectedRepository, bundle, exportData, strPath));
            }
        }

        private void SharedEvents_OnBundleProperties()
        {
            ShowBundleProperties(RepositoryContext.SelectedBundles[0].ID);
        }

        private void ShowBundleProperties(string strBundleId)
        {
            // First throws when no bundle of the selected repository has that ID.
            IBundle bundle = LoadedRepositories.SelectedRepository.Bundles.First(b => b.ID == strBundleId);
            new BundlePropertiesDialogView(new BundlePropertiesDialogViewModel(bundle)) { Owner = this }.ShowDialog();
        }

        #endregion

        #region Component Actions

        private void SharedEvents_OnAddComponents()
        {
            IRepository source = GetSelectedRepository() == null ? null : AskRepositoryFile();
            if (source != null)
            {
                // Every component of the chosen file is added, not a selection of them.
                ComponentOperations.AddComponents(LoadedRepositories.SelectedRepository, source.Components);
                RefreshChangedRepository();
            }
        }

        private void SharedEvents_OnRemoveComponents()
        {
            ComponentOperations.RemoveComponents(LoadedRepositories.SelectedRepository, RepositoryContext.SelectedComponents);
            // Both the selected IDs and the select-all flag refer to components just removed, so
            // both are reset.
            RepositoryContext.SelectedComponentIds.Clear();
            RepositoryContext.AllComponentsSelected = false;
            RefreshChangedRepository();
        }

        /// <summary>
        /// Fetches the selected components' files, counting them in a progress dialog, and says
        /// where they went and which could not be fetched.
        /// </summary>
        private void SharedEvents_OnDownloadComponents()
        {
            List<IComponent> components = RepositoryContext.SelectedComponents;
            List<string> failures = new List<string>();
            // The total is the component count, so each report moves the bar by one component. The
            // lambda replaces failures with whatever list the library returns.
            RunWithProgress("Downloading components...", components.Count,
                report => failures = ComponentOperations.DownloadComponents(LoadedRepositories.SelectedRepository, components, ComponentOperations.DownloadFolder, report));
            // For example, 5 selected components and 2 failures give "3 of 5 components were
            // downloaded to …", followed by the two failure lines.
            string strMessage = string.Format("{0} of {1} components were downloaded to {2}.", components.Count - failures.Count, components.Count, ComponentOperations.DownloadFolder);
            if (failures.Count > 0)
            {
                strMessage += Environment.NewLine + string.Join(Environment.NewLine, failures);
            }
            MessageBox.Show(strMessage, "Download Components");
        }

        private void SharedEvents_OnExportComponents()
        {
            string strPath = AskSaveFile(RepositoryFileFilter);
            if (strPath != null)
            {
                Try(() => { ComponentOperations.ExportComponents(LoadedRepositories.SelectedRepository, RepositoryContext.SelectedComponents, strPath); return true; });
            }
        }

        private void SharedEvents_OnComponentProperties()
        {
            // Components are looked up by file name, the same key the components grid passes on a
            // double-click.
            ShowComponentProperties(RepositoryContext.SelectedComponents[0].FileName);
        }

        private void ShowComponentProperties(string strFileName)
        {
            IComponent component = LoadedRepositories.SelectedRepository.Components.First(c => c.FileName == strFileName);
            MessageBox.Show(ComponentOperations.GetComponentProperties(component), "Component Properties");
        }

        #endregion

        #region Helpers

        /// <summary>
        /// The selected repository, or null after saying that none is loaded.
        /// </summary>
        private IRepository GetSelectedRepository()
        {
            if (LoadedRepositories.SelectedRepository == null)
            {
                MessageBox.Show("No repository is loaded.", "Repository");
            }
            // Returns null in the no-repository case as well, so callers still test the result.
            return LoadedRepositories.SelectedRepository;
        }

        private bool? ShowDialogBox(string strTitle, DialogContentBase content)
        {
            DialogBox dialog = new DialogBox { Title = strTitle, Owner = this, MainContent = content };
            // Ties the content's ContentCompleted event to the dialog, letting the content end the
            // dialog it sits in; the result of ShowDialog is returned as is.
            content.ContentCompleted += new EventHandler<ContentCompletedEventArgs>(dialog.OnContentCompleted);
            return dialog.ShowDialog();
        }

        private string AskOpenFile(string strFilter)
        {
            OpenFileDialog dialog = new OpenFileDialog { Filter = strFilter };
            // Only an explicit true from the dialog gives a path; a cancel gives null, which every
            // caller treats as stop.
            return dialog.ShowDialog(this) == true ? dialog.FileName : null;
        }

        private string AskSaveFile(string strFilter)
        {
            SaveFileDialog dialog = new SaveFileDialog { Filter = strFilter };
            return dialog.ShowDialog(this) == true ? dialog.FileName : null;
        }

        /// <summary>
        /// A repository file chosen by the user, read but not loaded.
        /// </summary>
        private IRepository AskRepositoryFile()
        {
            string strPath = AskOpenFile(RepositoryFileFilter);
            // Read, unlike Load, leaves the file's repository out of the loaded list; it serves
            // only as a source to add from.
            return strPath == null ? null : Try(() => LoadedRepositories.Read(strPath));
        }

        /// <summary>
        /// Runs the work, showing its failure; the default value on failure.
        /// </summary>
        private T Try<T>(Func<T> work)
        {
            // Catches every exception, so callers test for default(T): null for a repository, or
            // false for the bool the export lambdas return.
            try
            {
                return work();
            }
            catch (Exception ex)
            {
                ShowFailure(ex);
                return default(T);
            }
        }

        private void ShowFailure(Exception ex)
        {
            // Logged before the box is shown, because the box blocks until the user closes it.
            Utilities.Logger.WriteLine(ex.Message);
            MessageBox.Show(ex.Message, "Failure", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Runs the work off the window's thread while a progress dialog shows how many of
        /// iTotal steps are done (a moving bar when iTotal is 0); a failure is shown afterwards.
        /// </summary>
        private void RunWithProgress(string strText, int iTotal, Action<Action<int>> work)
        {
            // With iTotal 0 the bar shows activity without a percentage.
            ProgressDialog progress = new ProgressDialog { Owner = this, Text = strText, IsIndeterminate = iTotal == 0 };
            Exception failure = null;
            bool bDone = false;
            // The window stays open until the work has ended.
            progress.Closing += (sender, e) => e.Cancel = !bDone;
            // The work calls report from the pool thread, and BeginInvoke queues the update on the
            // window's thread without waiting. The percentage uses integer maths: 3 done of 8
            // gives 300 / 8 = 37.
            Action<int> report = done => Dispatcher.BeginInvoke(new Action(() =>
            {
                progress.Value = done * 100 / iTotal;
                progress.Text = string.Format("{0} of {1} done", done, iTotal);
            }));
            // Starting the work on Loaded means the dialog is already up by the time the work may
            // close it.
            progress.Loaded += (sender, e) => Task.Run(() =>
            {
                try
                {
                    work(report);
                }
                catch (Exception ex)
                {
                    // Kept instead of thrown, since an exception on the pool thread would not
                    // reach this method's caller; it is shown once the dialog has closed.
                    failure = ex;
                }
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // bDone is set before Close, so the Closing handler lets this close through;
                    // both run on the window's thread.
                    bDone = true;
                    progress.Close(true);
                }));
            });
            // ShowDialog blocks until the work closes the dialog, so the code after it, and the
            // caller, see every value the work assigned.
            progress.ShowDialog();
            if (failure != null)
            {
                ShowFailure(failure);
            }
        }

        #endregion
    }
}
