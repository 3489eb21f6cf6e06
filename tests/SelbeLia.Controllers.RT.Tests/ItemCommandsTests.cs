using System.IO;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.Commands;
using AlvaVio.Framework.SelbeLia.Common;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Scheme.Common;
using TestSupport;

namespace SelbeLia.Controllers.RT.Tests
{
    /// <summary>
    /// The item commands as the editor's menu gets them: the commands the shipped type files declare on each service,
    /// joined over the selection by the command presenter (ContextMenuService.CreateMenuFromSelection), and run as a
    /// menu item runs one (ExecSelectedCommand with the menu's ItemCommandWrap).
    /// </summary>
    [TestClass]
    public class ItemCommandsTests
    {
        [ClassInitialize]
        public static void Init(TestContext context)
        {
            TypesEnvironment.Start(340);
        }

        [ClassCleanup]
        public static void Cleanup()
        {
            TypesEnvironment.Stop();
        }

        [TestMethod]
        public void TheObjectRootAddsAChildAProgramCompilesAndANodeStarts()
        {
            string folder;
            var project = TypesEnvironment.CreateProject("item-commands-tests-", out folder, SelbeLiaTypes.GeneralProjectTemplate);
            var objectRoot = project.RootItem.FindChildByRefName("ObjectRoot");

            var obj = AddMenu.Add(objectRoot, "Объект");
            Assert.AreEqual(SelbeLiaTypes.Object, obj.ItemType);

            var program = AddMenu.Add(AddMenu.Add(AddMenu.Add(obj, "Ресурсы"), "Программы"), "Программа ST");
            Assert.AreEqual(SchemeTypes.ProgramST, program.ItemType);
            Assert.IsTrue(ItemCommandsPresenterService.GetMergedCommands(new[] { program }).Any(c => c.CommandName == "Compile"));

            var node = AddMenu.Add(project.RootItem.FindChildByRefName("SystemRoot"), "Узел Стандартный");
            var nodeCommands = ItemCommandsPresenterService.GetMergedCommands(new[] { node }).Select(c => c.CommandName).ToList();
            CollectionAssert.Contains(nodeCommands, "StartControllerWithLoad");
            // the stop is declared, and offered while a session runs
            CollectionAssert.DoesNotContain(nodeCommands, "StopController");
            Assert.IsNotNull(node.GetService<Services.ControllerManager.ControllerManagerService>().FindCommand("StopController"));

            project.Dispose();
            Directory.Delete(folder, true);
        }
    }
}
