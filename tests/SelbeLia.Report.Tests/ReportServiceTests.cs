using System.IO;
using System.Linq;
using SelbeLia.Report.Common.Adapters;
using SelbeLia.Report.Common.Databases;
using SelbeLia.Report.Common.Sources;
using SelbeLia.Report.Services;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Stimulsoft.Base;
using Stimulsoft.Report;
using Stimulsoft.Report.DataAdapterService;
using Stimulsoft.Report.Dictionary;

namespace SelbeLia.Report.Tests
{
    [TestClass]
    public class ReportServiceTests : ReportTestBase
    {
        [TestMethod]
        public void ReportServiceCopiesDefaultSettingsAndRegistersScadaDataSources()
        {
            string folder;
            var project = CreateProject(out folder);
            var report = CreateReport(project, "Shift");

            var service = report.GetService<ReportService>();
            Assert.IsNotNull(service);
            Assert.IsTrue(ReportInitializer.IsInitialized);

            // The settings shipped in the program's Config\Report are copied into the working folder.
            var settings = Path.Combine(WorkingFolder, "Config", "Report", "DefaultReport.settings");
            Assert.IsTrue(File.Exists(settings));
            // The code joins the folder with backslashes (MONO_IOMAP=all maps them here).
            Assert.AreEqual(settings, StiOptions.Configuration.DefaultReportSettingsPath.Replace('\\', '/'));

            var databases = StiConfig.Services.GetServices(typeof(StiDatabase));
            Assert.AreEqual(1, databases.OfType<ScadaProjectDatabase>().Count());
            Assert.IsTrue(databases.OfType<ScadaProjectDatabase>().Single().ServiceEnabled);
            Assert.IsFalse(databases.Single(d => d.GetType() == typeof(StiSqlDatabase)).ServiceEnabled);

            var adapters = StiConfig.Services.GetServices(typeof(StiDataAdapterService));
            Assert.IsTrue(adapters.OfType<ScadaVariableAdapter>().Single().ServiceEnabled);
            Assert.IsTrue(adapters.OfType<ScadaArchiveAdapter>().Single().ServiceEnabled);
            Assert.IsTrue(adapters.OfType<StiVirtualAdapterService>().Single().ServiceEnabled);
            Assert.IsFalse(adapters.Single(a => a.GetType() == typeof(StiSqlAdapterService)).ServiceEnabled);

            Assert.AreEqual(1, StiOptions.Services.DataSource.OfType<ScadaArchiveSource>().Count());
            Assert.AreEqual(1, StiOptions.Services.DataSource.OfType<ScadaVariableSource>().Count());

            // A second service shares the first initialisation and registers nothing again.
            var second = CreateReport(project, "Day").GetService<ReportService>();
            Assert.IsNotNull(second);
            Assert.AreEqual(1, StiConfig.Services.GetServices(typeof(ScadaProjectDatabase)).Count);

            project.Dispose();
            Directory.Delete(folder, true);
        }
    }
}
