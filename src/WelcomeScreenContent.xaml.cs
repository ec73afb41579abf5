/*
 * Runs the welcome step. On load it reads the auto-import setting into its checkbox and starts a
 * ConnectionPing, whose result either enables that checkbox or shows a connection-failure dialog.
 * The Details button in that dialog runs a full connection check, which can open a network
 * credentials dialog when access is refused. The import button saves the auto-import and
 * do-not-show choices through Utility and completes the content with true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuabeDor.Dialog;
using Utilities;
using RepositoryManager.Utilities;
using Interfaces.Applications;

namespace QuabeDor
{
    public partial class WelcomeScreenContent : DialogContentBase
    {
        private ConnectionPing _pingConnection;
        public WelcomeScreenContent()
        {
            InitializeComponent();
            // Makes the control its own binding source so XAML can bind to the command properties
            // below; each getter returns a new command instance.
            DataContext = this;
        }

        public ICommand SetShowWelcomeScreenCommand
        {
            get { return new RepositoryManager.Commands.SetShowWelcomeScreenCommand(); }
        }

        public ICommand SetAutoImportCommand
        {
            get { return new RepositoryManager.Commands.SetAutoImportCommand(); }
        }

        /// <summary>
        /// A failure reading the auto-import setting is logged and the ping still starts; the
        /// checkbox then keeps its XAML state.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                uiAutoimportCheck.IsChecked = Utility.CheckAutoFtp();
            }
            catch (Exception el) { Logger.WriteLine(el.Message); }

            _pingConnection = new ConnectionPing();
            _pingConnection.PingCompleted += new PingCompletedDelegate(pingConnection_PingCompleted);
            _pingConnection.Start();
        }

        private void pingConnection_PingCompleted(bool bResult, string strError)
        {
            try
            {
                // The update is posted with Dispatcher.BeginInvoke so that it runs on the
                // control's UI thread, whatever thread raised PingCompleted. strError is not used,
                // and any exception from posting is ignored.
                Dispatcher.BeginInvoke(new Action<bool>(this.SetAutoImport), new object[] { bResult });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A successful ping enables the auto-import checkbox. A failed one leaves its enabled
        /// state unchanged and opens the modal failure alert.
        /// </summary>
        private void SetAutoImport(bool bEnable)
        {
            if (bEnable)
            {
                uiAutoimportCheck.IsEnabled = true;
            }
            else
            {
                
                string strErrorMessage = "An Internet Connection is Not Available.";
                ShowConnectionErrorAlert(strErrorMessage);
            }
        }

        /// <summary>
        /// bShowErrorMsg controls how much is reported: a failed check is always shown, but the
        /// success notice and unexpected exceptions appear only when it is true.
        /// UnauthorizedAccessException shows its message and then opens the credentials dialog with
        /// that same message.
        /// </summary>
        private void CheckConnectionError(bool bShowErrorMsg)
        {
            string strError = "";
            try
            {
                if (!Utility.CheckConnection(ref strError))
                {
                    System.Windows.MessageBox.Show(strError, "Connection Failure", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    if (bShowErrorMsg)
                    {
                        System.Windows.MessageBox.Show("The connection is available.", "Connection", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
            }
            catch (UnauthorizedAccessException ea)
            { 
                System.Windows.MessageBox.Show(ea.Message, "Connection Failure", MessageBoxButton.OK, MessageBoxImage.Information);
                ShowNetworkCredentialsDialog(ea.Message);
            }
            catch (Exception e)
            {
                if (bShowErrorMsg == true)
                {
                    System.Windows.MessageBox.Show(e.Message, "Connection Failure", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
        }

        private void ShowConnectionErrorAlert(string msg)
        {
            // Builds the alert in code: Failure state, the message inside an AlertContentControl,
            // and a footer with Details placed before OK. ShowDialog blocks until OK closes the
            // alert, while Details can run any number of times without closing it.
            DialogBox connectionErrorAlertDialog = new DialogBox();
            connectionErrorAlertDialog.Title = "Internet Connection Failure!";
            connectionErrorAlertDialog.State = DialogBox.States.Failure;
            AlertContentControl errorContent = new AlertContentControl();
            errorContent.Content = msg;
            connectionErrorAlertDialog.MainContent = errorContent;
            Button okButton = new Button() { Content = "OK" };
            okButton.IsDefault = true;
            okButton.Click += (sender, rea) =>
            {
                // Passes the clicked button so CloseParentDialog can find the window that hosts
                // it.
                this.Dispatcher.Invoke(new Action<DependencyObject>(CloseParentDialog), sender as DependencyObject);
            };
            Button detailsButton = new Button() { Content = "Details" };
            detailsButton.Click += (sender, rea) =>
            {
                this.Dispatcher.Invoke(new Action<bool>(CheckConnectionError), true);
            };
            StackPanel sp = new StackPanel() { Orientation = Orientation.Horizontal };
            sp.Children.Add(detailsButton);
            sp.Children.Add(okButton);
            connectionErrorAlertDialog.FooterContent = sp;
            connectionErrorAlertDialog.ShowDialog();
        }

        /// <summary>
        /// Does nothing for a null requestor or when the hosting window is not a DialogBox;
        /// otherwise closes that window with DialogResult true.
        /// </summary>
        private void CloseParentDialog(DependencyObject requestor)
        {
            if (requestor == null)
            {
                return;
            }
            DialogBox parentPopUp = Window.GetWindow(requestor) as DialogBox;

            if (parentPopUp != null)
            {
                parentPopUp.DialogResult = true;
                parentPopUp.Close();
            }
        }

        private bool ShowNetworkCredentialsDialog(string msg)
        {
            DialogBox networkCredentialsDialog = new DialogBox();
            networkCredentialsDialog.Title = "Network Credentials";
            // NoFooter is used because NetworkCredentialsContent supplies its own OK and Cancel
            // buttons. Its completion event is routed to the dialog's OnContentCompleted, which
            // sets the result and closes the window.
            networkCredentialsDialog.State = DialogBox.States.NoFooter;

            NetworkCredentialsContent ncc = new NetworkCredentialsContent(msg);
            ncc.ContentCompleted += new EventHandler<ContentCompletedEventArgs>(networkCredentialsDialog.OnContentCompleted);
            networkCredentialsDialog.MainContent = ncc;
            bool? result = networkCredentialsDialog.ShowDialog();
            // A null dialog result is reported as false, so callers always get a plain bool.
            if (result == null)
                return false;
            else
                return (bool)result;
        }
        /// <summary>
        /// Each setting is saved in its own try block, so a failure writing one is logged without
        /// skipping the other; a null IsChecked counts as false.
        /// </summary>
        private void SetOptions()
        {
            try
            {
                bool autoCheck = uiAutoimportCheck.IsChecked.HasValue ? uiAutoimportCheck.IsChecked.Value : false;

                if (autoCheck)
                {
                    Utility.SetAutoFtp(true);
                }
                else
                {
                    Utility.SetAutoFtp(false);
                }

                
            }
            catch (Exception ei) { Logger.WriteLine(ei.Message); }

            try
            {
                bool doNotShowCheck = uiDoNotShowCheck.IsChecked.HasValue ? uiDoNotShowCheck.IsChecked.Value : false;
                if (doNotShowCheck)
                {
                    Utility.SetDoNotShow(true);
                }
                else
                {
                    Utility.SetDoNotShow(false);
                }

            }
            catch (Exception ei) { Logger.WriteLine(ei.Message); }
        }

        private void uiImportRepoButton_Click(object sender, RoutedEventArgs e)
        {
            // Options are saved before completion is signalled.
            SetOptions();

            OnContentCompleted(true);
        }
    }

}
