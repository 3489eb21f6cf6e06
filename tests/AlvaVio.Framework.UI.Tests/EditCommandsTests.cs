using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Item.Commands;
using AlvaVio.Framework.Core.Services.Project.Clipboard;
using AlvaVio.Framework.Core.Services.Project.LinksRecovery;
using AlvaVio.Framework.UI.Services;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Framework.UI.Tests
{
    /// <summary>
    /// The editor's edit commands as EditorCommandsPresenterService hands them on (its routed-command
    /// handlers need WPF): copy, cut and duplicate to the project's ClipboardService, paste and delete
    /// to the item's management service, all through ItemCommandsPresenterService.ExecuteCommand;
    /// undo and redo to the ActionManager.
    /// </summary>
    [TestClass]
    public class EditCommandsTests : UITestBase
    {
        private static ItemInstance Child(ItemInstance parent, string name)
        {
            return parent.Childs.Cast<ItemInstance>().Single(c => c.RefName == name);
        }

        [TestMethod]
        public void CopyPasteDuplicateCutDeleteUndoRedo()
        {
            string folder;
            var project = CreateProject(out folder);
            var root = project.RootItem;
            var pump = root.ManagementService.InsertChild(CommonItems.Item, "Pump", "Pump");
            // a folder, which takes what the root takes
            var spare = root.ManagementService.InsertChild(CommonItems.GroupItem, "Spare", "Spare");
            var clipboard = project.GetService<ClipboardService>();

            ItemCommandsPresenterService.ExecuteCommand(clipboard, "ApplicationCommands.Copy", new[] { pump });
            ItemCommandsPresenterService.ExecuteCommand(spare.ManagementService, "ApplicationCommands.Paste", null);
            Assert.AreEqual("Pump", spare.Childs.Cast<ItemInstance>().Single().RefName);

            // the DuplicateItems command runs Duplicate with a progress window (IUIService, which can't
            // load under Mono): the test runs it without one
            var copies = clipboard.Duplicate(new[] { pump }, 1);
            Assert.AreSame(root, copies.Single().Parent);
            Assert.AreEqual(3, root.Childs.Count);

            ItemCommandsPresenterService.ExecuteCommand(clipboard, "ApplicationCommands.Cut", new[] { pump });
            Assert.IsTrue(pump.Disposed);
            Assert.AreEqual(2, root.Childs.Count);
            ItemCommandsPresenterService.ExecuteCommand(root.ManagementService, "ApplicationCommands.Paste", null);
            Assert.AreEqual(3, root.Childs.Count);
            Assert.AreEqual(2, root.Childs.Cast<ItemInstance>().Count(c => c.RefName == "Pump"), "the duplicate and the cut item pasted back");

            // the editor's undo and redo handlers send ApplicationCommands.Undo/Redo to the ActionManager
            ItemCommandsPresenterService.ExecuteCommand(spare.ManagementService, "ApplicationCommands.Delete", null);
            Assert.IsTrue(spare.Disposed);
            project.ActionManager.ExecuteCommand("ApplicationCommands.Undo", null);
            Assert.AreEqual(1, Child(root, "Spare").Childs.Count);
            project.ActionManager.ExecuteCommand("ApplicationCommands.Redo", null);
            Assert.AreEqual(2, root.Childs.Count);
            project.Dispose();
        }
    }
}
