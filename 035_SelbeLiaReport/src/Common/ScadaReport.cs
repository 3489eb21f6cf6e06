/*
 * A Stimulsoft StiReport subclass that only adds a parameterless constructor delegating to the
 * base.
 */
using System.Drawing.Drawing2D;
using Stimulsoft.Report;
using Stimulsoft.Report.Dictionary;
using Stimulsoft.Report.Components;

namespace SelbeLia.Report.Common
{
    public class ScadaReport : StiReport
    {
        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public ScadaReport()
            : base()
        {
        }
    }
}
