using System.Windows.Controls;
using SelbeLia.Report.Common;
using Stimulsoft.Report.Wpf;

namespace SelbeLia.Report.UI.Controls
{
    /// <summary>
    /// Окно предварительного просмотра отчета: просмотрщик движка отчетов с отчетом (без отчета просмотрщик пуст).
    /// </summary>
    public class ReportViewerControl : UserControl
    {
        public ReportViewerControl(ScadaReport report)
        {
            Content = new StiWpfViewerControl { Report = report };
        }
    }
}
