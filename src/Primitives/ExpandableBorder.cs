/*
 * Collapses a border whenever its IsExpanded dependency property turns false and makes it visible
 * again when it turns true.
 */
using System.Windows;
using System.Windows.Controls;

namespace QuabeDor.Primitives
{
    /// <summary>
    /// A border that collapses while IsExpanded is false.
    /// </summary>
    public class ExpandableBorder : Border
    {
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof(bool), typeof(ExpandableBorder), new PropertyMetadata(true, OnIsExpandedChanged));

        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        /// <summary>
        /// WPF calls this only when the value changes, so the default true never runs it and the
        /// border keeps its initial Visibility.
        /// </summary>
        private static void OnIsExpandedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ExpandableBorder)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
