/*
 * Paints a glow just inside a decorated element's edges as a series of one-pixel rounded outlines,
 * each inset one more pixel. Their opacity follows a raised-cosine curve, from the full GlowColor
 * alpha at the rim to almost nothing inside. Nothing is cached: OnRender reads the properties each
 * time, so the shared change callback only has to ask for a redraw.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;

namespace QuabeDor.Primitives
{
    public class InnerGlow : Decorator
    {
        // Dependency Properties
        public static readonly DependencyProperty GlowCornerRadiusXProperty = DependencyProperty.Register("GlowCornerRadiusX", typeof(double), typeof(InnerGlow), new PropertyMetadata((double)0, OnGlowPropertyChanged));
        [EditorBrowsable(EditorBrowsableState.Always)]
        [System.ComponentModel.Category("Common Properties")]
        public double GlowCornerRadiusX
        {
            get { return (double)GetValue(GlowCornerRadiusXProperty); }
            set { SetValue(GlowCornerRadiusXProperty, value); }
        }

        public static readonly DependencyProperty GlowCornerRadiusYProperty = DependencyProperty.Register("GlowCornerRadiusY", typeof(double), typeof(InnerGlow), new PropertyMetadata((double)0, OnGlowPropertyChanged));
        [EditorBrowsable(EditorBrowsableState.Always)]
        [System.ComponentModel.Category("Common Properties")]
        public double GlowCornerRadiusY
        {
            get { return (double)GetValue(GlowCornerRadiusYProperty); }
            set { SetValue(GlowCornerRadiusYProperty, value); }
        }

        public static readonly DependencyProperty GlowColorProperty = DependencyProperty.Register("GlowColor", typeof(Color), typeof(InnerGlow), new PropertyMetadata(Color.FromArgb(50, 0xFF, 0xFF, 0xFF), OnGlowPropertyChanged));
        [EditorBrowsable(EditorBrowsableState.Always)]
        [System.ComponentModel.Category("Common Properties")]
        public Color GlowColor
        {
            get { return (Color)GetValue(GlowColorProperty); }
            set { SetValue(GlowColorProperty, value); }
        }

        public static readonly DependencyProperty GlowSoftnessProperty = DependencyProperty.Register("GlowSoftness", typeof(int), typeof(InnerGlow), new PropertyMetadata(12, OnGlowPropertyChanged));
        [EditorBrowsable(EditorBrowsableState.Always)]
        [System.ComponentModel.Category("Common Properties")]
        public int GlowSoftness
        {
            get { return (int)GetValue(GlowSoftnessProperty); }
            set { SetValue(GlowSoftnessProperty, value); }
        }

        public static readonly DependencyProperty GlowGrowProperty = DependencyProperty.Register("GlowGrow", typeof(int), typeof(InnerGlow), new PropertyMetadata(0, OnGlowPropertyChanged));
        [EditorBrowsable(EditorBrowsableState.Always)]
        [System.ComponentModel.Category("Common Properties")]
        public int GlowGrow
        {
            get { return (int)GetValue(GlowGrowProperty); }
            set { SetValue(GlowGrowProperty, value); }
        }

        /// <summary>
        /// Holds (cos(i°) + 1) / 2 for indices 0 to 179; index 180 stays 0 and is read only when
        /// 180 divides evenly by the softness minus 1.
        /// </summary>
        private double[] lookupTable = new double[181];

        public InnerGlow()
        {
            for (int i = 0; i < 180; i++)
            {
                double rads = DegToRads(i);
                lookupTable[i] = (Math.Cos(rads) + 1.0) * 0.5;
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            int steps = GlowSoftness;

            double cornerX = GlowCornerRadiusX;
            double cornerY = GlowCornerRadiusY;

            Rect rec = new Rect();
            // Starting one pixel in keeps the outermost one-pixel stroke inside the element's
            // bounds.
            rec.X = 1;
            rec.Y = 1;
            rec.Width = Pos(ActualWidth - 2);
            rec.Height = Pos(ActualHeight - 2);

            double alpha = GlowColor.A;
            // Integer division. A softness of 1 draws its single outline at full strength, and a
            // softness of 0 or less skips the loop entirely.
            double inc = steps > 1 ? 180 / (steps - 1) : 0;

            // Unlike the shadow's filled layers, these outlines do not overlap, so each ring takes
            // its curve value directly rather than a difference.
            for (int i = 0; i < steps; ++i)
            {
                // With the default softness of 12, inc is 180 / 11 = 16, so the rings read indices
                // 0, 16, ..., 176. The outer ring gets the full alpha of 50, and the innermost
                // gets about 0.0012 * 50, which casts to 0. With more than 181 steps, inc is 0 and
                // every ring is at full strength.
                int pos = (int)(i * inc);
                alpha = lookupTable[pos] * GlowColor.A;

                SolidColorBrush scb = new SolidColorBrush(GlowColor);
                scb.Color = Color.FromArgb((byte)alpha, scb.Color.R, scb.Color.G, scb.Color.B);
                Pen p = new Pen(scb, 1);

                drawingContext.DrawRoundedRectangle(null, p, rec, cornerX, cornerY);
                rec.X += 1;
                rec.Y += 1;
                // Once the insets use up the size, width and height stay at 0, and the remaining
                // iterations still pass a zero-size rectangle to DrawRoundedRectangle.
                rec.Width = (rec.Width - 2) < 0 ? 0 : (rec.Width - 2);
                rec.Height = (rec.Height - 2) < 0 ? 0: (rec.Height - 2);

                // Radii step down with the inset, starting from the configured values at the
                // outermost ring.
                cornerX -= 1;
                cornerY -= 1;
            }
        }

        private double Pos(double p)
        {
            return (p < 0 ? 0 : p);
        }

        private double DegToRads(double p)
        {
            return p * Math.PI / 180d;
        }

        /// <summary>
        /// A cast to UIElement is enough here, since only a redraw is needed.
        /// </summary>
        static private void OnGlowPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as UIElement).InvalidateVisual();
        }
    }
}
