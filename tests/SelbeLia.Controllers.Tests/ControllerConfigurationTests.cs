using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Library;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Controllers.Services.ConfigurationService;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services.ValueType;

namespace SelbeLia.Controllers.Tests
{
    /// <summary>
    /// ControllerConfigurationService.CreateConfig on a project made in the XML store, with the shipped type configuration.
    /// </summary>
    [TestClass]
    public class ControllerConfigurationTests
    {
        private static Process _xvfb;

        [ClassInitialize]
        public static void Init(TestContext context)
        {
            // Creating items sets the WinForms wait cursor, which under Mono needs an X display.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")) && File.Exists("/usr/bin/Xvfb"))
            {
                var display = ":" + (290 + Process.GetCurrentProcess().Id % 100);
                _xvfb = Process.Start(new ProcessStartInfo("/usr/bin/Xvfb", display + " -nolisten tcp") { UseShellExecute = false });
                Environment.SetEnvironmentVariable("DISPLAY", display);
                Thread.Sleep(1000);
            }
            SystemServices.Init();
            TypesManager.InitInstance(new[] { PathUtils.GetAssemblyDirectory(typeof(TypesManager)) });
        }

        [ClassCleanup]
        public static void Cleanup()
        {
            TypesManager.UnloadInstance();
            SystemServices.DisposeInstance();
            if (_xvfb != null && !_xvfb.HasExited)
                _xvfb.Kill();
        }

        private static ProjectInstance CreateProject(out string folder)
        {
            folder = Path.Combine(Path.GetTempPath(), "controllers-tests-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            var store = CommonStores.XMLFileStore.CreateInstance().GetService<StoreService>();
            store.SetLocationByProjectName(folder, "Test");
            var project = store.CreateProject(TypesManager.Instance.DefaultProjectTemplate);
            // The database store gives a project its id; the XML store leaves it unset (as 020's tests, the test sets it).
            project.ProjectId = Guid.NewGuid().ToString();
            // The project's libraries folder, which the configuration reads as its library task's root.
            project.RootItem.ManagementService.InsertChild(TypesManager.Instance.GetItemType("SelbeLia.ProjectIncludedLibraries"), "Библиотеки", "LibraryRoot");
            // The object tree, which the configuration searches for the objects assigned to the controller.
            project.RootItem.ManagementService.InsertChild(CommonItems.GroupItem, "Объекты", "ObjectRoot");
            return project;
        }

        /// <summary>
        /// A node with its main task; programName adds a declaration of a program to the node's programs.
        /// </summary>
        private static ItemInstance AddController(ProjectInstance project, string programName = null)
        {
            var controller = project.RootItem.ManagementService.InsertChild(TypesManager.Instance.GetItemType("SelbeLia.Tests.Controller"), "Node1", "Node1");
            var tasks = controller.ManagementService.InsertChild(CommonItems.GroupItem, "Задачи", "Tasks");
            tasks.ManagementService.InsertChild(SchemeTypes.Task, "MainTask", "MainTask");
            if (programName != null)
            {
                var programs = controller.ManagementService.InsertChild(CommonItems.GroupItem, "Программы", "Programs");
                programs.ManagementService.InsertChild(TypesManager.Instance.GetItemType("SelbeLia.Tests.ProgramInTask"), programName, programName);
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
    }
}
