using System.IO;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Types;

namespace SelbeLia.Scheme.Tests
{
    [TestClass]
    public class STCompileTests : SchemeTestBase
    {
        private static ItemInstance AddVar(ItemInstance pou, string name, string type)
        {
            var v = pou.FindChildByRefName("Declarations").ManagementService.InsertChild(SchemeTypes.LocalVar, name, name);
            v.GetService<ValueTypeService>().ValueTypeString = type;
            return v;
        }

        [TestMethod]
        public void CompileOfACleanProgramGivesNoErrors()
        {
            string folder;
            var project = CreateProject(out folder);
            var program = project.RootItem.ManagementService.InsertChild(SchemeTypes.ProgramST, "Main", "Main");
            AddVar(program, "counter", "INT");
            program.FindChildByRefName("Scheme").SetProperty("Designer.Font.Text", "counter := counter + 1;");

            var service = program.GetService<BaseCachedFormService>();
            service.ExecuteCommand("Compile", null);

            StringAssert.Contains(service.STFullText, "counter");
            Assert.AreEqual(0, service.Errors.Count, string.Join("; ", service.Errors.Select(e => e.Message)));
            project.Dispose();
            Directory.Delete(folder, true);
        }

        [TestMethod]
        public void CompileReportsAnUndeclaredVariable()
        {
            string folder;
            var project = CreateProject(out folder);
            var program = project.RootItem.ManagementService.InsertChild(SchemeTypes.ProgramST, "Main", "Main");
            AddVar(program, "counter", "INT");
            program.FindChildByRefName("Scheme").SetProperty("Designer.Font.Text", "counter := missing + 1;");

            var service = program.GetService<BaseCachedFormService>();
            service.ExecuteCommand("Compile", null);

            Assert.AreEqual(1, service.Errors.Count);
            StringAssert.Contains(service.Errors[0].Message, "missing");
            project.Dispose();
            Directory.Delete(folder, true);
        }

        [TestMethod]
        public void AStructuresOwnInitialValueFollowsEndStructNotItsMembers()
        {
            string folder;
            var project = CreateProject(out folder);
            var point = project.RootItem.ManagementService.InsertChild(SchemeTypes.Struct, "Point", "Point");
            point.ManagementService.InsertChild(SchemeTypes.StructField, "X", "X").GetService<ValueTypeService>().ValueTypeString = "INT";

            var service = point.GetService<BaseCachedFormService>();
            service.TranslateSync();
            var lines = service.STHeaderText.Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

            CollectionAssert.AreEqual(new[] { "TYPE Point:", "STRUCT", "X: INT := 0;" }, lines.Take(3).ToArray(), service.STHeaderText);
            StringAssert.StartsWith(lines[3], "END_STRUCT");
            StringAssert.EndsWith(lines[3], ";");
            Assert.AreEqual("END_TYPE", lines[4]);
            project.Dispose();
            Directory.Delete(folder, true);
        }

        [TestMethod]
        public void AConstantParameterBeforeAnInputIsDeclaredWithTheInputs()
        {
            string folder;
            var project = CreateProject(out folder);
            var program = project.RootItem.ManagementService.InsertChild(SchemeTypes.ProgramST, "Main", "Main");
            foreach (var name in new[] { "limit", "level" })
            {
                var parameter = program.FindChildByRefName("Parameters").ManagementService.InsertChild(SchemeTypes.ProgramParam, name, name);
                parameter.GetService<ValueTypeService>().ValueTypeString = "INT";
                parameter.SetProperty(SchemeProperties.AccessType, name == "limit" ? AccessTypes.Constant : AccessTypes.Input);
            }
            program.FindChildByRefName("Scheme").SetProperty("Designer.Font.Text", "level := limit;");

            var service = program.GetService<BaseCachedFormService>();
            service.ExecuteCommand("Compile", null);

            StringAssert.Contains(service.STFullText, "VAR_INPUT");
            Assert.IsFalse(service.STFullText.Contains("VAR_IN_OUT"), service.STFullText);
            Assert.AreEqual(0, service.Errors.Count, string.Join("; ", service.Errors.Select(e => e.Message)));
            project.Dispose();
            Directory.Delete(folder, true);
        }
    }
}
