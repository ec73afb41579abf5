namespace QuabeDor.Dialogs
{
    using System.Windows;
    using QuabeDor.Dialog.Dialogs;

    /// <summary>
    /// Interaction logic for CloneBundleView.xaml
    /// </summary>
    public partial class CloneBundleView : Window
    {
        public CloneBundleView(CloneBundleViewModel vm)
        {
            InitializeComponent();
            // The view model is the binding source; Clone runs its command, and its close request
            // closes the window.
            DataContext = vm;
            btnClone.Command = vm.CloneCommand();
            vm.RequestClose += (sender, e) => Close();
        }
    }
}
