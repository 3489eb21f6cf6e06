using System.IO;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Types;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Report.Common;
using SelbeLia.Report.Common.Columns;
using SelbeLia.Report.Common.Sources;

namespace SelbeLia.Report.Tests
{
    [TestClass]
    public class ConnectionTests : ReportTestBase
    {
        /// <summary>
        /// Items dropped on a source get column names that are identifiers unique in the report: spaces go
        /// (the next letter upper case), a taken name (or the reserved Time) gets a number, a leading digit an '_'.
        /// </summary>
        [TestMethod]
        public void DroppedItemsGetUniqueIdentifierNames()
        {
            string folder;
            var project = CreateProject(out folder);
            var reportItem = CreateReport(project, "Names");
            var varType = TypesManager.Instance.GetItemType("SelbeLia.Var");
            bool isNew;
            var report = ReportHlp.Load(reportItem, out isNew);
            ReportHlp.InitDatabase(report);
            var variables = report.Dictionary.DataSources.OfType<ScadaVariableSource>().Single();

            var flow = project.RootItem.ManagementService.InsertChild(varType, "flow rate", "Flow1");
            variables.Columns.Add(new ScadaVariableConnectColumn(ReportHlp.CreateConnectionInfo(flow, variables, true)));
            Assert.AreEqual("flowRate", variables.Columns.Last().Name);
            var flow2 = project.RootItem.ManagementService.InsertChild(varType, "flow rate", "Flow2");
            Assert.AreEqual("flowRate2", ReportHlp.CreateConnectionInfo(flow2, variables, true).DisplayName);
            var time = project.RootItem.ManagementService.InsertChild(varType, "Time", "Time");
            Assert.AreEqual("Time2", ReportHlp.CreateConnectionInfo(time, variables, true).DisplayName);
            var first = project.RootItem.ManagementService.InsertChild(varType, "1st", "First");
            Assert.AreEqual("_1st", ReportHlp.CreateConnectionInfo(first, variables, true).DisplayName);

            project.Dispose();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Entering a link's ID or name in the property grid links the column to that item of the report's
        /// project; one that names no item unlinks it.
        /// </summary>
        [TestMethod]
        public void EnteredConnectionIdOrNameRelinksTheColumn()
        {
            string folder;
            var project = CreateProject(out folder);
            var reportItem = CreateReport(project, "Links");
            var varType = TypesManager.Instance.GetItemType("SelbeLia.Var");
            var level = project.RootItem.ManagementService.InsertChild(varType, "Level", "Level");
            var flow = project.RootItem.ManagementService.InsertChild(varType, "Flow", "Flow");
            bool isNew;
            var report = ReportHlp.Load(reportItem, out isNew);
            ReportHlp.InitDatabase(report);
            var variables = report.Dictionary.DataSources.OfType<ScadaVariableSource>().Single();
            var column = new ScadaVariableConnectColumn(ReportHlp.CreateConnectionInfo(level, variables, true));
            variables.Columns.Add(column);
            Assert.AreSame(level, column.Item);

            column.ConnectionNameDisplay = flow.FullName;
            Assert.AreSame(flow, column.Item);
            Assert.AreEqual(ReportHlp.GetItemID(flow), column.ConnectionIdDisplay);

            column.ConnectionIdDisplay = ReportHlp.GetItemID(level);
            Assert.AreSame(level, column.Item);
            Assert.AreEqual(level.FullName, column.ConnectionFullPath);

            column.ConnectionNameDisplay = "NoSuchItem";
            Assert.IsNull(column.Item);
            Assert.IsNull(column.ConnectionID);

            project.Dispose();
            Directory.Delete(folder, true);
        }
    }
}
