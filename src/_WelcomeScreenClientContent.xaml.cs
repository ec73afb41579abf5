/*
 * Welcome-screen content for client mode where the user sets the auto-import and do-not-show
 * options and then goes on to import a repository. On load it reads the auto-import setting into
 * its check box and starts a ConnectionPing. When the ping completes, the result is queued to the
 * UI thread: success enables the check box, and failure opens an alert whose Details button runs a
 * connection check with messages. The import button writes both check boxes to settings and then
 * raises ContentCompleted with true for the host.
 */
namespace QuabeDor
{
    using System;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;
    using QuabeDor.Dialog;
    using RepositoryManager.Commands;
    using RepositoryManager.Utilities;
    using Utilities;
    using System.Windows;

    /// <summary>
	/// Interaction logic for WelcomeScreenClientContent.xaml
	/// </summary>
	public partial class WelcomeScreenClientContent : DialogContentBase
    {
        private ConnectionPing _pingConnection;

		public WelcomeScreenClientContent()
		{
            this.InitializeComponent();
            // The control is its own binding source, so the XAML can bind to the command
            // properties below.
            this.DataContext = this;
		}

        #region Commands
        /// <summary>
        /// Each read returns a new command instance.
        /// </summary>
        public ICommand SetShowWelcomeScreenCommand
        {
            get
            {
                return new SetShowWelcomeScreenCommand();
            }
        }

        public ICommand SetAutoImportCommand
        {
            get
            {
                return new SetAutoImportCommand();
            }
        }
        #endregion

        #region Private Methods

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                //set auto import check box
                uiAutoimportCheck.IsChecked = Utility.CheckAutoFtp();
            }
            catch (Exception ex)
            {
                // A failure reading the setting is only logged; the check box keeps the state it
                // has from the XAML.
                Logger.WriteLine(ex.Message);
            }

            _pingConnection = new ConnectionPing();
            _pingConnection.PingCompleted += new PingCompletedDelegate(pingConnection_PingCompleted);
            // The ping result arrives later through PingCompleted, handled below.
            _pingConnection.Start();
        }

        /// <summary>
        /// Makes no assumption that it runs on the UI thread, so it queues SetAutoImport on the
        /// dispatcher with the result; strError is unused, and exceptions from queuing are
        /// swallowed.
        /// </summary>
        private void pingConnection_PingCompleted(bool bResult, string strError)
        {
            //call the method thread sensitive.
            try
            {
                this.Dispatcher.BeginInvoke(new Action<bool>(SetAutoImport), DispatcherPriority.Normal, bResult);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Success only enables the check box; failure leaves its enabled state as it is and shows
        /// a modal alert.
        /// </summary>
        private void SetAutoImport(bool bEnable)
        {
            if (bEnable)
            {
                uiAutoimportCheck.IsEnabled = true;
            }
            else
            {
                string strErrMsg = "An Internet Connection is Not Available.";
                ShowConnectionErrorAlert(strErrMsg);
            }
        }

        /// <summary>
        /// bShowErrorMsg controls only whether success and general exceptions are reported. A false
        /// result from CheckConnection always shows its message, and UnauthorizedAccessException
        /// always shows its message and then the credentials dialog.
        /// </summary>
        private void CheckConnectionError(bool bShowErrorMsg)
        {
            string strMessage = "";
            try
            {
                // CheckConnection fills strMessage, which is shown when it returns false.
                bool bCanConnect = Utility.CheckConnection(ref strMessage);
                if (!bCanConnect)
                {
                    MessageBox.Show(strMessage, "Connection Failure", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    if (bShowErrorMsg)
                    {
                        MessageBox.Show("The connection is available.", "Connection", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
            }
            catch (UnauthorizedAccessException ex)
            {
                MessageBox.Show(ex.Message, "Connection Failure", MessageBoxButton.OK, MessageBoxImage.Information);
                // The credentials dialog's result is not used here.
                ShowNetworkCredentialsDialog(ex.Message);
            }
            catch (Exception ex)
            {
                if (bShowErrorMsg)
                {
                    MessageBox.Show(ex.Message, "Connection Failure", MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
        }

        private void ShowConnectionErrorAlert(string msg)
        {
            // Builds the alert in code: an AlertContentControl holding the message, and a footer
            // with Details and OK buttons; ShowDialog blocks until the alert closes.
            DialogBox box = new DialogBox { Title = "Internet Connection Failure!", State = DialogBox.States.Failure };

            AlertContentControl messageBody = new AlertContentControl { Content = msg };
            box.MainContent = messageBody;

            Button btnOK = new Button { Content = "OK" };
            btnOK.IsDefault = true;
            btnOK.Click += (sender, rea) =>
            {
                // The clicked button is passed so CloseParentDialog can find the window that
                // contains it.
                this.Dispatcher.Invoke(new Action<DependencyObject>(CloseParentDialog), sender as DependencyObject);
            };

            Button btnDetail = new Button { Content = "Details" };
            btnDetail.Click += (sender, rea) =>
            {
                // Details runs the connection check with all messages shown while the alert stays
                // open.
                this.Dispatcher.Invoke(new Action<bool>(CheckConnectionError), true);
            };

            StackPanel panelButtons = new StackPanel { Orientation = Orientation.Horizontal };
            panelButtons.Children.Add(btnDetail);
            panelButtons.Children.Add(btnOK);
            box.FooterContent = panelButtons;

            box.ShowDialog();
        }

        private void CloseParentDialog(DependencyObject requestor)
        {
            if (requestor == null)
                return;

            // Only a DialogBox is closed; if the window is of another type, nothing happens.
            DialogBox parentBox = Window.GetWindow(requestor) as DialogBox;
            if (parentBox != null)
            {
                // The true result is what ShowDialog returns in ShowConnectionErrorAlert, where it
                // is not used.
                parentBox.DialogResult = true;
                parentBox.Close();
            }
        }

        private bool ShowNetworkCredentialsDialog(string msg)
        {
            // With NoFooter there are no footer buttons; the content reports its result through
            // ContentCompleted, which the box handles in OnContentCompleted.
            DialogBox box = new DialogBox { Title = "Network Credentials", State = DialogBox.States.NoFooter };

            NetworkCredentialsContent content = new NetworkCredentialsContent(msg);
            content.ContentCompleted += box.OnContentCompleted;
            box.MainContent = content;

            bool? bResult = box.ShowDialog();
            // A dialog closed without a result counts as false.
            if (bResult == null)
            {
                return false;
            }
            return bResult.Value;
        }

        /// <summary>
        /// Each option is saved in its own try block, so if writing auto-import fails, the error is
        /// logged and do-not-show is still saved. An unchecked or null check box saves false.
        /// </summary>
        private void SetOptions()
        {
            //auto import option
            bool bAutoimport;
            try
            {
                bAutoimport = uiAutoimportCheck.IsChecked.HasValue ? uiAutoimportCheck.IsChecked.Value : false;
                if (bAutoimport)
                {
                    Utility.SetAutoFtp(true);

                }
                else
                {
                    Utility.SetAutoFtp(false);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLine(ex.Message);
            }

            //do not show again
            bool bNotshow;
            try
            {
                bNotshow = uiDoNotShowCheck.IsChecked.HasValue ? uiDoNotShowCheck.IsChecked.Value : false;
                if (bNotshow)
                {
                    Utility.SetDoNotShow(true);
                }
                else
                {
                    Utility.SetDoNotShow(false);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLine(ex.Message);
            }
        }
        #endregion

        private void uiImportRepoButton_Click(object sender, RoutedEventArgs e)
        {
            // Settings are written before ContentCompleted is raised, so they are stored by the
            // time the host handles the result.
            SetOptions();
            OnContentCompleted(true);
        }



	}
}
