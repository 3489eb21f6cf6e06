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
using SelbeLia.Controllers.RT.Services;
using SelbeLia.Controllers.RT.Services.ControllerManager;
using SelbeLia.Controllers.RT.Services.ProjectManager;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services.ValueType;

namespace SelbeLia.Controllers.RT.Tests
{
    /// <summary>
    /// The current value of a program variable (ItemDebugService) in a project made in the XML store with the shipped
    /// type configuration. No node session runs here (the controller's SUBSCRIPTION library that decodes values is not
    /// in the tree), so the service is followed up to the session.
    /// </summary>
    [TestClass]
    public class ItemDebugServiceTests
    {
        private static Process _xvfb;

        [ClassInitialize]
        public static void Init(TestContext context)
        {
            // Creating items sets the WinForms wait cursor, which under Mono needs an X display.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")) && File.Exists("/usr/bin/Xvfb"))
            {
                var display = ":" + (190 + Process.GetCurrentProcess().Id % 100);
                _xvfb = Process.Start(new ProcessStartInfo("/usr/bin/Xvfb", display + " -nolisten tcp") { UseShellExecute = false });
                Environment.SetEnvironmentVariable("DISPLAY", display);
                for (var i = 0; i < 50 && !File.Exists("/tmp/.X11-unix/X" + display.Substring(1)); i++) Thread.Sleep(200);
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

        [TestMethod]
        public void AVariableShowsNoValueAndOffersNoFixUntilTheProjectRuns()
        {
            var folder = Path.Combine(Path.GetTempPath(), "controllers-rt-tests-" + Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            var store = CommonStores.XMLFileStore.CreateInstance().GetService<StoreService>();
            store.SetLocationByProjectName(folder, "Test");
            var project = store.CreateProject(TypesManager.Instance.ProjectTemplates.Single(template => template.TypeName == "SelbeLia.Project.GeneralProject"));
            var program = project.RootItem.ManagementService.InsertChild(SchemeTypes.ProgramST, "Counter", "Counter");
            var ticks = program.FindChildByRefName("Declarations").ManagementService.InsertChild(SchemeTypes.LocalVar, "ticks", "ticks");
            ticks.GetService<ValueTypeService>().ValueTypeString = "INT";
            var service = ticks.GetService<ItemDebugService>();

            // The node's session manager is on the controller; no session is started.
            var controller = project.RootItem.ManagementService.InsertChild(AlvaVio.Framework.SelbeLia.Common.SelbeLiaTypes.Controller, "Node1", "Node1");
            Assert.IsNull(controller.GetService<ControllerManagerService>().Session);
            Assert.AreEqual("ticks", ItemDebugService.GetSubscriptionPath(ticks));
            Assert.IsFalse(service.CanShowValue);
            Assert.IsFalse(service.CanExecuteCommand("FixValues", null));

            // Started, but no node session: still nothing to show or write.
            var changes = 0;
            service.PropertyChanged += (sender, e) => changes += e.PropertyName == nameof(ItemDebugService.Value) ? 1 : 0;
            project.GetService<ProjectManagerService>().ProjectMode = ProjectModes.Start;
            project.GetService<ProjectManagerService>().ProjectMode = ProjectModes.Stop;
            Assert.AreEqual(1, changes);
            Assert.IsFalse(service.CanShowValue);
            Assert.IsFalse(service.WriteValue(5, false));
            project.Dispose();
            Directory.Delete(folder, true);
        }
    }
}
