// Stand-in for Stimulsoft's WPF report viewer (Stimulsoft.Report.Wpf), not served: a control holding the
// report to preview; the stand-in renders no pages, it shows the report's data sources by name.
using System.Linq;
using System.Windows.Controls;

namespace Stimulsoft.Report.Wpf
{
    public class StiWpfViewerControl : UserControl
    {
        private StiReport report;

        public StiReport Report
        {
            get { return report; }
            set
            {
                report = value;
                Content = new TextBlock
                {
                    Text = report == null ? string.Empty : string.Join("\n", report.Dictionary.DataSources.Select(s => s.Name))
                };
            }
        }
    }
}
