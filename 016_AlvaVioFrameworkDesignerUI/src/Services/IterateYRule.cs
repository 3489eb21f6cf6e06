/*
 * Rule for a vertical move: when start and end differ in Y, it has the trace service check the
 * segment from the start to the end's Y.
 */
using System.Collections.Generic;
using System.Windows;

namespace AlvaVio.Framework.Designer.UI.Services
{
    /// <summary>
    /// Трассировка: Итерируемое правило, отвечающее за построение сигнала по вертикали
    /// </summary>
    public class IterateYRule : TraceRule
    {
        public override List<CalcPoint> ChoosePoint(CalcPoint startPoint, CalcPoint endPoint, Point oldPoint, int snap)
        {
            var y1 = startPoint.Point.Y;
            var y2 = endPoint.Point.Y;

            if (y1 == y2)            
                return null;
            
            // Keeps the start's X, so the target point lies on the same vertical line as the
            // start.
            var disperse2 = new Point(startPoint.Point.X, y2);
            return Service.CheckYIntersection(startPoint, disperse2);
        }
    }
}
