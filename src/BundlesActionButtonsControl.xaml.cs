namespace QuabeDor
{
    using System.Windows;
    using System.Windows.Controls;

    using RepositoryManager.Utilities;

    /// <summary>
    /// Interaction logic for BundlesActionButtonsControl.xaml
    /// </summary>
    public partial class BundlesActionButtonsControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BundlesActionButtonsControl"/> class.
        /// </summary>
        public BundlesActionButtonsControl()
        {
            // Must run before the subscription below, because the handler writes to uiAddButton
            // and the other named buttons, which stay null until InitializeComponent has created
            // them.
            this.InitializeComponent();
            // SharedEvents is static, so this subscription keeps the control alive and reachable
            // for as long as the event holds it; every instance created adds one more handler, and
            // each one updates its own buttons on every request.
            SharedEvents.OnEnableBundlesButtons += new ButtonStateChangedDelegate(this.SharedEvents_OnEnableBundlesButtons);
        }

        /// <summary>
        /// Raised when a window requests that the buttons for bundles be enabled.
        /// </summary>
        /// <param name="iState">
        /// The button state.
        /// </param>
        private void SharedEvents_OnEnableBundlesButtons(int iState)
        {
            // iState is a bit mask of SharedEvents.BundleButtons flags, tested one flag at a time,
            // so several buttons can be switched on in one call. A state of 0 disables all six
            // buttons, and bits that match no flag are ignored.
            if ((iState & (int)SharedEvents.BundleButtons.Add) > 0)
            {
                this.uiAddButton.IsEnabled = true;
            }
            else
            {
                this.uiAddButton.IsEnabled = false;
            }

            // Each button is set on every call, so any flag left out of iState turns its button
            // off rather than leaving it as it was.
            if ((iState & (int)SharedEvents.BundleButtons.Remove) > 0)
            {
                this.uiRemoveButton.IsEnabled = true;
            }
            else
            {
                this.uiRemoveButton.IsEnabled = false;
            }

            // The checks are independent of each other, so their order does not matter; the
            // sequence follows the enum, not the order of the buttons in the XAML.
            if ((iState & (int)SharedEvents.BundleButtons.Clone) > 0)
            {
                this.uiCloneButton.IsEnabled = true;
            }
            else
            {
                this.uiCloneButton.IsEnabled = false;
            }

            if ((iState & (int)SharedEvents.BundleButtons.Compare) > 0)
            {
                this.uiCompareButton.IsEnabled = true;
            }
            else
            {
                this.uiCompareButton.IsEnabled = false;
            }

            if ((iState & (int)SharedEvents.BundleButtons.Export) > 0)
            {
                this.uiExportButton.IsEnabled = true;
            }
            else
            {
                this.uiExportButton.IsEnabled = false;
            }

            // Testing with "> 0" assumes each flag has a single bit that is not the sign bit; a
            // flag using the sign bit would make the masked result negative, and the button would
            // stay disabled.
            if ((iState & (int)SharedEvents.BundleButtons.Properties) > 0)
            {
                this.uiPropertiesButton.IsEnabled = true;
            }
            else
            {
                this.uiPropertiesButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Raises the add button clicked event.
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="e">
        /// The event data.
        /// </param>
        private void uiAddButton_Click(object sender, RoutedEventArgs e)
        {
            // The click only forwards the request to SharedEvents; this control never checks
            // whether the action applies, and relies on the enable mask to stop clicks while the
            // button is off.
            SharedEvents.AddBundles();
        }

        /// <summary>
        /// Raises the remove button clicked event.
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="e">
        /// The event data.
        /// </param>
        private void uiRemoveButton_Click(object sender, RoutedEventArgs e)
        {
            SharedEvents.RemoveBundles();
        }

        /// <summary>
        /// Raises the clone button clicked event.
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="e">
        /// The event data.
        /// </param>
        private void uiCloneButton_Click(object sender, RoutedEventArgs e)
        {
            SharedEvents.CloneBundles();
        }

        /// <summary>
        /// Raises the export button clicked event.
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="e">
        /// The event data.
        /// </param>
        private void uiExportButton_Click(object sender, RoutedEventArgs e)
        {
            SharedEvents.ExportBundles();
        }

        /// <summary>
        /// Raises the properties button clicked event.
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="e">
        /// The event data.
        /// </param>
        private void uiPropertiesButton_Click(object sender, RoutedEventArgs e)
        {
            SharedEvents.BundleProperties();
        }

        /// <summary>
        /// Raises the compare button clicked event.
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="e">
        /// The event data.
        /// </param>
        private void uiCompareButton_Click(object sender, RoutedEventArgs e)
        {
            SharedEvents.CompareBundles();
        }
    }
}
