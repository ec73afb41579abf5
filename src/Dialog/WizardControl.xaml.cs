using System.Windows;
using System.Windows.Controls;

namespace QuabeDor.Dialog
{
    /// <summary>
    /// UserControl code behind
    /// </summary>
    public partial class WizardControl : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public WizardControl()
        {
            // Loads the XAML, which holds only an empty TabControl named uiWizardTabControl.
            InitializeComponent();
        }
    }
}
