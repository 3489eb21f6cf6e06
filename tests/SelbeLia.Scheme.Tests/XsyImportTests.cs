using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.System;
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
    /// The import command (SelbeLia.Program.Import) asks for an XSY file and imports it into the
    /// program it runs on; the tests write the file, load it and import it as the command does.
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

        /// <summary>
        /// The IDE's UI service, whose file choice gives the file. A class can't implement IUIService under
        /// Mono (a WPF type in a signature), so the calls come through a proxy.
        /// </summary>
        private class ChoosingUI : RealProxy
        {
            private readonly string _file;

            public ChoosingUI(string file) : base(typeof(IUIService)) { _file = file; }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                return new ReturnMessage(call.MethodName == "ChooseFile" ? _file : null, null, 0, call.LogicalCallContext, call);
            }
        }

        [TestMethod]
        public void TheImportCommandImportsTheChosenFile()
        {
            string folder;
            var project = CreateProject(out folder);
            var libraryRoot = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "LibraryRoot", "LibraryRoot");
            libraryRoot.ManagementService.InsertChild(TypesManager.Instance.GetItemType("SelbeLia.ProjectLibrary"), "ProjectLibrary", "ProjectLibrary");
            var program = project.RootItem.ManagementService.InsertChild(SchemeTypes.ProgramST, "Main", "Main");
            var file = Path.Combine(folder, "Plant.XSY");
            File.WriteAllText(file, Xsy);

            SystemServices.Instance.AddService(typeof(IUIService), new ChoosingUI(file).GetTransparentProxy());
            try
            {
                program.GetService<BaseCachedFormService>().ExecuteCommand("SelbeLia.Program.Import", null);
            }
            finally
            {
                SystemServices.Instance.RemoveService(typeof(IUIService));
            }

            Assert.IsNotNull(project.RootItem.FindChildByRefName("LibraryRoot/ProjectLibrary/UserTypes").FindChildByDisplayName("Motor"));
            Assert.IsNotNull(program.FindChildByRefName("Declarations").FindChildByDisplayName("Level"));
            project.Dispose();
            Directory.Delete(folder, true);
        }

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

        [TestMethod]
        public void ABlockWithAnEmptyInputGroupIsImported()
        {
            string folder;
            var project = CreateProject(out folder);
            var libraryRoot = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "LibraryRoot", "LibraryRoot");
            libraryRoot.ManagementService.InsertChild(TypesManager.Instance.GetItemType("SelbeLia.ProjectLibrary"), "ProjectLibrary", "ProjectLibrary");
            var program = project.RootItem.ManagementService.InsertChild(SchemeTypes.ProgramST, "Main", "Main");
            var file = Path.Combine(folder, "VFBinstanses.XSY");
            // a block with no inputs: its input group is written empty
            File.WriteAllText(file, Xsy.Replace(@"<variables name=""Enable"" typeName=""BOOL"" />", ""));

            XmlSerializerCache.Load<UnityProXSYFile>(file).Import(program.GetService<BaseCachedFormService>());

            var blinker = project.RootItem.FindChildByRefName("LibraryRoot/ProjectLibrary/FunctionBlocks").FindChildByDisplayName("Blinker").GetService<POUTypeService>();
            Assert.AreEqual(0, blinker.Inputs.Count());
            Assert.AreEqual("Lamp", blinker.Outputs.Single().DisplayName);
            Assert.IsNotNull(program.FindChildByRefName("Declarations").FindChildByDisplayName("Level"));
            project.Dispose();
            Directory.Delete(folder, true);
        }
    }
}
