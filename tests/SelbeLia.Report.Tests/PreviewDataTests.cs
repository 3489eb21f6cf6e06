using System.IO;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Types;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Report.Common;
using SelbeLia.Report.Common.Columns;
using SelbeLia.Report.Common.Sources;
using SelbeLia.Report.Services;

namespace SelbeLia.Report.Tests
{
    [TestClass]
    public class PreviewDataTests : ReportTestBase
    {
        /// <summary>
        /// The designer's preview connects the variable source through its registered adapter: one row with the
        /// variables' initial values; a variable without one reads as its type's default while the report converts
        /// nulls, and as null otherwise.
        /// </summary>
        [TestMethod]
        public void VariableSourcePreviewRowHoldsInitialValuesAndConvertsNulls()
        {
            string folder;
            var project = CreateProject(out folder);
            var reportItem = CreateReport(project, "Preview");
            Assert.IsNotNull(reportItem.GetService<ReportService>());
            var varType = TypesManager.Instance.GetItemType("SelbeLia.Var");
            var level = project.RootItem.ManagementService.InsertChild(varType, "Level", "Level");
            level.SetProperty("SelbeLia.Var.Type", "REAL");
            level.SetProperty("SelbeLia.Var.InitialValue", "2.5");
            var pumps = project.RootItem.ManagementService.InsertChild(varType, "Pumps", "Pumps");
            pumps.SetProperty("SelbeLia.Var.Type", "INT");

            bool isNew;
            var report = ReportHlp.Load(reportItem, out isNew);
            ReportHlp.InitDatabase(report);
            var variables = report.Dictionary.DataSources.OfType<ScadaVariableSource>().Single();
            variables.Columns.Add(new ScadaVariableConnectColumn(ReportHlp.CreateConnectionInfo(level, variables, true)));
            variables.Columns.Add(new ScadaVariableConnectColumn(ReportHlp.CreateConnectionInfo(pumps, variables, true)));

            variables.Connect(null, true);
            Assert.AreEqual(1, variables.DataTable.Rows.Count);
            Assert.AreEqual(2.5, variables["Level"]);
            Assert.AreEqual(0, variables["Pumps"]);
            report.ConvertNulls = false;
            Assert.IsNull(variables["Pumps"]);

            project.Dispose();
            Directory.Delete(folder, true);
        }
    }
}
