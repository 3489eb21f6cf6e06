/*
 * Rule for a horizontal move: when start and end differ in X, it has the trace service check the
 * segment from the start to the end's X.
 */
using System.Collections.Generic;
using System.Windows;

namespace AlvaVio.Framework.Designer.UI.Services
{
    /// <summary>
    /// Трассировка: Итерируемое правило, отвечающее за построение сигнала по горизонтали
    /// </summary>
    public class IterateXRule : TraceRule
    {
        public override List<CalcPoint> ChoosePoint(CalcPoint startPoint, CalcPoint endPoint, Point oldPoint, int snap)
        {
            var x1 = startPoint.Point.X;
            var x2 = endPoint.Point.X;

            if (x1 == x2)
                return null;
           
            // Keeps the start's Y, so the target point lies on the same horizontal line as the
            // start.
            var disperse2 = new Point(x2, startPoint.Point.Y);
            return Service.CheckXIntersection(startPoint, disperse2);
        }
    }
}
