using System.IO;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project.Clipboard;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Framework.Core.Tests
{
    [TestClass]
    public class ClipboardTests : CoreTestBase
    {
        [TestMethod]
        public void CopiedItemsArePastedWithChildrenAndProperties()
        {
            string folder;
            var project = CreateProject(out folder);
            var root = project.RootItem;
            var pump = root.ManagementService.InsertChild(CommonItems.Item, "Pump", "Pump");
            pump.SetProperty(CommonProperties.Comment, "main pump");
            pump.ManagementService.InsertChild(CommonItems.Item, "Motor", "Motor");
            var target = root.ManagementService.InsertChild(CommonItems.Item, "Spare", "Spare");

            var clipboard = project.GetService<ClipboardService>();
            var id = clipboard.CopyToClipboard(new[] { pump }, ClipboardService.UserClipboardId);
            var pasted = clipboard.PasteFromClipboard(new[] { target }, id, 2);

            Assert.AreEqual(2, pasted.Length);
            Assert.AreEqual(2, target.Childs.Count);
            foreach (var copy in pasted)
            {
                Assert.AreNotEqual(pump.Id, copy.Id);
                Assert.AreSame(target, copy.Parent);
                Assert.AreEqual("main pump", copy.GetPropertyValue<string>(CommonProperties.Comment));
                Assert.AreEqual("Motor", copy.Childs.Single().RefName);
            }
            // the source stays where it was
            Assert.AreSame(root, pump.Parent);

            project.Dispose();
            Directory.Delete(folder, true);
        }

        [TestMethod]
        public void PasteInUserTransactionIsUndoneInOneStep()
        {
            string folder;
            var project = CreateProject(out folder);
            var root = project.RootItem;
            var pump = root.ManagementService.InsertChild(CommonItems.Item, "Pump", "Pump");
            pump.ManagementService.InsertChild(CommonItems.Item, "Motor", "Motor");
            var target = root.ManagementService.InsertChild(CommonItems.Item, "Spare", "Spare");
            var manager = project.ActionManager;
            var undoBefore = manager.History.NextUndoAction;

            var clipboard = project.GetService<ClipboardService>();
            var id = clipboard.CopyToClipboard(new[] { pump }, ClipboardService.UserClipboardId);
            ItemInstance copy;
            // as the paste command does (ItemsManagementService.Paste): one user transaction around the paste
            using (var transaction = manager.CreateTransaction("Paste", requestUserConfirmation: true))
            {
                copy = clipboard.PasteFromClipboard(new[] { target }, id, 1).Single();
                transaction.Commit();
            }
            var motor = copy.Childs.Single();

            manager.Undo(true);
            Assert.AreSame(undoBefore, manager.History.NextUndoAction);
            Assert.IsTrue(copy.Disposed);
            Assert.IsTrue(motor.Disposed);
            Assert.AreEqual(0, target.Childs.Count);

            project.Dispose();
            Directory.Delete(folder, true);
        }
    }
}
