using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Linq;

namespace QuabeDor.Primitives
{
    /// <summary>
    /// Follow steps 1a or 1b and then 2 to use this custom control in a XAML file.
    ///
    /// Step 1a) Using this custom control in a XAML file that exists in the current project.
    /// Add this XmlNamespace attribute to the root element of the markup file where it is 
    /// to be used:
    ///
    ///     xmlns:MyNamespace="clr-namespace:QuabeDor.Primitives"
    ///
    ///
    /// Step 1b) Using this custom control in a XAML file that exists in a different project.
    /// Add this XmlNamespace attribute to the root element of the markup file where it is 
    /// to be used:
    ///
    ///     xmlns:MyNamespace="clr-namespace:QuabeDor.Primitives;assembly=QuabeDor"
    ///
    /// You will also need to add a project reference from the project where the XAML file lives
    /// to this project and Rebuild to avoid compilation errors:
    ///
    ///     Right click on the target project in the Solution Explorer and
    ///     "Add Reference"->"Projects"->[Browse to and select this project]
    ///
    ///
    /// Step 2)
    /// Go ahead and use your control in the XAML file.
    ///
    ///     <MyNamespace:ClassName/>
    ///
    /// Step 3)
    /// If CustomControlStyle.xaml is not there, create it now.
    /// If the "themes" folder is not there, create that, too. Make sure that the following
    /// line is in the AssemblyInfo.cs file:
    /// [assembly: ThemeInfo(
    ///                        ResourceDictionaryLocation.None,           //where the theme specific resource dictionaries are located
    ///                        ResourceDictionaryLocation.SourceAssembly  //where the generic resource dictionary is located
    ///                        )]
    /// If there is other code messing with the template, try this:
    /// this.DefaultStyleKeyProperty.OverrideMetadata(typeof(ShadowedTextBlock), new FrameworkPropertyMetadata(null));
    /// This must be somewhere in the code before the template gets messed with - so try the constructor
    /// or a static constructor, if possible.
    /// </summary>
    public class ShadowedTextBlock : Label
    {
        #region Appearance Dependency Properties
        /// <summary>
        /// The Text property. There is a listener for changes.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(ShadowedTextBlock), new PropertyMetadata("Shadowed Text", OnContentChanged));
        /// <summary>
        /// The color of the shadow. The default has a 175/255 alpha.
        /// </summary>
        public static readonly DependencyProperty ShadowProperty = DependencyProperty.Register("Shadow", typeof(SolidColorBrush), typeof(ShadowedTextBlock), new PropertyMetadata(new SolidColorBrush(Color.FromArgb(175, 0, 0, 0)), OnContentChanged));

        /// <summary>
        /// The horizontal offset of the shadow.
        /// </summary>
        public static readonly DependencyProperty ShadowXOffsetProperty = DependencyProperty.Register("ShadowXOffset", typeof(double), typeof(ShadowedTextBlock), new PropertyMetadata((double)2, OnContentChanged));
        /// <summary>
        /// The vertical offset of the shadow.
        /// </summary>
        public static readonly DependencyProperty ShadowYOffsetProperty = DependencyProperty.Register("ShadowYOffset", typeof(double), typeof(ShadowedTextBlock), new PropertyMetadata((double)2, OnContentChanged));

        #endregion
        /// <summary>
        /// The Text that you want displayed.
        /// </summary>
        [global::System.ComponentModel.DescriptionAttribute("The Text that you want displayed.")]
        [global::System.ComponentModel.CategoryAttribute("Common Properties")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Always)]
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        
        /// <summary>
        /// The shadow drawn under the text (may include alpha channel).
        /// </summary>
        public SolidColorBrush Shadow
        {
            get { return (SolidColorBrush)GetValue(ShadowProperty); }
            set { SetValue(ShadowProperty, value); }
        }
        
        /// <summary>
        /// The horizontal offset of the shadow.
        /// </summary>
        [global::System.ComponentModel.DescriptionAttribute("The horizontal offset of the shadow")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Always)]
        [global::System.ComponentModel.CategoryAttribute("Common Properties")]
        public double ShadowXOffset
        {
            get { return (double)GetValue(ShadowXOffsetProperty); }
            set { SetValue(ShadowXOffsetProperty, value); }
        }
        
        /// <summary>
        /// The vertical offset of the shadow.
        /// </summary>
        [global::System.ComponentModel.DescriptionAttribute("The vertical offset of the shadow.")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Always)]
        [global::System.ComponentModel.CategoryAttribute("Common Properties")]
        public double ShadowYOffset
        {
            get { return (double)GetValue(ShadowYOffsetProperty); }
            set { SetValue(ShadowYOffsetProperty, value); }
        }

        /// <summary>
        /// Replaces the default style key with null, so the theme style that Label would otherwise
        /// get is not applied to this type; what appears comes from OnRender below.
        /// </summary>
        static ShadowedTextBlock()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ShadowedTextBlock), new FrameworkPropertyMetadata(null));
        }

        /// <summary>
        /// The shadow is drawn before the text, so the text lies on top of it. Swapping the two
        /// DrawText calls would cover the text with its shadow.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            // With null Text nothing is drawn, and Width and Height keep whatever values they had
            // from an earlier render.
            if (Text == null)
            {
                return;
            }
            Typeface typeFace = new Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
            // new CultureInfo("") is the invariant culture. Flow is always left-to-right, whatever
            // this control's own FlowDirection is set to.
            FormattedText ftDisplay = new FormattedText(
                        Text,
                        new CultureInfo(""),
                        FlowDirection.LeftToRight,
                        typeFace,
                        FontSize,
                        Foreground);
            // Uses the same typeface and size as the text, with only the brush changed, so the
            // shadow has the same glyph shapes and differs from the text only by the offset.
            FormattedText ftShdw = new FormattedText(
                        Text,
                        new CultureInfo(""),
                        FlowDirection.LeftToRight,
                        typeFace,
                        FontSize,
                        Shadow);
            // With the default offsets of 2 and 2, the shadow is drawn 2 units right of and 2
            // units below the text, which starts at (0,0). Padding is not taken into account.
            System.Windows.Point pt = new System.Windows.Point(ShadowXOffset, ShadowYOffset);
            dc.DrawText(ftShdw, pt);
            dc.DrawText(ftDisplay, new System.Windows.Point(0, 0));
            // The size is taken from the text metrics alone, without the shadow offset. Setting it
            // here starts another layout and render pass. That pass sets the same values, which
            // raises no further change, so it settles.
            this.Width = ftDisplay.Width;
            this.Height = ftDisplay.Height;
        }
        
        /// <summary>
        /// With this being mostly a render change only,
        /// this is the best way I know to handle property change.
        /// </summary>
        /// <param name="d">The control that will be invalidated.</param>
        private static void OnContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ShadowedTextBlock c = (ShadowedTextBlock)d;
            
            // Only the drawing is invalidated. The size follows once OnRender resets Width and
            // Height.
            c.InvalidateVisual();
        }
    }
}
