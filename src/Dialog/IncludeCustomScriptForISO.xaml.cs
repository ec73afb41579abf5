/*
 * Drives a dialog step that asks whether a custom shell script should be included and, if so,
 * whether it replaces the default script or is appended to it. The chosen path and the
 * replace/append flags are written straight into the ExportData object the caller passed, so the
 * caller reads the outcome from that object. Choosing Yes only enables the Replace/Append radio
 * group. Checking either option opens a file picker, and cancelling the picker unchecks both.
 * Finish will not complete while Yes is chosen without Replace or Append.
 */
using System.Windows;
using System.Windows.Controls;

namespace QuabeDor.Dialog
{
    /// <summary>
    /// Interaction logic for IncludeCustomScriptForISO.xaml
    /// </summary>
    public partial class IncludeCustomScriptForISO : DialogContentBase
    {
        // used to set custom script 
        RepositoryManager.Utilities.ExportData m_exportBundlesData = null;
        /// <summary>
        /// Because the argument is passed by ref, a null variable in the caller is replaced by the
        /// ExportData created here, so both sides share the same object.
        /// </summary>
        public IncludeCustomScriptForISO(ref RepositoryManager.Utilities.ExportData exportBundlesData)
        {
            InitializeComponent();
            // if exportBundlesData is null then initiate new object
            if (exportBundlesData == null)
            {
                exportBundlesData = new RepositoryManager.Utilities.ExportData();
            }
            // used to set custom script 
            m_exportBundlesData = exportBundlesData;

            // select No radio button by default. Disable Radio Button till user not select Yes radio Button
            stackPanelForRadioButon.IsEnabled = false;
        }

        /// <summary>
        /// Reverts every script choice: the radio group is disabled, the script path is cleared,
        /// and both option buttons and both flags are reset, so a later Yes starts with nothing
        /// selected.
        /// </summary>
        private void rbNo_Click(object sender, RoutedEventArgs e)
        {
            stackPanelForRadioButon.IsEnabled = false;
            m_exportBundlesData.CustomBundleScript = null;

            // Set Replace indicator to false
            rbReplace.IsChecked = false;
            m_exportBundlesData.ReplaceScript = false;

            // Set Append indicator to false
            rbAppend.IsChecked = false;
            m_exportBundlesData.AppendScript = false;
        }

        private void rbYes_Click(object sender, RoutedEventArgs e)
        {
            stackPanelForRadioButon.IsEnabled = true;
        }

        private void buttonFininsh_Click(object sender, RoutedEventArgs e)
        {

            // Allow user to select Replace or Append If user has selected Yes for selecting custom script. else dismiss dialog box

            if (rbYes.IsChecked == true && rbYes.IsChecked != null)
            {
                // Completion is blocked only when Yes is checked and neither Replace nor Append
                // is; a null IsChecked counts as unchecked. In every other case, including No, the
                // step completes with true.
                if ((rbAppend.IsChecked == false || rbAppend.IsChecked == null) && (rbReplace.IsChecked == false || rbReplace.IsChecked == null))
                {
                    string caption = "Please make a selection for Appending or Replacing the default script?";
                    string title = "Choose an option";
                    MessageBoxButton buttons = MessageBoxButton.OK;
                    MessageBoxImage icon = MessageBoxImage.Hand;
                    MessageBox.Show(caption, title, buttons, icon);
                    return;
                }
                else
                {
                    OnContentCompleted(true);
                }
            }
            else
            {
                OnContentCompleted(true);
            }

        }
        // used to open file dialog box
        private string OpenDialogBox()
        {
            // Returns the chosen .sh path, or null when the picker is cancelled or closed; callers
            // treat null or empty as no selection.
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            string file_path = string.Empty;
            dlg.FileName = "BundleScript";
            dlg.DefaultExt = ".sh";
            dlg.Filter = "Shell Script (.sh)|*.sh";
            bool? result = dlg.ShowDialog();
            if (result == true)
            {
                file_path = dlg.FileName;
            }
            else
            {
                // if user dismiss bydefault Dialog Box closed. so set result to false
                file_path = null;
            }
            return file_path;
        }
        private void rbReplace_Checked(object sender, RoutedEventArgs e)
        {
            // The path is stored before it is checked, so a cancelled pick leaves
            // CustomBundleScript null. Both radio buttons are then unchecked, so no option stays
            // selected without a file.
            m_exportBundlesData.CustomBundleScript = OpenDialogBox();
            if (string.IsNullOrEmpty(m_exportBundlesData.CustomBundleScript))
            {
                rbReplace.IsChecked = false;
                rbAppend.IsChecked = false;
                return;
            }
            m_exportBundlesData.ReplaceScript = true;
            txtboxReplace.Opacity = 1;
            txtboxReplace.BorderThickness = new System.Windows.Thickness(1);
            txtboxReplace.Text = m_exportBundlesData.CustomBundleScript;
            // The offset is the text length plus 10, so a 40-character path gives an offset of 50.
            txtboxReplace.ScrollToHorizontalOffset(txtboxReplace.Text.Length + 10);
        }

        /// <summary>
        /// The box is hidden by making it transparent and borderless rather than collapsing it, so
        /// it keeps its space in the layout. Only ReplaceScript is reset; CustomBundleScript is
        /// left as it is.
        /// </summary>
        private void rbReplace_Unchecked(object sender, RoutedEventArgs e)
        {
            // Set Replace indicator to false
            m_exportBundlesData.ReplaceScript = false;
            txtboxReplace.Opacity = 0;
            txtboxReplace.BorderThickness = new System.Windows.Thickness(0);
            txtboxReplace.Text = "";

        }

        /// <summary>
        /// Mirrors rbReplace_Checked for the append option. Both options write the same
        /// CustomBundleScript field, so the file picked last by either one is the one stored.
        /// </summary>
        private void rbAppend_Checked(object sender, RoutedEventArgs e)
        {
            m_exportBundlesData.CustomBundleScript = OpenDialogBox();
            if (string.IsNullOrEmpty(m_exportBundlesData.CustomBundleScript))
            {
                rbReplace.IsChecked = false;
                rbAppend.IsChecked = false;
                return;
            }
            m_exportBundlesData.AppendScript = true;
            txtboxAppend.Opacity = 1;
            txtboxAppend.BorderThickness = new System.Windows.Thickness(1);
            txtboxAppend.Text = m_exportBundlesData.CustomBundleScript;
            txtboxAppend.ScrollToHorizontalOffset(txtboxAppend.Text.Length + 10);
        }

        /// <summary>
        /// Counterpart of rbReplace_Unchecked for the append text box and the AppendScript flag.
        /// </summary>
        private void rbAppend_Unchecked(object sender, RoutedEventArgs e)
        {
            // Set Append indicator to false
            m_exportBundlesData.AppendScript = false;
            txtboxAppend.Opacity = 0;
            txtboxAppend.BorderThickness = new System.Windows.Thickness(0);
            txtboxAppend.Text = "";
        }

    }
}
