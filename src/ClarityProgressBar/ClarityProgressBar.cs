namespace QuabeDor.ClarityProgressBar
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Represents a progress bar with soft edges and no border.
    /// </summary>
    public class ClarityProgressBar : ProgressBar
    {
        /// <summary>
        /// Identifies the Text dependency property.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(ClarityProgressBar));

        /// <summary>
        /// Identifies the ProgressIndicatorBrush dependency property.
        /// </summary>
        public static readonly DependencyProperty ProgressIndicatorBrushProperty = DependencyProperty.Register("ProgressIndicatorBrush", typeof(Brush), typeof(ClarityProgressBar));

        /// <summary>
        /// Initializes static members of the <see cref="ClarityProgressBar"/> class.
        /// </summary>
        static ClarityProgressBar()
        {
            // Points the default style key at this type so the theme template defined for
            // ClarityProgressBar is used instead of the plain ProgressBar template; without this
            // the Text and ProgressIndicatorBrush properties would have nothing that shows them.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ClarityProgressBar), new FrameworkPropertyMetadata(typeof(ClarityProgressBar)));
        }

        /// <summary>
        /// Gets or sets the text displayed on the progress bar.
        /// </summary>
        public string Text
        {
            get
            {
                // Text is registered without default metadata, so it is null until set, and a
                // template showing it has to cope with null.
                return (string)this.GetValue(TextProperty);
            }

            set
            {
                this.SetValue(TextProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the brush used for the ProgressIndicator.
        /// </summary>
        public Brush ProgressIndicatorBrush
        {
            get
            {
                // Null until set; the template decides what is drawn while no brush is given.
                return (Brush)this.GetValue(ProgressIndicatorBrushProperty);
            }

            set
            {
                this.SetValue(ProgressIndicatorBrushProperty, value);
            }
        }
    }
}
