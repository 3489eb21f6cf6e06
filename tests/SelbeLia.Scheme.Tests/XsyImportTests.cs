using System.IO;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Library;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.CompileService.Import;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Types;

namespace SelbeLia.Scheme.Tests
{
    /// <summary>
    /// The import command (SelbeLia.Program.Import) reads a fixed developer path; the test follows
    /// the same path through the code: the XSY file it writes is loaded and imported into the
    /// program the command runs on.
    /// </summary>
    [TestClass]
    public class XsyImportTests : SchemeTestBase
    {
        private const string Xsy = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<VariablesExchangeFile>
  <DDTSource DDTName=""Motor"" version=""0.01"">
    <structure>
      <variables name=""Speed"" typeName=""INT"" />
      <variables name=""Running"" typeName=""BOOL"" />
    </structure>
  </DDTSource>
  <FBSource nameOfFBType=""Blinker"" version=""0.01"">
    <inputParameters>
      <variables name=""Enable"" typeName=""BOOL"" />
    </inputParameters>
    <outputParameters>
      <variables name=""Lamp"" typeName=""BOOL"" />
    </outputParameters>
    <privateLocalVariables>
      <variables name=""Count"" typeName=""INT"" />
    </privateLocalVariables>
    <FBProgram name=""Body"">
      <STSource>Count := Count + 1; Lamp := Enable;</STSource>
    </FBProgram>
  </FBSource>
  <dataBlock>
    <variables name=""Level"" typeName=""UINT"">
      <variableInit value=""5"" />
    </variables>
  </dataBlock>
</VariablesExchangeFile>";

        [TestMethod]
        public void XsyImportCreatesTypesBlocksAndVariables()
        {
            string folder;
            var project = CreateProject(out folder);
            var libraryRoot = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "LibraryRoot", "LibraryRoot");
            libraryRoot.ManagementService.InsertChild(TypesManager.Instance.GetItemType("SelbeLia.ProjectLibrary"), "ProjectLibrary", "ProjectLibrary");
            var program = project.RootItem.ManagementService.InsertChild(SchemeTypes.ProgramST, "Main", "Main");
            var file = Path.Combine(folder, "VFBinstanses.XSY");
            File.WriteAllText(file, Xsy);

            XmlSerializerCache.Load<UnityProXSYFile>(file).Import(program.GetService<BaseCachedFormService>());

            var library = project.RootItem.FindChildByRefName("LibraryRoot/ProjectLibrary");
            var motor = library.FindChildByRefName("UserTypes").FindChildByDisplayName("Motor");
            Assert.IsTrue(motor.ItemType.Is(SchemeTypes.Struct));
            Assert.AreEqual("BOOL", motor.FindChildByDisplayName("Running").GetService<ValueTypeService>().ValueTypeString);
            var blinker = library.FindChildByRefName("FunctionBlocks").FindChildByDisplayName("Blinker");
            var blinkerService = blinker.GetService<POUTypeService>();
            Assert.AreEqual("Count := Count + 1; Lamp := Enable;", blinkerService.AlgoritmInstance.GetPropertyValue<string>("Designer.Font.Text"));
            Assert.AreEqual(AccessTypes.Output, blinkerService.Outputs.Single().GetPropertyValue<AccessTypes>(SchemeProperties.AccessType));
            Assert.AreEqual("Enable", blinkerService.Inputs.Single().DisplayName);
            Assert.AreEqual("INT", blinkerService.Declarations.Single().GetService<ValueTypeService>().ValueTypeString);
            var level = program.FindChildByRefName("Declarations").FindChildByDisplayName("Level").GetService<ValueTypeService>();
            Assert.AreEqual("UINT", level.ValueTypeString);
            Assert.AreEqual("5", level.Value?.ToString());

            // The imported block compiles as the IDE compiles it.
            var compile = blinker.GetService<BaseCachedFormService>();
            compile.ExecuteCommand("Compile", null);
            Assert.AreEqual(0, compile.Errors.Count, string.Join("; ", compile.Errors.Select(e => e.Message)));
            project.Dispose();
            Directory.Delete(folder, true);
        }
    }
}
