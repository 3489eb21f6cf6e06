using System;
using System.IO;
using AlvaVio.Framework.Core.DataModel.Instances;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TestSupport;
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
        [ClassInitialize]
        public static void Init(TestContext context)
        {
            TypesEnvironment.Start(190);
        }

        [ClassCleanup]
        public static void Cleanup()
        {
            TypesEnvironment.Stop();
        }

        [TestMethod]
        public void AVariableShowsNoValueAndOffersNoFixUntilTheProjectRuns()
        {
            string folder;
            var project = TypesEnvironment.CreateProject("controllers-rt-tests-", out folder, AlvaVio.Framework.SelbeLia.Common.SelbeLiaTypes.GeneralProjectTemplate);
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
