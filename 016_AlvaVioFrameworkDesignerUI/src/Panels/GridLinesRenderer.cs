namespace AlvaVio.Framework.Designer.UI.Panels
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Visual child class for <see cref="GridPanel"/>. It renders the grid lines of the panel.
    /// <remarks>
    /// All GridLinesRenderer does is make the calls to DrawingContext so as to generate a RenderData for itself.
    /// The infrastructure will do the rest of the work of refreshing the rendering when necessary,
    /// clipping it, and rendering it at the right place.
    /// </remarks>
    /// </summary>
    public class GridLinesRenderer : DrawingVisual
    {
        /// <summary>
        /// Owning panel. While it is null or its ShowGrid is false, UpdateRenderBounds records an
        /// empty drawing, so any earlier lines disappear.
        /// </summary>
        public GridPanel parent = null;

        /// <summary>
        /// One pen is shared by every renderer. Its thickness of 1.0 gives the halfPenWidth of 0.5
        /// used for pixel snapping below.
        /// </summary>
        private static readonly Pen s_evenDashPen = new Pen(Brushes.Silver, 1.0);

        /// <summary>
        /// Исключает визуальный элемент из проверки попадания по геометрии.
        /// </summary>
        protected override GeometryHitTestResult HitTestCore(GeometryHitTestParameters hitTestParameters)
        {
            // Returning null keeps the grid lines out of geometry hit tests, so area selections
            // reach the panel's elements and not the lines.
            return null;
        }

        /// <summary>
        /// Исключает визуальный элемент из проверки попадания по точке.
        /// </summary>
        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            // Returning null lets clicks pass through the grid lines to whatever lies beneath
            // them.
            return null;
        }

        /// <summary>
        /// Replaces the whole recorded drawing on each call, because RenderOpen discards the
        /// previous content. Lines span the full given size, one per column left edge and one per
        /// row top edge.
        /// </summary>
        internal void UpdateRenderBounds(Size boundsSize)
        {
            // Open the DrawingContext
            using (DrawingContext ctx = RenderOpen())
            {
                // If we have no parent, we have nothing to draw
                if ((this.parent != null) && this.parent.ShowGrid)
                {
                    Pen pen = s_evenDashPen;
                    GridPanel parent = this.parent;
                    double halfPenWidth = pen.Thickness * 0.5;
                    if (parent != null)
                    {
                        // Cycle through the columns drawing the left side of each column as a line.
                        foreach (ColumnDefinition column in parent.ColumnDefinitions)
                        {
                            // The x value of our line is the left edge of the column
                            double x = column.Offset;

                            // The GuidelineSet snaps the line to the pixel grid, ensuring the 
                            // line is drawn exactly on the pixel border. If we don't do this, 
                            // lines can be fuzzy due to anti-aliasing.
                            // We need to take into account the width of our pen - since it's
                            // not 0, the line will overflow half to the left and half to the
                            // right of the point we want, which can also make them look fuzzy.
                            GuidelineSet gSet = new GuidelineSet();
                            // With the 1.0 pen, a column at offset 40 gets a guideline at 40.5, so
                            // the line covers exactly one pixel column.
                            gSet.GuidelinesX.Add(x + halfPenWidth);
                            ctx.PushGuidelineSet(gSet);

                            // Draw the actual line, and then remove the GuidelineSet
                            ctx.DrawLine(pen, new Point(x, 0), new Point(x, boundsSize.Height));
                            // Each push must be popped here, or every later line would be snapped
                            // by all the earlier guidelines as well.
                            ctx.Pop();
                        }

                        // Cycle through the rows drawing the top side of each row as a line.
                        foreach (RowDefinition row in parent.RowDefinitions)
                        {
                            // The y value of our line is the top edge of the row
                            double y = row.Offset;

                            // Similarly to above, snap to pixels, and factor in pen width
                            GuidelineSet gSet = new GuidelineSet();
                            gSet.GuidelinesY.Add(y + halfPenWidth);
                            ctx.PushGuidelineSet(gSet);

                            ctx.DrawLine(pen, new Point(0, y), new Point(boundsSize.Width, y));
                            ctx.Pop();
                        }
                    }
                }
            }
        }
    }
}
