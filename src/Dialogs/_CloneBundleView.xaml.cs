namespace QuabeDor.Dialogs
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for CloneBundleView.xaml
    /// </summary>
    public partial class CloneBundleView : Window
    {
        public CloneBundleView()
        {
            // This window sets no DataContext of its own.
            InitializeComponent();
        }
    }
}
