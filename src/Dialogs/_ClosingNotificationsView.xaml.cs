/*
 * Window that hosts ClosingNotificationsViewModel and turns its Cancel or Exit callback into the
 * window's DialogResult before closing.
 */
namespace QuabeDor.Dialogs
{
    using System;
    using System.Windows;

    public partial class ClosingNotificationsView : Window
    {
        public ClosingNotificationsView(ClosingNotificationsViewModel vm)
        {
            InitializeComponent();

            // Both actions share this callback; the value they pass, true for Cancel and false for
            // Exit, becomes DialogResult.
            Action<bool> resultAction = new Action<bool>(b =>
            {
                this.DialogResult = b;
                this.Close();
            });

            vm.RequestExitAction = resultAction;
            vm.RequestCancelAction = resultAction;
            // Closing by the title bar sets no result yet, and counts as Cancel.
            Closing += (sender, e) =>
            {
                if (DialogResult == null)
                    DialogResult = true;
            };

            DataContext = vm;
        }
    }
}
