/*
 * Paints a soft shadow behind a decorated element as a stack of filled rounded rectangles, each
 * inset one pixel from the one before and drawn outermost first. SetProperties turns the public
 * settings into cached margins, corner radii and a step along a raised-cosine lookup table. It
 * runs on Loaded and on every property change, and OnRender combines that cache with the current
 * ActualWidth and ActualHeight. Until SetProperties has run, the layer count is zero, so nothing
 * is drawn.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;


namespace QuabeDor.Primitives
{
    public class DropShadow : Decorator
    {
        // Dependency Properties
        public static readonly DependencyProperty ShadowCornerRadiusXProperty = DependencyProperty.Register("ShadowCornerRadiusX", typeof(double), typeof(DropShadow), new PropertyMetadata((double)5, OnShadowPropertyChanged));
        [EditorBrowsable(EditorBrowsableState.Always)]
        [System.ComponentModel.Category("Common Properties")]
        public double ShadowCornerRadiusX
        {
            get { return (double)GetValue(ShadowCornerRadiusXProperty); }
            set { SetValue(ShadowCornerRadiusXProperty, value); }
        }

        public static readonly DependencyProperty ShadowCornerRadiusYProperty = DependencyProperty.Register("ShadowCornerRadiusY", typeof(double), typeof(DropShadow), new PropertyMetadata((double)5, OnShadowPropertyChanged));
        [EditorBrowsable(EditorBrowsableState.Always)]
        [System.ComponentModel.Category("Common Properties")]
        public double ShadowCornerRadiusY
        {
            get { return (double)GetValue(ShadowCornerRadiusYProperty); }
            set { SetValue(ShadowCornerRadiusYProperty, value); }
        }

        public static readonly DependencyProperty ShadowOffsetXProperty = DependencyProperty.Register("ShadowOffsetX", typeof(double), typeof(DropShadow), new PropertyMetadata((double)4, OnShadowPropertyChanged));
        [EditorBrowsable(EditorBrowsableState.Always)]
        [System.ComponentModel.Category("Common Properties")]
        public double ShadowOffsetX
        {
            get { return (double)GetValue(ShadowOffsetXProperty); }
            set { SetValue(ShadowOffsetXProperty, value); }
        }

        public static readonly DependencyProperty ShadowOffsetYProperty = DependencyProperty.Register("ShadowOffsetY", typeof(double), typeof(DropShadow), new PropertyMetadata((double)4, OnShadowPropertyChanged));
        [EditorBrowsable(EditorBrowsableState.Always)]
        [System.ComponentModel.Category("Common Properties")]
        public double ShadowOffsetY
        {
            get { return (double)GetValue(ShadowOffsetYProperty); }
            set { SetValue(ShadowOffsetYProperty, value); }
        }

        public static readonly DependencyProperty ShadowColorProperty = DependencyProperty.Register("ShadowColor", typeof(Color), typeof(DropShadow), new PropertyMetadata(Color.FromArgb(50, 0, 0, 0), OnShadowPropertyChanged));
        [EditorBrowsable(EditorBrowsableState.Always)]
        [System.ComponentModel.Category("Common Properties")]
        public Color ShadowColor
        {
            get { return (Color)GetValue(ShadowColorProperty); }
            set { SetValue(ShadowColorProperty, value); }
        }

        public static readonly DependencyProperty ShadowSoftnessProperty = DependencyProperty.Register("ShadowSoftness", typeof(int), typeof(DropShadow), new PropertyMetadata(12, OnShadowPropertyChanged));
        [EditorBrowsable(EditorBrowsableState.Always)]
        [System.ComponentModel.Category("Common Properties")]
        public int ShadowSoftness
        {
            get { return (int)GetValue(ShadowSoftnessProperty); }
            set { SetValue(ShadowSoftnessProperty, value); }
        }

        public static readonly DependencyProperty ShadowGrowProperty = DependencyProperty.Register("ShadowGrow", typeof(int), typeof(DropShadow), new PropertyMetadata(0, OnShadowPropertyChanged));
        [EditorBrowsable(EditorBrowsableState.Always)]
        [System.ComponentModel.Category("Common Properties")]
        public int ShadowGrow
        {
            get { return (int)GetValue(ShadowGrowProperty); }
            set { SetValue(ShadowGrowProperty, value); }
        }

        private double _cornerX;
        private double _cornerY;
        private double _inc;
        private int _numRects;
        /// <summary>
        /// Holds (cos(i°) + 1) / 2, which falls from 1 at index 0 through 0.5 at index 90 towards
        /// 0; only indices 0 to 179 are filled, so index 180 stays 0.
        /// </summary>
        private double[] lookupTable = new double[181];
        /// <summary>
        /// Offset and extra size of the outermost layer relative to the element; OnRender adds the
        /// element's size to the width and height.
        /// </summary>
        private Rect _rec = new Rect();

        public DropShadow()
        {
            for (int i = 0; i < 180; i++)
            {
                double rads = DegToRads(i);
                lookupTable[i] = (Math.Cos(rads) + 1.0) * 0.5;
            }
            // The cache is first filled once the element has loaded, since default values raise no
            // change callback.
            Loaded += new RoutedEventHandler(DropShadow_Loaded);
        }

        private void DropShadow_Loaded(object sender, RoutedEventArgs e)
        {
            SetProperties();
        }


        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect rec = new Rect();
            rec.X = _rec.X;
            rec.Y = _rec.Y;
            rec.Width = Pos(ActualWidth) + _rec.Width;
            rec.Height = Pos(ActualHeight) + _rec.Height;

            double cornerX = _cornerX;
            double cornerY = _cornerY;

            double alpha = ShadowColor.A;
            double lastalpha = 0;

            // Layers run from i = _numRects down to 1, so the outermost and largest rectangle
            // reads the far end of the curve and gets the least opacity.
            for (int i = _numRects; i > 0; --i)
            {
                // i * _inc never exceeds 180 because _inc was floored; with the default softness
                // of 12, _inc is 15 and the first layer reads index 180.
                int pos = (int)(i * _inc);
                alpha = lookupTable[pos] * ShadowColor.A;
                // Each layer subtracts the alpha given to the layer outside it. With the defaults
                // (softness 12, alpha 50): index 180 gives 0; index 165 gives about 0.017 * 50 =
                // 0.85, cast to 0; index 150 gives about 3.35 - 0.85 = 2.5, cast to 2.
                alpha -= lastalpha;

                SolidColorBrush scb = new SolidColorBrush(ShadowColor);
                scb.Color = Color.FromArgb((byte)alpha, scb.Color.R, scb.Color.G, scb.Color.B);
                drawingContext.DrawRoundedRectangle(scb, null, rec, cornerX, cornerY);
                rec.X += 1;
                rec.Y += 1;
                // When another 2-pixel shrink would leave no width or height, setting i to 0 ends
                // the loop after this layer.
                if (rec.Width - 2 > 0 && rec.Height - 2 > 0)
                {
                    rec.Width -= 2;
                    rec.Height -= 2;
                }
                else
                {
                    i = 0;
                }
                lastalpha = alpha;

                // Radii shrink along with the inset. With the defaults the start radius is 5 + 6 =
                // 11, so the layer drawn after six insets has the element's own size, shifted by
                // the offset, and the configured radius of 5.
                cornerX -= 1;
                cornerY -= 1;
            }

        }


        /// <summary>
        /// Recomputes the cache, which itself asks for a redraw.
        /// </summary>
        static private void OnShadowPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as DropShadow).SetProperties();

        }

        private void SetProperties()
        {
            _numRects = ShadowSoftness;
            // Uses the integer half of the softness, so a softness of 12 adds 6 to each radius and
            // a softness of 7 adds 3.
            _cornerX = ShadowCornerRadiusX + _numRects / 2;
            _cornerY = ShadowCornerRadiusY + _numRects / 2;

            // With the defaults (half 6, grow 0, offset 4), the outer layer starts at -2 and is 12
            // wider and taller than the element, reaching 10 past its far edges.
            _rec.X = -(_numRects / 2 + ShadowGrow - ShadowOffsetX);
            _rec.Y = -(_numRects / 2 + ShadowGrow - ShadowOffsetY);
            _rec.Width = (_numRects / 2 + ShadowGrow) * 2;
            _rec.Height = (_numRects / 2 + ShadowGrow) * 2;
            // Integer division before widening, so 180 / 7 gives 25. A softness of 0 draws nothing,
            // and above 180 the step becomes 0.
            _inc = _numRects > 0 ? 180 / _numRects : 0; // increment along the curve
            InvalidateVisual();
        }


        /// <summary>
        /// Clamps a negative size to zero before the margins are added.
        /// </summary>
        private double Pos(double p)
        {
            return (p < 0 ? 0 : p);
        }

        private double DegToRads(double p)
        {
            return p * Math.PI / 180d;
        }

    }
}
