namespace QuabeDor
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for HeaderGridControl.xaml
    /// </summary>
    public partial class HeaderGridControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HeaderGridControl"/> class.
        /// </summary>
        public HeaderGridControl()
        {
            // Builds the header grid, border, logo, dividers and label declared in the XAML; none
            // of them can be reached before this call.
            this.InitializeComponent();
        }
    }
}
