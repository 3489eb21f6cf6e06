/*
 * Rule that only applies to a start node of intersection type Y whose Y differs from the end
 * node's. It collects whatever the trace service returns for the segments from the start to each
 * of its two disperse points.
 */
using System.Collections.Generic;
using System.Windows;

namespace AlvaVio.Framework.Designer.UI.Services
{
    /// <summary>
    /// 4_2 Уводим наружу точки, отличные по Y и соответствующие InterType.Y
    /// </summary>
    public class DisperseYRule : TraceRule
    {
        /// <summary>
        /// Reused and cleared on every call, so a returned list stays valid only until this rule
        /// runs again.
        /// </summary>
        private readonly List<CalcPoint> list = new List<CalcPoint>();

        public override List<CalcPoint> ChoosePoint(CalcPoint startPoint, CalcPoint endPoint, Point oldPoint,
            int snap)
        {
            // Returning null marks the rule as not applicable, which is different from an empty
            // list.
            if (startPoint.Point.Y == endPoint.Point.Y)
                return null;

            if (startPoint.IntersectionPoint != InterType.Y)
                return null;

            list.Clear();
            // A null result from the service adds nothing; results from both disperse points are
            // appended in order.
            var c = Service.CheckYIntersection(startPoint, startPoint.Disperse1);
            if (c != null)
                list.AddRange(c);

            c = Service.CheckYIntersection(startPoint, startPoint.Disperse2);
            if (c != null)
                list.AddRange(c);

            return list;
        }
    }
}
