/*
 * Provides the modal window that hosts dialog content. Callers set State, MainContent and
 * FooterContent and show the window; content then signals completion with a
 * ContentCompletedEventArgs whose Result becomes the window's DialogResult.
 */
using System.Windows;
using System.Windows.Controls;

namespace QuabeDor.Dialog
{
    public partial class DialogBox : Window
    {
        public static readonly DependencyProperty StateProperty = DependencyProperty.Register("State", typeof(States), typeof(DialogBox), new FrameworkPropertyMetadata(States.Normal));
        public static readonly DependencyProperty MainContentProperty = DependencyProperty.Register("MainContent", typeof(object), typeof(DialogBox));
        public static readonly DependencyProperty FooterContentProperty = DependencyProperty.Register("FooterContent", typeof(object), typeof(DialogBox));

        public enum States { Normal, Information, Caution, Failure, Success, NoHeader, NoFooter, NoHeaderOrFooter };

        public States State { get { return (States)GetValue(StateProperty); } set { SetValue(StateProperty, value); } }
        public object MainContent { get { return GetValue(MainContentProperty); } set { SetValue(MainContentProperty, value); } }
        public object FooterContent { get { return GetValue(FooterContentProperty); } set { SetValue(FooterContentProperty, value); } }

        public DialogBox() { InitializeComponent(); }

        /// <summary>
        /// Matches EventHandler&lt;ContentCompletedEventArgs&gt;, so it can be subscribed directly
        /// to a content control's completion event. Setting DialogResult is only allowed on a
        /// window opened with ShowDialog, and that value is what ShowDialog returns.
        /// </summary>
        public virtual void OnContentCompleted(object sender, ContentCompletedEventArgs ccea)
        {
            DialogResult = ccea.Result;
            Close();
        }
    }

    public class ContentCompletedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Nullable so content can report accept, reject or no decision; the value is fixed at
        /// construction.
        /// </summary>
        public bool? Result { get; private set; }
        public ContentCompletedEventArgs(bool? result) { Result = result; }
    }
}
