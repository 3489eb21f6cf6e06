/*
 * Lightweight elements for drawing graph shapes. GraphVisual hosts a single DW drawing child,
 * keeps its own rectangle InternalRect computed in Update from X, Y, Width, Height and the auto
 * sizes, and uses that rectangle for measure, arrange and hit testing. BorderVisual, BevelVisual
 * and TextVisual each override Update to recompute the rectangle through the base and then redraw
 * the child with RenderOpen, which replaces whatever an earlier Update in the chain drew. Update
 * must be called after changing any public field, since nothing here redraws or resizes on its
 * own.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.UI.Controls
{
    /// <summary>
    /// Drawing child that never reports a hit, so hit tests resolve to the owning GraphVisual
    /// through its own HitTestCore.
    /// </summary>
    public class DW : DrawingVisual
    {
        protected override GeometryHitTestResult HitTestCore(GeometryHitTestParameters hitTestParameters)
        {
            return null;
        }

        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            return null;
        }


    }

    public class GraphVisual : FrameworkElement
    {
        /// <summary>
        /// Offset of InternalRect inside the element; plain fields, so changes take effect only on
        /// the next Update.
        /// </summary>
        public double X;
        public double Y;


        protected Rect InternalRect;

        protected DW Drawing;
        protected VisualCollection childs;

        public GraphVisual()
        {
            Drawing = new DW();
            // The VisualCollection parents the drawing to this element; VisualChildrenCount and
            // GetVisualChild expose exactly that one child.
            childs = new VisualCollection(this);
            childs.Add(Drawing);
        }

        protected override int VisualChildrenCount
        {
            get
            {
                return 1;
            }
        }
        protected override Size MeasureOverride(Size availableSize)
        {
            // Size comes from InternalRect only, so before the first Update the element measures
            // as 0 by 0, and the available size is ignored.
            var r = InternalRect;

            return new Size(r.Width, r.Height);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var r = InternalRect;

            return new Size(r.Width, r.Height);
        }


        protected override Visual GetVisualChild(int index)
        {
            return childs[index];
        }

        public VisualInstance VisualDataContext
        {
            get
            {
                return DataContext as VisualInstance;
            }
        }


        /// <summary>
        /// Used by Update when Width or Height is NaN; the base has no content and returns 0.
        /// </summary>
        public virtual double GetAutoWidth()
        {
            return 0;
        }

        public virtual double GetAutoHeight()
        {
            return 0;
        }

        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            var r = InternalRect;

            var h = hitTestParameters.HitPoint.X;
            var v = hitTestParameters.HitPoint.Y;

            

            // Bounds are inclusive on all four edges.
            if (h >= r.Left && h <= r.Right && v >= r.Top && v <= r.Bottom)
            {
                return new PointHitTestResult(this, hitTestParameters.HitPoint);
            }
            else
            {
                return null;
            }
        }

        protected override GeometryHitTestResult HitTestCore(GeometryHitTestParameters hitTestParameters)
        {
            var rg = new RectangleGeometry(InternalRect);
            var pen = new Pen(Brushes.Black, 1);

            // Only the rectangle's outline, widened by a 1-unit pen, is tested, so a hit geometry
            // lying wholly inside the rectangle without touching its edge gives Empty and no hit;
            // the three matching results are all reported as Intersects.
            var result = rg.StrokeContainsWithDetail(pen, hitTestParameters.HitGeometry);

            if (result == IntersectionDetail.Intersects || result == IntersectionDetail.FullyInside
                || result == IntersectionDetail.FullyContains)
            {
                return new GeometryHitTestResult(this, IntersectionDetail.Intersects);
            }
            else
            {
                return null;
            }
        }

        public virtual void Update()
        {

            var w = Width;
            var h = Height;

            // Example: Width NaN, auto width 18 and MinWidth 30 give a width of 30; an explicit
            // Width of 50 is used as is, without MinWidth.
            InternalRect = new Rect(X, Y, double.IsNaN(w) ? Math.Max(GetAutoWidth(), MinWidth) : w,
                double.IsNaN(h) ? Math.Max(GetAutoHeight(), MinHeight) : h);
        }


    }


    public class TextVisual : BorderVisual
    {
        /// <summary>
        /// Font and colour fields are read when the FormattedText is built, so changes show only
        /// after Update.
        /// </summary>
        public Brush Foreground = Brushes.Black;

        public int Size = 12;

        public TextAlignment TextAlignment;
        public VerticalAlignment VerticalTextAlignment = VerticalAlignment.Center;

        public FontStyle FontStyle = FontStyles.Normal;
        public FontWeight FontWeight = FontWeights.Normal;
        public FontStretch FontStretch = FontStretches.Normal;

        public HorizontalAlignment FillTextAlignment = HorizontalAlignment.Stretch;

        public string Text;

        /// <summary>
        /// Cached layout of Text; GetAutoWidth and GetAutoHeight build it lazily if absent, and
        /// Update always rebuilds it.
        /// </summary>
        FormattedText text;

        public override double GetAutoHeight()
        {
            if (text == null)
            {
                var typeface = new Typeface(new FontFamily("Arial"), FontStyle, FontWeight, FontStretch);
                // A null Text is measured as an empty string.
                text = new FormattedText(Text ?? "", System.Globalization.CultureInfo.CurrentCulture,
                    System.Windows.FlowDirection.LeftToRight, typeface, Size, Foreground);
            }
            return text.Height;
        }


        public override double GetAutoWidth()
        {


            if (text == null)
            {
                var typeface = new Typeface(new FontFamily("Arial"), FontStyle, FontWeight, FontStretch);
                text = new FormattedText(Text ?? "", System.Globalization.CultureInfo.CurrentCulture,
                    System.Windows.FlowDirection.LeftToRight, typeface, Size, Foreground);
            }
            // The auto width never drops below 25, so even empty text gets 25 units.
            return Math.Max(text.Width, 25);
        }

        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            var r = InternalRect;

            var h = hitTestParameters.HitPoint.X;
            var v = hitTestParameters.HitPoint.Y;


            // Matches the fill shape drawn in Update: with Left or Right only the auto-width strip
            // at that edge is a hit, otherwise the whole rectangle.
            switch (FillTextAlignment)
            {
                case HorizontalAlignment.Left:
                    if (h >= r.Left && h <= r.Left + GetAutoWidth() && v >= r.Top && v <= r.Bottom)
                    {
                        return new PointHitTestResult(this, hitTestParameters.HitPoint);
                    }
                    break;
                case HorizontalAlignment.Right:
                    var w = GetAutoWidth();

                    if (h >= r.Right - w && h <= r.Right && v >= r.Top && v <= r.Bottom)
                    {
                        return new PointHitTestResult(this, hitTestParameters.HitPoint);
                    }
                    break;

                default:


                    if (h >= r.Left && h <= r.Right && v >= r.Top && v <= r.Bottom)
                    {
                        return new PointHitTestResult(this, hitTestParameters.HitPoint);
                    }
                    break;
            }
            return null;
        }

       

        public override void Update()
        {
            // The text is rebuilt before base.Update so the auto sizes used there reflect the
            // current Text and font fields.
            var typeface = new Typeface(new FontFamily("Arial"), FontStyle, FontWeight, FontStretch);
            text = new FormattedText(Text ?? "", System.Globalization.CultureInfo.CurrentCulture,
                    System.Windows.FlowDirection.LeftToRight, typeface, Size, Foreground);

            base.Update();

            // RenderOpen replaces what BorderVisual.Update just drew, so the border is redrawn
            // below in the shape chosen by FillTextAlignment.
            DrawingContext dc = Drawing.RenderOpen();

            // Layout box for the text, sized from the text itself without the 25-unit floor of
            // GetAutoWidth.
            var r = new Rect(X, Y, double.IsNaN(Width) ? Math.Max(text.Width, MinWidth) : Width
                , double.IsNaN(Height) ? Math.Max(text.Height, MinHeight) : Height);
            

            double xPos = X;
            double yPos = Y;

            switch (FillTextAlignment)
            {
                case System.Windows.HorizontalAlignment.Left:
                    dc.DrawRoundedRectangle(Brush, Pen, new Rect(r.X, r.Y, GetAutoWidth(), r.Height), Radius, Radius);
                    break;
                case System.Windows.HorizontalAlignment.Right:
                    dc.DrawRoundedRectangle(Brush, Pen, new Rect(r.Right - GetAutoWidth(), r.Y, GetAutoWidth(), r.Height), Radius, Radius);
                    break;
                default:
                    dc.DrawRoundedRectangle(Brush, Pen, r, Radius, Radius);
                    break;
            }
            // Clipping to r keeps text longer or taller than the box from drawing outside it; Pop
            // after DrawText removes the clip.
            dc.PushClip(new RectangleGeometry(r));

            switch (TextAlignment)
            {
                case TextAlignment.Right:
                    // Example: r from 10 to 110 and text 140 wide give tw 100 and xPos 10, so the
                    // text starts at the left edge and the clip cuts off its right end.
                    var tw = Math.Min(text.Width, r.Width);
                    xPos = r.Right - tw;
                    break;

                case TextAlignment.Justify:
                case TextAlignment.Center:
                    // Example: X 10, r.Right 110 and text 40 wide give (110 - 10 - 40) / 2 + 10 =
                    // 40, centring the text; Justify is drawn like Center.
                    xPos = (r.Right - X - text.Width) / 2 + X;
                    break;

                case TextAlignment.Left:
                    break;
            }

            switch (VerticalTextAlignment)
            {
                case VerticalAlignment.Bottom:
                    yPos = r.Bottom - text.Height;
                    break;

                case VerticalAlignment.Stretch:
                case VerticalAlignment.Center:
                    // Stretch is drawn like Center, computed the same way as the horizontal
                    // centre.
                    yPos = (r.Bottom - Y - text.Height) / 2 + Y;
                    break;

                case VerticalAlignment.Top:
                    break;

            }

            

            var pt = new Point(xPos, yPos);
            dc.DrawText(text, pt);
            dc.Pop();
            dc.Close();
        }
    }

    public class BorderVisual : GraphVisual
    {
        /// <summary>
        /// Brush fills and Pen outlines the rounded rectangle; either may be null to leave that
        /// part out.
        /// </summary>
        public Brush Brush;
        public Pen Pen;
        public double Radius = 0;

        public override void Update()
        {
            base.Update();

            DrawingContext dc = Drawing.RenderOpen();
            
            dc.DrawRoundedRectangle(Brush, Pen, InternalRect, Radius, Radius);

            dc.Close();
        }
    }

    public class BevelVisual : BorderVisual
    {
        /// <summary>
        /// When false, a BevelVisual draws exactly like a BorderVisual.
        /// </summary>
        public bool UseSoft = false;

        private const double Softness = 0.05;        

        public override void Update()
        {
            base.Update();

            if (UseSoft)
            {
                // Replaces the plain border from base.Update with a fill without outline, followed
                // by a soft edge.
                DrawingContext dc = Drawing.RenderOpen();

                dc.DrawRoundedRectangle(Brush, null, InternalRect, Radius, Radius);
                // k is 5, so five outlines are drawn, each inset by one more unit on every side,
                // with width and height clamped at 0.
                double k = Math.Max(5.0, 1);
                int iMax = (int)Math.Ceiling(k);
                var rect = InternalRect;
                for (int i = 0; i < iMax; i++)
                {
                    // Opacity falls as exp(-i*i/5): about 1, 0.82, 0.45, 0.17 and 0.04 for i from
                    // 0 to 4, so the outermost outline is strongest and the edge fades inward.
                    dc.PushOpacity(GaussianFilter(i, k));
                    dc.DrawRoundedRectangle(null, Pen,
                        new Rect(rect.X + i, rect.Y + i, Math.Max(0, rect.Width - i * 2), Math.Max(0, rect.Height - i * 2)), Radius, Radius);
                    dc.Pop();
                }
                dc.Close();
            }

        }

        // функция Гаусса по осям x и y
        public static double GaussianFilter(double x, double width)
        {//width - полная ширина основания
            // Unnormalised Gaussian that is 1 at x = 0; width divides x*x directly rather than
            // acting as a standard deviation.
            return Math.Exp(-(x * x) / width);
        }

        public static double GaussianFilter(double x, double y, double width, double height)
        {//width, height - полные ширина и высота области охвата соответственно
            // Product of the two one-dimensional factors; for example x 1, y 2, width and height 5
            // give exp(-0.2) * exp(-0.8), about 0.37.
            return Math.Exp(-(x * x) / width) * Math.Exp(-(y * y) / height);
        }
    }

}
