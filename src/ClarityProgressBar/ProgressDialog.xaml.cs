namespace QuabeDor.ClarityProgressBar
{
    using System.Windows;

    /// <summary>
    /// Interaction logic for ProgressDialog.xaml.
    /// </summary>
    public partial class ProgressDialog : Window
    {
        /// <summary>
        /// Identifies the Value dependency property.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(int), typeof(ProgressDialog));

        /// <summary>
        /// Identifies the IsIndeterminate dependency property.
        /// </summary>
        public static readonly DependencyProperty IsIndeterminateProperty = DependencyProperty.Register("IsIndeterminate", typeof(bool), typeof(ProgressDialog), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Identifies the Text dependency property.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(ProgressDialog));

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressDialog"/> class.
        /// </summary>
        public ProgressDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the Value dependency property.
        /// </summary>
        public int Value
        {
            get 
            { 
                // Value is registered with no range or coercion, so any int is stored unchanged,
                // including values below zero or above what the display treats as full.
                return (int)this.GetValue(ValueProperty);
            }

            set 
            {
                this.SetValue(ValueProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the IsIndeterminate dependency property.
        /// </summary>
        public bool IsIndeterminate
        {
            get
            {
                // Defaults to false through its metadata, so the dialog shows set progress unless
                // told otherwise.
                return (bool)this.GetValue(IsIndeterminateProperty);
            }

            set
            {
                this.SetValue(IsIndeterminateProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Text dependency property.
        /// </summary>
        public string Text
        {
            get
            {
                return (string)this.GetValue(TextProperty);
            }

            set
            {
                this.SetValue(TextProperty, value);
            }
        }

        /// <summary>
        /// Allows the class to close the window with a result.
        /// </summary>
        /// <param name="result">
        /// The result of the close.
        /// </param>
        public void Close(bool result)
        {
            // Setting DialogResult is only allowed when the window was opened with ShowDialog; in
            // that case setting it already closes the window, and the Close call after it then has
            // no further effect.
            this.DialogResult = result;
            // Calls the parameterless Window.Close, not this overload, so it does not recurse.
            this.Close();
        }
    }
}
