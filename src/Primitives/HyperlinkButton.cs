using System.Windows;
using System.Windows.Controls;

namespace QuabeDor.Primitives
{
    /// <summary>
    /// A button drawn as a link; its look comes from Themes/Generic.xaml.
    /// </summary>
    public class HyperlinkButton : Button
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(HyperlinkButton));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        static HyperlinkButton()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(HyperlinkButton), new FrameworkPropertyMetadata(typeof(HyperlinkButton)));
        }
    }
}
