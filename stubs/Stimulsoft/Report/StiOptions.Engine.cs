// Stand-in for Stimulsoft's StiOptions (Stimulsoft.Report), not served: the engine's global events that
// the report designer control subscribes to.
using Stimulsoft.Report.Design;

namespace Stimulsoft.Report
{
    public sealed partial class StiOptions
    {
        public sealed class Engine
        {
            public sealed class GlobalEvents
            {
                /// <summary>
                /// A designer saves its report (the designer is the sender).
                /// </summary>
                public static event StiSavingObjectEventHandler SavingReportInDesigner;
            }
        }
    }
}
