using System.IO;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project.VersionConverter;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.SelbeLia.Common;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TestSupport;
using Controllers.Configuration.ExtraBlockConfig;
using SelbeLia.Controllers.Adapters;
using SelbeLia.Controllers.Services.ConfigurationService;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services.ValueType;

namespace SelbeLia.Controllers.Tests
{
    /// <summary>
    /// ControllerConfigurationService.CreateConfig and the project version converter on a project made in the XML store,
    /// with the shipped type configuration.
    /// </summary>
    [TestClass]
    public partial class ControllerConfigurationTests
    {
        [ClassInitialize]
        public static void Init(TestContext context)
        {
            TypesEnvironment.Start(290);
        }

        [ClassCleanup]
        public static void Cleanup()
        {
            TypesEnvironment.Stop();
        }

        private static ProjectInstance CreateProject(out string folder)
        {
            // The SelbeLia project template, which creates the libraries folder (LibraryRoot) and the object tree (ObjectRoot).
            return TypesEnvironment.CreateProject("controllers-tests-", out folder, SelbeLiaTypes.GeneralProjectTemplate);
        }

        /// <summary>
        /// A node (made with its main task); programName adds a declaration of a program to the node's programs.
        /// </summary>
        private static ItemInstance AddController(ProjectInstance project, string programName = null, ItemInstance program = null)
        {
            // Under the system root ("Система"), where the editor puts a node.
            var controller = project.RootItem.FindChildByRefName(SelbeLiaRefNames.SystemRoot).ManagementService.InsertChild(SelbeLiaTypes.Controller, "Node1", "Node1");
            if (programName != null)
            {
                var programs = controller.ManagementService.GetOrInsertChild("Programs");
                var declaration = programs.ManagementService.InsertChild(SchemeTypes.POUDeclarationInObject, programName, programName);
                if (program != null)
                    project.ManagementService.AddLink(CommonLinks.Reference, declaration, program);
            }
            return controller;
        }

        [TestMethod]
        public void CreateConfig_WritesTheConfigurationFilesAndTheTasksLua()
        {
            string folder;
            var project = CreateProject(out folder);
            var service = AddController(project).GetService<ControllerConfigurationService>();

            var ok = service.CreateConfig();

            Assert.IsTrue(ok, string.Join("; ", service.Errors.Select(e => e.Message + " " + e.Description)));
            var cfg = Path.Combine(service.FolderPath, "cfg");
            StringAssert.Contains(File.ReadAllText(Path.Combine(cfg, "_files.xml")), "cfg/VMInfo.json");
            StringAssert.Contains(File.ReadAllText(Path.Combine(cfg, "VMInfo.json")), "\"Name\":\"Node1\"");
            StringAssert.Contains(File.ReadAllText(Path.Combine(cfg, "ProjInfo.json")), "\"NodeName\":\"Node1\"");
            var mainTask = service.Config.POUTaskConfigs.Values.Single(task => task.TaskItem.RefName == "MainTask");
            StringAssert.Contains(mainTask.ConfigCreator.TranslatedLUACode, "MainTask");
            project.Dispose();
            Directory.Delete(folder, true);
            Directory.Delete(Path.GetDirectoryName(service.FolderPath), true);
        }

        [TestMethod]
        public void CreateConfig_GivesTheProjectsIdWhichTheXmlStoreKeepsOnReopening()
        {
            string folder;
            var project = CreateProject(out folder);
            var service = AddMenu.Add(project.RootItem.FindChildByRefName(SelbeLiaRefNames.SystemRoot), "Узел Стандартный").GetService<ControllerConfigurationService>();
            Assert.IsTrue(service.CreateConfig());
            var id = service.Config.ExtraBlockProps.GetProperty<string>(ExtraBlockProps.PropertyIDs.ProjectId);
            Assert.IsFalse(string.IsNullOrEmpty(id));

            // the editor's Save, then its Open of the project's file
            var store = project.StoreProjectService;
            store.SaveProject();
            project.Dispose();
            var reopened = CommonStores.XMLFileStore.CreateInstance().GetService<StoreService>();
            reopened.Location = store.Location;
            var loaded = reopened.OpenProject();
            service = loaded.RootItem.FindChildByRefName(SelbeLiaRefNames.SystemRoot).Childs.Single().GetService<ControllerConfigurationService>();

            Assert.IsTrue(service.CreateConfig());
            Assert.AreEqual(id, service.Config.ExtraBlockProps.GetProperty<string>(ExtraBlockProps.PropertyIDs.ProjectId));
            loaded.Dispose();
            Directory.Delete(folder, true);
            Directory.Delete(Path.GetDirectoryName(service.FolderPath), true);
        }

        [TestMethod]
        public void CreateConfig_JoinsTheCodeOfTheNodesSTProgramToTheTasksLua()
        {
            string folder;
            var project = CreateProject(out folder);
            var counter = project.RootItem.ManagementService.InsertChild(SchemeTypes.ProgramST, "Counter", "Counter");
            counter.FindChildByRefName("Declarations").ManagementService.InsertChild(SchemeTypes.LocalVar, "ticks", "ticks").GetService<ValueTypeService>().ValueTypeString = "INT";
            counter.FindChildByRefName("Scheme").SetProperty("Designer.Font.Text", "ticks := ticks + 7;");
            var service = AddController(project, "Main", counter).GetService<ControllerConfigurationService>();

            var ok = service.CreateConfig();

            Assert.IsTrue(ok, string.Join("; ", service.Errors.Select(e => e.Message + " " + e.Description)));
            var mainTask = service.Config.POUTaskConfigs.Values.Single(task => task.TaskItem.RefName == "MainTask");
            StringAssert.Contains(mainTask.ConfigCreator.TranslatedLUACode, "ticks");
            StringAssert.Contains(mainTask.ConfigCreator.TranslatedLUACode, "7");
            // The tasks' Lua reaches cfg inside config.bin, written by SaveControllerConfig.
            service.SaveControllerConfig();
            StringAssert.Contains(File.ReadAllText(Path.Combine(service.FolderPath, "cfg", "config.bin")), "self._ticks+7");
            project.Dispose();
            Directory.Delete(folder, true);
            Directory.Delete(Path.GetDirectoryName(service.FolderPath), true);
        }

        [TestMethod]
        public void CreateConfig_GivesTheNodesAdapterTheWebPortOfItsSettings()
        {
            string folder;
            var project = CreateProject(out folder);
            var node = AddController(project);
            AdapterUtils.SetSettingValue(node, "WebPort", 8080, true);
            var service = node.GetService<ControllerConfigurationService>();

            Assert.IsTrue(service.CreateConfig());
            Assert.AreEqual(8080, ((DebugControllerInstance)service.Config.Instance).EffectiveWebPort);
            project.Dispose();
            Directory.Delete(folder, true);
            Directory.Delete(Path.GetDirectoryName(service.FolderPath), true);
        }

        [TestMethod]
        public void CreateConfig_ReportsAProgramWithoutType()
        {
            string folder;
            var project = CreateProject(out folder);
            var service = AddController(project, "Main").GetService<ControllerConfigurationService>();

            var ok = service.CreateConfig();

            Assert.IsFalse(ok);
            StringAssert.Contains(service.Errors.First().Message, "\"Main\"");
            project.Dispose();
            Directory.Delete(folder, true);
            Directory.Delete(Path.GetDirectoryName(service.FolderPath), true);
        }
    
        [TestMethod]
        public void VersionConverter_BringsAnOlderProjectToTheCurrentVersion()
        {
            string folder;
            var project = CreateProject(out folder);
            var objects = project.RootItem.FindChildByRefName("ObjectRoot");
            // An older project: its version below the configuration's, the objects folder (DefId 2 of the root) of a type
            // the root's definition no longer gives it.
            objects.ChangeItemType(CommonItems.Item);
            project.RootItem.SetProperty(CommonProperties.ProjectVersion, "1.40");

            // As the database store does on opening a project.
            project.GetService<ProjectVersionConverterService>().DoUpdateIfNeed();

            Assert.AreEqual("1.53", project.RootItem.GetPropertyValue<string>(CommonProperties.ProjectVersion));
            Assert.AreEqual(0, objects.FindPropertyValue(CommonProperties.DefId, 0));
            project.Dispose();
            Directory.Delete(folder, true);
        }
    }
}
