/*
 * Draws a two-tone rule along one edge of a decorated element: a Line1 stroke just outside the
 * left or top edge and a Line2 stroke just inside it, each running the element's full height or
 * width. Every dependency property shares one change callback. That callback rebuilds both pens
 * from the current values and then asks for a redraw, so OnRender only reads the cached pens and
 * offset. The dash pattern comes from a comma-separated string that is parsed on each rebuild.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QuabeDor.Primitives
{
    public class Divider : Decorator
    {
        // Dependency Properties
        public static readonly DependencyProperty Line1Property = DependencyProperty.Register("Line1", typeof(Brush), typeof(Divider),  new PropertyMetadata(new SolidColorBrush(Color.FromArgb(255, 0x50, 0x50, 0x50)), OnPropertiesChanged));
        /// <summary>
        /// Brush for the outer stroke, centred at minus half the thickness, so it lies outside the
        /// element's bounds; the default is opaque dark grey.
        /// </summary>
        public Brush Line1
        {
            get { return (Brush)GetValue(Line1Property); }
            set { SetValue(Line1Property, value); }
        }

        public static readonly DependencyProperty Line2Property = DependencyProperty.Register("Line2", typeof(Brush), typeof(Divider), new PropertyMetadata(new SolidColorBrush(Color.FromArgb(255, 0xFF, 0xFF, 0xFF)), OnPropertiesChanged));
        /// <summary>
        /// Brush for the inner stroke, centred at plus half the thickness, inside the bounds and
        /// beneath any child; the default is opaque white.
        /// </summary>
        public Brush Line2
        {
            get { return (Brush)GetValue(Line2Property); }
            set { SetValue(Line2Property, value); }
        }

        /// <summary>
        /// Sets both pen widths and, through _slip, how far each stroke's centre sits from the
        /// edge.
        /// </summary>
        public static readonly DependencyProperty LineThicknessProperty = DependencyProperty.Register("LineThickness", typeof(double), typeof(Divider), new PropertyMetadata(1d , OnPropertiesChanged));
        [EditorBrowsable(EditorBrowsableState.Always)]
        [System.ComponentModel.Category("Common Properties")]
        public double LineThickness
        {
            get { return (double)GetValue(LineThicknessProperty); }
            set { SetValue(LineThicknessProperty, value); }
        }

        public static readonly DependencyProperty EndLineCapProperty = DependencyProperty.Register("EndLineCap", typeof(PenLineCap), typeof(Divider), new PropertyMetadata(PenLineCap.Flat, OnPropertiesChanged));
        [EditorBrowsable(EditorBrowsableState.Always)]
        [System.ComponentModel.Category("Common Properties")]
        public PenLineCap EndLineCap
        {
            get { return (PenLineCap)GetValue(EndLineCapProperty); }
            set { SetValue(EndLineCapProperty, value); }
        }

        public static readonly DependencyProperty StartLineCapProperty = DependencyProperty.Register("StartLineCap", typeof(PenLineCap), typeof(Divider), new PropertyMetadata(PenLineCap.Flat, OnPropertiesChanged));
        [EditorBrowsable(EditorBrowsableState.Always)]
        [System.ComponentModel.Category("Common Properties")]
        public PenLineCap StartLineCap
        {
            get { return (PenLineCap)GetValue(StartLineCapProperty); }
            set { SetValue(StartLineCapProperty, value); }
        }

        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(Divider), new PropertyMetadata(
            Orientation.Vertical, OnPropertiesChanged));
        [EditorBrowsable(EditorBrowsableState.Always)]
        [System.ComponentModel.Category("Common Properties")]
        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public static readonly DependencyProperty IsDashedLineProperty = DependencyProperty.Register("IsDashedLine", typeof(bool), typeof(Divider), new PropertyMetadata(false, OnPropertiesChanged));
        [EditorBrowsable(EditorBrowsableState.Always)]
        [System.ComponentModel.Category("Common Properties")]
        public bool IsDashedLine
        {
            get { return (bool)GetValue(IsDashedLineProperty); }
            set { SetValue(IsDashedLineProperty, value); }
        }

        /// <summary>
        /// Parsed on every rebuild, even while IsDashedLine is false, so an entry that fails to
        /// parse as a number throws whenever any property changes.
        /// </summary>
        public static readonly DependencyProperty DashesProperty = DependencyProperty.Register("Dashes", typeof(String), typeof(Divider), new PropertyMetadata("0,2", OnPropertiesChanged));
        [EditorBrowsable(EditorBrowsableState.Always)]
        [System.ComponentModel.Category("Common Properties")]
        [System.ComponentModel.Description("Describes the length of alternating dashes and gaps. The values are in terms of multiples of the LineThickness. For example, an array of 1,2 specifies a dash of length (1 * LineThickness) followed by a gap of length (2 * LineThickness). \r\n\r\nNegative values in the array are interpreted as their absolute value. \r\n")]
        public string Dashes
        {
            get { return (string)GetValue(DashesProperty); }
            set { SetValue(DashesProperty, value); }
        }

        public static readonly DependencyProperty DashOffsetProperty = DependencyProperty.Register("DashOffset", typeof(double), typeof(Divider), new PropertyMetadata(0.5d, OnPropertiesChanged));
        [EditorBrowsable(EditorBrowsableState.Always)]
        [System.ComponentModel.Category("Common Properties")]
        public double DashOffset
        {
            get { return (double)GetValue(DashOffsetProperty); }
            set { SetValue(DashOffsetProperty, value); }
        }

        private Pen _pen1 = new Pen();
        private Pen _pen2 = new Pen();
        /// <summary>
        /// Half the line thickness; the starting 0.5 matches the default thickness of 1.
        /// </summary>
        private double _slip = 0.5;

        /// <summary>
        /// Default values raise no change callback, so the pens must be built here once or the
        /// first render would use the bare placeholder pens.
        /// </summary>
        public Divider()
        {
            UpdateProperties();
        }

        /// <summary>
        /// With thickness 2 and vertical orientation, _slip is 1: Line1 is centred at x = -1 and
        /// covers -2 to 0, and Line2 is centred at x = 1 and covers 0 to 2, so the two strokes
        /// touch at the left edge. Horizontal orientation does the same along the top edge using y.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
             if (Orientation == Orientation.Vertical)
                {
                    drawingContext.DrawLine(_pen1, new Point(-_slip, 0), new Point(-_slip, ActualHeight));
                    drawingContext.DrawLine(_pen2, new Point(_slip, 0), new Point(_slip, ActualHeight));
                }
             else
                {
                    drawingContext.DrawLine(_pen1, new Point(0, -_slip), new Point(ActualWidth, -_slip));
                    drawingContext.DrawLine(_pen2, new Point(0, _slip), new Point(ActualWidth, _slip));
                }
        }
        

        /// <summary>
        /// Shared by every property of the class; the rebuild must run before InvalidateVisual so
        /// that the next OnRender sees the new pens.
        /// </summary>
        static private void OnPropertiesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Divider t = d as Divider;
            t.UpdateProperties();
            t.InvalidateVisual();

        }

        private void UpdateProperties()
        {
            // Parse Dashes to convert to double
            List<double> dash = new List<double>();

            // Splitting on commas gives one entry per dash or gap length, so "0,2" yields 0 and 2.
            string[] arrDashes = Dashes.Split(',');

            // A fixed en-US number format makes the period the decimal separator whatever the
            // current culture is.
            CultureInfo ci = new CultureInfo("en-US");
            IFormatProvider format = ci.GetFormat(typeof(NumberFormatInfo)) as IFormatProvider;

            foreach (string s in arrDashes)
            {
                dash.Add(Convert.ToDouble(s, format));
            }

            // Because the pens are fresh on each rebuild, turning IsDashedLine off drops any
            // earlier dash style; only the branch below ever sets one.
            _pen1 = new Pen(Line1, LineThickness);
            _pen2 = new Pen(Line2, LineThickness);

            _pen1.EndLineCap = EndLineCap;
            _pen2.EndLineCap = EndLineCap;

            _pen1.StartLineCap = StartLineCap;
            _pen2.StartLineCap = StartLineCap;

            // Each line's centre sits half a thickness from the edge, so the two lines meet there
            // side by side; with thickness 1 that keeps both on whole pixels.
            _slip = LineThickness / 2;

            // Both pens get the same pattern and offset, so the dashes of the two parallel strokes
            // line up side by side.
            if (IsDashedLine)
            {
                _pen1.DashStyle = new DashStyle(dash, DashOffset);
                _pen2.DashStyle = new DashStyle(dash, DashOffset);
            }
        }
    }
}
