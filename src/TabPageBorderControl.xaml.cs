/*
 * Code-behind for a border control that only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace QuabeDor
{
    public partial class TabPageBorderControl : UserControl
    {
        public TabPageBorderControl()
        {
            InitializeComponent();
        }
    }
}
