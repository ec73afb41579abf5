namespace QuabeDor
{
    using System.Windows;
    using System.Windows.Controls;

    using RepositoryManager.Utilities;

    /// <summary>
    /// Interaction logic for ComponentsActionButtonsControl.xaml
    /// </summary>
    public partial class ComponentsActionButtonsControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentsActionButtonsControl"/> class.
        /// </summary>
        public ComponentsActionButtonsControl()
        {
            this.InitializeComponent();
            // Subscribes to the static SharedEvents event, which keeps this control referenced
            // after it is removed from the tree; the call must come after InitializeComponent so
            // the buttons exist when the first request arrives.
            SharedEvents.OnEnableComponentsButtons += new ButtonStateChangedDelegate(this.SharedEvents_OnEnableComponentsButtons);
        }

        /// <summary>
        /// Raised when the Component control wants the buttons set.
        /// </summary>
        /// <param name="iState">
        /// The button state.
        /// </param>
        private void SharedEvents_OnEnableComponentsButtons(int iState)
        {
            // iState is a bit mask of SharedEvents.ComponentButtons flags; every button set here
            // is recomputed on each call, so a state of 0 disables all five, and any flag not
            // given turns its button off.
            if ((iState & (int)SharedEvents.ComponentButtons.Add) > 0)
            {
                this.uiAddButton.IsEnabled = true;
            }
            else
            {
                this.uiAddButton.IsEnabled = false;
            }

            if ((iState & (int)SharedEvents.ComponentButtons.Remove) > 0)
            {
                this.uiRemoveButton.IsEnabled = true;
            }
            else
            {
                this.uiRemoveButton.IsEnabled = false;
            }

            if ((iState & (int)SharedEvents.ComponentButtons.Export) > 0)
            {
                this.uiExportButton.IsEnabled = true;
            }
            else
            {
                this.uiExportButton.IsEnabled = false;
            }

            if ((iState & (int)SharedEvents.ComponentButtons.Properties) > 0)
            {
                this.uiPropertiesButton.IsEnabled = true;
            }
            else
            {
                this.uiPropertiesButton.IsEnabled = false;
            }

            // Download is checked last, but its button sits third in the XAML; the checks do not
            // depend on each other, so their order has no effect.
            if ((iState & (int)SharedEvents.ComponentButtons.Download) > 0)
            {
                this.uiDownloadButton.IsEnabled = true;
            }
            else
            {
                this.uiDownloadButton.IsEnabled = false;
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
            // The click only forwards the request to SharedEvents; it relies on the last enable
            // mask to keep the button off while the action does not apply.
            SharedEvents.AddComponents();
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
            SharedEvents.RemoveComponents();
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
            SharedEvents.ComponentProperties();
        }

        /// <summary>
        /// Raises the Export Components button clicked event.
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="e">
        /// The event data.
        /// </param>
        private void uiExportButton_Click(object sender, RoutedEventArgs e)
        {
            SharedEvents.ExportComponents();
        }

        /// <summary>
        /// Raises the Download Components button clicked event.
        /// </summary>
        /// <param name="sender">
        /// The event sender.
        /// </param>
        /// <param name="e">
        /// The event data.
        /// </param>
        private void uiDownloadButton_Click(object sender, RoutedEventArgs e)
        {
            SharedEvents.DownloadComponents();
        }
    }
}
