using System.Windows;
using System.Windows.Controls;

namespace QuabeDor.Primitives
{
    /// <summary>
    /// A button drawn as a link; its look comes from Themes/Generic.xaml.
    /// </summary>
    public class HyperlinkButton : Button
    {
        static HyperlinkButton()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(HyperlinkButton), new FrameworkPropertyMetadata(typeof(HyperlinkButton)));
        }
    }
}
