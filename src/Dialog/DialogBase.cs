/*
 * Defines a lookless WPF control that carries a dialog's title, header, main and footer content
 * and a visual state as dependency properties, so a theme template can bind to them. Its State
 * reuses the DialogBox.States enum and defaults to Normal; the other properties have no default
 * value.
 */
using System.Windows;
using System.Windows.Controls;

namespace QuabeDor.Dialog
{
    public class DialogBase : Control
    {
        /// <summary>
        /// Registered with DialogBase as owner, so this property is separate from
        /// DialogBox.StateProperty even though both share the name and the enum type.
        /// </summary>
        public static readonly DependencyProperty StateProperty = DependencyProperty.Register("State", typeof(DialogBox.States), typeof(DialogBase), new FrameworkPropertyMetadata(DialogBox.States.Normal));
        public static readonly DependencyProperty HeaderContentProperty = DependencyProperty.Register("HeaderContent", typeof(object), typeof(DialogBase));
        public static readonly DependencyProperty MainContentProperty = DependencyProperty.Register("MainContent", typeof(object), typeof(DialogBase));
        public static readonly DependencyProperty FooterContentProperty = DependencyProperty.Register("FooterContent", typeof(object), typeof(DialogBase));
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(DialogBase));

        public DialogBox.States State { get { return (DialogBox.States)GetValue(StateProperty); } set { SetValue(StateProperty, value); } }
        public object HeaderContent { get { return GetValue(HeaderContentProperty); } set { SetValue(HeaderContentProperty, value); } }
        public object MainContent { get { return GetValue(MainContentProperty); } set { SetValue(MainContentProperty, value); } }
        public object FooterContent { get { return GetValue(FooterContentProperty); } set { SetValue(FooterContentProperty, value); } }
        public string Title { get { return (string)GetValue(TitleProperty); } set { SetValue(TitleProperty, value); } }

        static DialogBase()
        {
            // Points the default style key at this type, so WPF looks up a style keyed by
            // DialogBase in the theme resources; without such a style the control has no template
            // to render.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DialogBase), new FrameworkPropertyMetadata(typeof(DialogBase)));
        }
    }
}
