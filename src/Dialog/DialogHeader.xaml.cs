/*
 * Backs a header user control whose Title dependency property shows the literal text "Title" until
 * a caller or binding sets it.
 */
using System.Windows;
using System.Windows.Controls;

namespace QuabeDor.Dialog
{
    /// <summary>
    /// Interaction logic for DialogHeader.xaml
    /// </summary>
    public partial class DialogHeader : UserControl
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(DialogHeader), new FrameworkPropertyMetadata("Title"));

        public string Title { get { return (string)GetValue(TitleProperty); } set { SetValue(TitleProperty, value); } }

        public DialogHeader() { InitializeComponent(); }
    }
}
