/*
 * A user control with no logic of its own: its constructor only builds the content defined in its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace QuabeDor
{
    /// <summary>
    /// Interaction logic for clientheadergridcontrol.xaml
    /// </summary>
    public partial class ClientHeaderGridControl : UserControl
    {
        public ClientHeaderGridControl()
        {
            InitializeComponent();
        }
    }
}
