/*
 * Draws the designer grid as vertical dashed lines into a DrawingVisual, using the scale, grid
 * size, brush and ShowGrid flag of ParentVisual. UpdateRenderBounds redraws everything from a
 * scroll point and an area size. Both HitTestCore overrides return null, so the grid never takes
 * mouse hits.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace AlvaVio.Framework.Designer.UI.Panels
{
  public class CanvasLinesRenderer : DrawingVisual
  {
    private static Pen TransparentPen = new Pen(Brushes.Transparent, 1);
    public CanvasLinesRender ParentVisual;

    protected override GeometryHitTestResult HitTestCore(GeometryHitTestParameters hitTestParameters)
    {
      return null;
    }

    protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
    {
      return null;
    }

    internal void UpdateRenderBounds(Point point, Size asize)
    {
      try
      {
        using (DrawingContext dc = this.RenderOpen())
        {

          var parent = ParentVisual;
          double scale = ParentVisual.CurrentScale;
          // An early return still closes the DrawingContext, leaving the visual empty.
          if (scale == 0)
          {
            return;
          }

          double size = ParentVisual.GridSize;

          if (size <= 0)
          {
            return;
          }

          if (scale == 1 && size < 10)
          {
            size = 10;
          }

          // Spacing doubles until it is at least 10 on screen: GridSize 8 at scale 0.5 goes 8, 16,
          // 32, since 32 × 0.5 = 16.
          while (size * scale < 10)
          {
            size = size * 2;

          }

          Brush brush = ParentVisual.GridBrush.Clone();
          Pen pen = new Pen(brush, 0.8 / scale);
          // Dash lengths are in pen thicknesses, so one period equals size in content units: scale
          // 0.5 and size 32 give thickness 1.6, a dash of 1.28 and a gap of 19.2 × 1.6 = 30.72,
          // total 32.
          pen.DashStyle = new DashStyle(new double[] { 0.8, (size * scale) / 0.8 - 0.8 }, 0);
          double over = pen.Thickness / 5 * 30;
          double step = size;
          // Rounds the unscaled scroll point down to a grid multiple: X 100 at scale 0.5 and step
          // 32 gives 200, then 192.
          double startLeft = Math.Truncate(point.X / scale / step) * step;
          double startTop = Math.Truncate(point.Y / scale / step) * step;

          double xx = point.X / scale;
          double yy = point.Y / scale;


          double left = startLeft;
          double top = startTop;
          double right = asize.Width + startLeft;
          double bottom = asize.Height + startTop;

          // A transparent rectangle from the origin makes the drawing's bounds reach right and
          // bottom however few lines are drawn.
          dc.DrawRectangle(Brushes.Transparent, TransparentPen, new Rect(0, 0, right, bottom));

          //обнаружен тормоз при прокрутке, правила рисовал 6000x6000 пикселей.
          //так как теперь работаем в новой системе координат - понял, что рисуем лишнее, поэтому обрежем поле по ширине до 6000
          left += size;
          top += size;

          if (right > 6000)
            right = 6000;

          if (parent != null && parent.ShowGrid)
          {
            while (left < right)
            {
              // Lines left of the unscaled visible edge are skipped; in the example the first line
              // drawn is at 224.
              if (left >= xx)
              {
                GuidelineSet guidelineSet = new GuidelineSet(new double[] { left + over }, null);
                guidelineSet.Freeze();
                dc.PushGuidelineSet(guidelineSet);
                dc.DrawLine(pen, new Point(left, yy - pen.Thickness / 2 * scale), new Point(left, asize.Height + yy - pen.Thickness / 2 * scale));
                dc.Pop();
              }

              left += size;
            }
          }

        }
        //forcing the visual to freeze, increasing perfomance
        this.Drawing?.Freeze();
      }
      catch (Exception ex)
      {
        AlvaVio.Library.TimedTrace.WriteException(ex);
      }

      return;
    }

  }
}
