using System;
using System.IO;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Newtonsoft.Json.Linq;
using SelbeLia.Report.Common;
using SelbeLia.Report.Common.BadValues;
using SelbeLia.Report.Common.Columns;
using SelbeLia.Report.Common.Parameters;
using SelbeLia.Report.Common.Sources;

namespace SelbeLia.Report.Tests
{
    [TestClass]
    public class SaveToJsonRtTests : ReportTestBase
    {
        private static ItemInstance CreateVar(ProjectInstance project, string name, string type)
        {
            var item = project.RootItem.ManagementService.InsertChild(TypesManager.Instance.GetItemType("SelbeLia.Var"), name, name);
            item.SetProperty("SelbeLia.Var.Type", type);
            return item;
        }

        /// <summary>
        /// A report built as the designer builds it (new report, SCADA database, columns dropped from the tree,
        /// an archive parameter linked to a variable), saved in its item, then written for the runtime.
        /// </summary>
        [TestMethod]
        public void SaveToJsonRtWritesRuntimeFieldsOfTheSavedReport()
        {
            string folder;
            var project = CreateProject(out folder);
            var reportItem = CreateReport(project, "Shift");
            var temperature = CreateVar(project, "Temperature", "REAL");
            var flow = CreateVar(project, "Flow", "REAL");
            var start = CreateVar(project, "ShiftStart", "DATE_AND_TIME");

            bool isNew;
            var report = ReportHlp.Load(reportItem, out isNew);
            Assert.IsTrue(isNew);
            ReportHlp.InitDatabase(report);
            var variables = report.Dictionary.DataSources.OfType<ScadaVariableSource>().Single();
            var archive = report.Dictionary.DataSources.OfType<ScadaArchiveSource>().Single();
            variables.Columns.Add(new ScadaVariableConnectColumn(ReportHlp.CreateConnectionInfo(temperature, variables, true)));
            var flowColumn = new ScadaArchiveConnectColumn(ReportHlp.CreateConnectionInfo(flow, archive, true));
            archive.Columns.Add(flowColumn);
            flowColumn.AggregateDataType = AggregateType.Integral;
            flowColumn.IntegrationMethod = IntegrationMethodType.Trapezium;
            flowColumn.BadSettings = new BadValueSettings(false, QualityType.Bad, IntegrationModeType.Before);
            archive.GenerateValuesType = GenerateValueType.Periodic;
            archive.PreferredLayerType = LayerType.Hour;
            archive.ConvertNullsType = ConvertNullType.Inherit;
            report.ConvertNulls = false;
            archive.Deadband = 2.5;
            var begin = archive.Parameters.OfType<ScadaArchiveConnectParameter>().Single(p => p.NameInternal == ScadaParameterBase.StartTimeParamName);
            begin.Connect(start);
            ReportHlp.Save(report, reportItem);

            var outFolder = Path.Combine(folder, "out");
            var path = ReportHlp.SaveToJsonRt(reportItem, outFolder);
            Assert.AreEqual(Path.Combine(outFolder, "Shift.json"), path);
            Assert.IsFalse(ReportHlp.IsJsonRt);
            var dictionary = JObject.Parse(File.ReadAllText(path))["Dictionary"];

            Assert.AreEqual("ScadaDatabase", (string)dictionary["Databases"]["0"]["Ident"]);

            var variablesJson = dictionary["DataSources"]["0"];
            Assert.AreEqual("ScadaDataSource", (string)variablesJson["Ident"]);
            Assert.AreEqual(ScadaSourceBase.VariableSourceName, (string)variablesJson["TableName"]);
            Assert.AreEqual(temperature.DisplayName, (string)variablesJson["Columns"]["0"]["NameInSource"]);
            Assert.AreEqual(temperature.FullName, (string)variablesJson["Columns"]["0"]["Ref"]);
            Assert.AreEqual(typeof(double?).FullName, (string)variablesJson["Columns"]["0"]["Type"]);
            // The linked archive parameter joins the variable source as a column named after its source.
            var beginColumn = variablesJson["Columns"]["1"];
            Assert.AreEqual(archive.Name + "_" + ReportHlp.BeginName, (string)beginColumn["Name"]);
            Assert.AreEqual(archive.Name + "_" + ReportHlp.BeginName, (string)beginColumn["NameInSource"]);
            Assert.AreEqual(start.FullName, (string)beginColumn["Ref"]);

            var archiveJson = dictionary["DataSources"]["1"];
            Assert.AreEqual("ScadaArchiveDataSource", (string)archiveJson["Ident"]);
            Assert.AreEqual(ScadaSourceBase.ArchiveSourceName, (string)archiveJson["TableName"]);
            Assert.AreEqual((int)GenerateValueType.Periodic, (int)archiveJson["FormingMethod"]);
            Assert.AreEqual((int)LayerType.Hour, (int)archiveJson["Layer"]);
            Assert.IsTrue((bool)archiveJson["UseOtherLayers"]);
            // Inherit takes the report's ConvertNulls.
            Assert.IsFalse((bool)archiveJson["ConvertNull"]);
            Assert.IsFalse((bool)archiveJson["ConvertBad"]);
            Assert.AreEqual(2.5, (double)archiveJson["Deadband"]);
            // The time column is written under its internal name.
            Assert.AreEqual(ScadaNotConnectColumn.TimeColumnName, (string)archiveJson["Columns"]["0"]["NameInSource"]);
            var flowJson = archiveJson["Columns"]["1"];
            Assert.AreEqual(flow.FullName, (string)flowJson["Ref"]);
            Assert.AreEqual((int)AggregateType.Integral, (int)flowJson["Aggregation"]["Type"]);
            Assert.AreEqual((int)IntegrationMethodType.Trapezium, (int)flowJson["Aggregation"]["SubType"]);
            // Integration modes (uncertain All, bad Before, stop All) and the 3 marker above the ignore flags
            // (uncertain and stop ignored, bad not) and the result qualities (Uncertain, Bad, Good).
            var quality = ((((((((3 << 2 | 2) << 2 | 3) << 2 | 3) << 3 | 0b101) << 1) << 2 | 3) << 2 | 2) << 2 | 0) << 2;
            Assert.AreEqual(quality, (int)flowJson["Quality"]);
            Assert.AreEqual(ScadaParameterBase.StartTimeParamName, (string)archiveJson["Parameters"]["0"]["NameInternal"]);
            Assert.AreEqual(start.FullName, (string)archiveJson["Parameters"]["0"]["Ref"]);

            project.Dispose();
            Directory.Delete(folder, true);
        }

        [TestMethod]
        public void SaveToJsonRtOfAnItemWithoutReportWritesNoFile()
        {
            string folder;
            var project = CreateProject(out folder);
            var reportItem = CreateReport(project, "Empty");

            var path = ReportHlp.SaveToJsonRt(reportItem, folder);
            Assert.IsFalse(File.Exists(path));

            project.Dispose();
            Directory.Delete(folder, true);
        }
    }
}
