using System;
using System.IO;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Library;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TestSupport;
using SelbeLia.Controllers.Adapters.ControllerPage;
using SelbeLia.Controllers.RT.Services.ControllerManager;
using SelbeLia.Controllers.RT.UI.Services.ControllerPageService;
using SelbeLia.Controllers.RT.UI.Services.ControllerPageService.Vm;
using SelbeLia.Controllers.Services.ConfigurationService;
using SelbeLia.Scheme.Common;

namespace SelbeLia.Controllers.RT.Tests
{
    /// <summary>
    /// The configuration tab of a node's controller page (its view model; the WPF view does not run under Mono) in a
    /// project of the Firebird store on this machine, which gives the project's last change time that the tab shows.
    /// </summary>
    [TestClass]
    public class ControllerPageTests
    {
        [ClassInitialize]
        public static void Init(TestContext context)
        {
            TypesEnvironment.Start(390);
        }

        [ClassCleanup]
        public static void Cleanup()
        {
            TypesEnvironment.Stop();
        }

        [TestMethod, Timeout(180000)]
        public void TheConfigurationTabComparesTheBuiltConfigurationWithTheProject()
        {
            var folder = Path.Combine(Path.GetTempPath(), "controller-page-tests-" + Path.GetRandomFileName());
            var store = TypesEnvironment.NewFirebirdStore(folder, "Plant");
            var project = store.CreateProject(SelbeLiaTypes.GeneralProjectTemplate);
            project.RootItem.SetProperty(CommonProperties.ProjectVersion, "1.53");
            // a node is made with its Tasks and MainTask
            var controller = project.RootItem.ManagementService.InsertChild(SelbeLiaTypes.Controller, "Node1", "Node1");
            store.SaveProject();
            // The store's thread writes the commit time of the last transaction, which the tab shows as the project's.
            Assert.IsTrue(Utils.WaitForCondition(() => store.GetLastModifyTime() != null, TimeSpan.FromSeconds(30)));

            // The node's editor (026's DebugControllerInstance.GetEditor) asks the project for the page.
            Assert.IsInstanceOfType(project.GetService<IControllerPageService>(), typeof(ControllerPageService));

            var configService = controller.GetService<ControllerConfigurationService>();
            var page = new ControllerPageViewModel(configService, controller.GetService<ControllerManagerService>(), project, controller);
            var version = page.ConfigInfoTable.Single(row => row.Name == "Номер версии");
            var date = page.ConfigInfoTable.Single(row => row.Name == "Дата последнего изменения");
            var archive = page.OptionsTable.Single(row => row.OptionName == "Статус архива");
            Assert.AreEqual("", version.Config);
            Assert.AreEqual("1.53", version.Project);
            Assert.AreEqual("", date.Config);
            Assert.AreNotEqual("", date.Project);

            // Building the node's configuration refreshes the open tab: the configuration's version and date against the
            // project's, the options the project uses; no node session, so the nodes' cells stay empty.
            page.TabLoaded();
            Assert.IsTrue(configService.CreateConfig(), string.Join("; ", configService.Errors.Select(e => e.Message + " " + e.Description)));
            Assert.AreEqual("1.53", version.Config);
            Assert.AreEqual(date.Project, date.Config);
            Assert.AreEqual("False", archive.ProjectValue);
            Assert.AreEqual("", archive.MainDriverValue);
            page.TabUnloaded();

            project.Dispose();
            Directory.Delete(folder, true);
            Directory.Delete(Path.GetDirectoryName(configService.FolderPath), true);
        }
    }
}
