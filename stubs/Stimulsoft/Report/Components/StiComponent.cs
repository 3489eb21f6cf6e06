// Stand-in for Stimulsoft's report components (Stimulsoft.Report.Components), not served: the named parts
// of a report's pages; the stand-in renders nothing, so a report here has no components of its own.
using System.Collections.Generic;

namespace Stimulsoft.Report.Components
{
    public class StiComponent
    {
        public string Name { get; set; }
    }

    public class StiComponentsCollection : List<StiComponent>
    {
    }
}
