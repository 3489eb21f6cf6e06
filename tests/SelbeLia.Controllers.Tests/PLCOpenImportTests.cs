using System.IO;
using AlvaVio.Framework.Core.Common;
using System.Reflection;
using AlvaVio.Library;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using PLCOpenXML;
using SelbeLia.Controllers.Adapters.ImportPLCOpen;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Types;

namespace SelbeLia.Controllers.Tests
{
    /// <summary>
    /// The controller's "Импортировать..." action (DebugControllerInstance.DoCustomAction) creates ImportPLCOpenService on
    /// the controller item; Import() asks for the file through IUIService's file dialog (WPF, which doesn't run under Mono),
    /// so the test does what Import() does after the dialog: loads the file and imports it in the action's transaction.
    /// </summary>
    public partial class ControllerConfigurationTests
    {
        private const string PlcOpenXml = @"<?xml version=""1.0"" encoding=""utf-8""?>
<project xmlns=""http://www.plcopen.org/xml/tc6_0201"" xmlns:xhtml=""http://www.w3.org/1999/xhtml"">
  <fileHeader companyName=""Test"" productName=""Test"" productVersion=""1"" creationDateTime=""2026-01-01T00:00:00"" />
  <contentHeader name=""Test""><coordinateInfo /></contentHeader>
  <types>
    <dataTypes />
    <pous>
      <pou name=""Counter"" pouType=""program"">
        <interface>
          <inputVars><variable name=""step""><type><INT /></type></variable></inputVars>
          <localVars><variable name=""ticks""><type><DINT /></type></variable></localVars>
        </interface>
        <body><ST><xhtml:p>ticks := ticks + step;</xhtml:p></ST></body>
      </pou>
    </pous>
  </types>
  <instances><configurations /></instances>
</project>";

        [TestMethod]
        public void PLCOpenImport_CreatesTheSTProgramWithItsVariablesAndText()
        {
            string folder;
            var project = CreateProject(out folder);
            var controller = AddController(project);
            var file = Path.Combine(folder, "Counter.xml");
            File.WriteAllText(file, PlcOpenXml);
            var service = new ImportPLCOpenService(controller);

            using (var trans = controller.ActionManager.CreateTransaction("Импорт проекта"))
            {
                var root = XmlSerializerCache.Load<project>(file);
                typeof(ImportPLCOpenService).GetMethod("Import", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(service, new object[] { root });
                trans.Commit();
            }

            var counter = controller.FindChildByRefName("Programs").FindChildByDisplayName("Counter");
            Assert.IsTrue(counter.ItemType.Is(SchemeTypes.ProgramST));
            var pou = counter.GetService<POUTypeService>();
            Assert.AreEqual("ticks := ticks + step;", pou.AlgoritmInstance.GetPropertyValue<string>("Designer.Font.Text").Trim());
            var step = counter.FindChildByRefName("Parameters").FindChildByDisplayName("step");
            Assert.AreEqual(AccessTypes.Input, step.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType));
            Assert.AreEqual("INT", step.GetService<ValueTypeService>().ValueTypeString);
            Assert.AreEqual("DINT", counter.FindChildByRefName("Declarations").FindChildByDisplayName("ticks").GetService<ValueTypeService>().ValueTypeString);
            project.Dispose();
            Directory.Delete(folder, true);
        }
    }
}
