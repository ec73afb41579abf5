/*
 * Dialog content control with an AlertState dependency property, Caution by default, that its
 * style or template can use to show the kind of alert.
 */
namespace QuabeDor.Dialog
{
    using System.Windows;

    public class AlertContentControl : DialogContentBase
    {
        public static readonly DependencyProperty AlertStateProperty;
        static AlertContentControl()
        {
            // Registered once in the static constructor; the metadata default applies whenever no
            // value has been set.
            AlertStateProperty = DependencyProperty.Register("AlertState",
                                                                typeof(DialogBox.States),
                                                                typeof(AlertContentControl),
                                                                new FrameworkPropertyMetadata(DialogBox.States.Caution));

            // Makes WPF look up the default style keyed by this type rather than the base type's
            // style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(AlertContentControl), new FrameworkPropertyMetadata(typeof(AlertContentControl)));
        }

        public DialogBox.States AlertState
        {
            get { return (DialogBox.States)GetValue(AlertStateProperty); }
            set { SetValue(AlertStateProperty, value); }
        }
    }
}
