/*
 * Collects proxy credentials after a server demands authentication. The user either takes the
 * current Windows credentials or enters a username and password. The credentials are attached to
 * the proxy obtained from Utility, and the connection is then checked. Handlers are attached on
 * Loaded, and every input change recomputes which controls are enabled. Outcomes go through the
 * inherited OnContentCompleted, with true only when the connection check passes.
 */
using System;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using QuabeDor.Dialog;
using Interfaces.Applications;
using RepositoryManager.Utilities;

namespace QuabeDor
{
    public partial class NetworkCredentialsContent : DialogContentBase
    {
        /// <summary>
        /// Default prompt, replaced by the constructor argument only when that argument is
        /// non-empty; only the text before the first colon is displayed.
        /// </summary>
        private string _message = "The remote server requires a username and password for access.";

        public NetworkCredentialsContent()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(NetworkCredentialsContent_Loaded);
        }

        public NetworkCredentialsContent(string msg)
            : this()
        {
            if (!string.IsNullOrEmpty(msg))
            {
                _message = msg;
            }
        }

        /// <summary>
        /// Handlers are attached before the checkbox is forced off, so the initial state is
        /// computed here and every later toggle goes through SetUIState.
        /// </summary>
        private void NetworkCredentialsContent_Loaded(object sender, RoutedEventArgs e)
        {
            AttachViewEvents();
            SetMessage();
            SetUIControlStates();
            uiUseCurrentCheck.IsChecked = false;
        }

        private void AttachViewEvents()
        {
            uiUseCurrentCheck.Unchecked += new RoutedEventHandler(SetUIState);
            uiUseCurrentCheck.Checked += new RoutedEventHandler(SetUIState);
            uiUsername.TextChanged += new TextChangedEventHandler(SetUIState);
            uiPassword.PasswordChanged += new RoutedEventHandler(SetUIState);
            uiOkButton.Click += new RoutedEventHandler(uiOkButton_Click);
            uiCancelButton.Click += new RoutedEventHandler(uiCancelButton_Click);
        }
        /// <summary>
        /// Closes the dialog box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uiOkButton_Click(object sender, RoutedEventArgs rea)
        {
            IWebProxy proxy = null;
            string strError = "";
            try
            {
                // GetProxy can fail in two ways: by throwing, or by returning null with strError
                // filled in. Either one ends the step with false before any credentials are built.
                proxy = RepositoryManager.Utilities.Utility.GetProxy(ref strError);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "Connection Failure", MessageBoxButton.OK, MessageBoxImage.Information);
                OnContentCompleted(false);
                return;
            }

            if (proxy == null)
            {
                System.Windows.MessageBox.Show(strError, "Connection Failure", MessageBoxButton.OK, MessageBoxImage.Information);
                OnContentCompleted(false);
                return;
            }
            ICredentials myCred;
            if (uiUseCurrentCheck.IsChecked == true)
            {
                // ie. use current credentials
                myCred = CredentialCache.DefaultCredentials;
            }
            else
            {
                string strUserName = uiUsername.Text;
                string strDomain = "";
                // do not change the order of checks Please
                if (strUserName.Contains(@"/") || strUserName.Contains(@"\"))
                {
                    string[] strArr = strUserName.Split(new char[] { '/', '\\' });
                    if (strArr.Length == 2)
                    {
                        strUserName = strArr[1];
                        strDomain = strArr[0];
                    }
                }
                myCred = new NetworkCredential(strUserName, uiPassword.Password, strDomain);
            }
            proxy.Credentials = myCred;
            RepositoryManager.Utilities.Utility.SetProxy(proxy);

            // A failed check shows strError and completes with false. An exception only shows its
            // message and completes nothing, so the content stays open for another attempt.
            try
            {
                if (RepositoryManager.Utilities.Utility.CheckConnection(ref strError))
                {
                    OnContentCompleted(true);
                }
                else
                {
                    System.Windows.MessageBox.Show(strError, "Connection Failure", MessageBoxButton.OK, MessageBoxImage.Information);
                    OnContentCompleted(false);
                }
            }
            catch (Exception el)
            {
                _message = strError;
                System.Windows.MessageBox.Show(el.Message, "Connection Failure", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }
        /// <summary>
        /// Closes the dialog box
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uiCancelButton_Click(object sender, RoutedEventArgs rea)
        {
            // Cancelling clears the controller's proxy when a controller can be created, then
            // completes with false.
            IController controller = Utility.CreateController();
            if (controller != null)
            {
                controller.SetProxy(null);
            }
            OnContentCompleted(false);
        }
        /// <summary>
        /// Set user interace controls states
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetUIState(object sender, EventArgs rea)
        {
            SetUIControlStates();
        }
        /// <summary>
        /// Set user interace controls states
        /// </summary>
        private void SetUIControlStates()
        {
            // OK is enabled when current credentials are used; otherwise it is enabled only when
            // both username and password are non-empty. The text fields are disabled while current
            // credentials are in use.
            if (uiUseCurrentCheck.IsChecked == true)
            {
                uiUsername.IsEnabled = false;
                uiPassword.IsEnabled = false;
                uiOkButton.IsEnabled = true;
            }
            else
            {
                uiUsername.IsEnabled = true;
                uiPassword.IsEnabled = true;
                if (!String.IsNullOrEmpty(uiUsername.Text) && !string.IsNullOrEmpty(uiPassword.Password))
                {
                    uiOkButton.IsEnabled = true;
                }
                else
                {
                    uiOkButton.IsEnabled = false;
                }
            }
        }

        private void SetMessage()
        {
            // Keeps only the text before the first colon, so "Proxy authentication required: 407"
            // becomes "Proxy authentication required. Please provide ..."; a message without a
            // colon is used whole.
            string[] strMsgArr = _message.Split(new char[] { ':' });

            uiMessage.Text = strMsgArr[0] + ". Please provide username and password to access the mentioned server.";
        }
    }

}
