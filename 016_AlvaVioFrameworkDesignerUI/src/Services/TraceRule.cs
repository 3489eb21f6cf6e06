/*
 * Base class for trace rules, each of which proposes candidate nodes for the next step of a route.
 */
using System.Collections.Generic;
using System.Windows;
using AlvaVio.Framework.UI;

namespace AlvaVio.Framework.Designer.UI.Services
{
    /// <summary>
    /// Базовый класс алгоритма
    /// </summary>
    public class TraceRule
    {
        /// <summary>
        /// Trace service that derived rules call for intersection checks; it has to be set before
        /// ChoosePoint runs.
        /// </summary>
        public TraceRouteService Service;

        
        /// <summary>
        /// The default returns null, the same value derived rules return when they do not apply.
        /// </summary>
        public virtual List<CalcPoint> ChoosePoint(CalcPoint startPoint, CalcPoint endPoint, Point oldPoint, int snap)
        {
            return null;
        }
    }
}
