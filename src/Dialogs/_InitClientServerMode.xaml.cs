/*
 * Startup window for choosing client or server mode. It preselects the stored mode, saves the
 * chosen mode and closes on OK, and ends the process on Cancel.
 */
namespace QuabeDor.Dialogs
{
    using System.Windows;
    using RepositoryManager.Utilities;

    /// <summary>
    /// Interaction logic for InitClientServerMode.xaml
    /// </summary>
    public partial class InitClientServerMode : Window
    {
        private bool? isClient = null;

        public bool IsClient 
        {
            // False while nothing has been stored or the stored value is null.
            get { return isClient.HasValue && isClient.Value; }
            set {  isClient = value; }
        }

        public InitClientServerMode()
        {
            InitializeComponent();

            rbtClientMode.IsChecked = Utility.IsInitClientMode();
            rbtServerMode.IsChecked = !rbtClientMode.IsChecked;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            isClient = rbtClientMode.IsChecked;
            // Skipped when the radio button's IsChecked is null, which leaves the stored mode
            // unchanged.
            if (isClient != null)
            {
                Utility.SetInitClientMode(isClient.Value);
            }
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Ends the whole process with exit code 0 instead of just closing the window.
            System.Environment.Exit(0);
        }       

        
    }
}
