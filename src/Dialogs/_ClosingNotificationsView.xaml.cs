namespace QuabeDor.Dialogs
{
    using System;
    using System.Windows;

    public partial class ClosingNotificationsView : Window
    {
        public ClosingNotificationsView(ClosingNotificationsViewModel vm)
        {
            InitializeComponent();

            // One handler serves both exit and cancel; the bool passed in becomes the dialog
            // result before the window closes.
            Action<bool> resultAction = new Action<bool>(b =>
            {
                this.DialogResult = b;
                this.Close();
            });

            vm.RequestExitAction = resultAction;
            vm.RequestCancelAction = resultAction;

            DataContext = vm;
        }
    }
}
