/*
 * Window for the bundle properties view model: it binds to the model and closes when the model
 * raises RequestClose, for example through CloseCommand.
 */
namespace QuabeDor.Dialogs
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for BundlePropertiesDialogView.xaml
    /// </summary>
    public partial class BundlePropertiesDialogView : Window
    {
        public BundlePropertiesDialogView(BundlePropertiesDialogViewModel vm)
        {
            InitializeComponent();
            this.DataContext = vm;
            vm.RequestClose += (sender, e) => Close();
        }
    }
}
