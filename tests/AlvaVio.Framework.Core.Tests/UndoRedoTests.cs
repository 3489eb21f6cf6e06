using System.IO;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Action;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Framework.Core.Tests
{
    [TestClass]
    public class UndoRedoTests : CoreTestBase
    {
        [TestMethod]
        public void PropertyChangesInTransactionAreUndoneAndRedoneTogether()
        {
            string folder;
            var project = CreateProject(out folder);
            var item = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "Pump", "Pump");
            var manager = project.ActionManager;

            using (var transaction = manager.CreateTransaction("Edit pump"))
            {
                item.SetProperty(CommonProperties.Comment, "first");
                item.SetProperty(CommonProperties.Tag, "T1");
                transaction.Commit();
            }
            Assert.AreEqual("Edit pump", manager.History.NextUndoAction.Description);

            manager.Undo(true);
            Assert.IsNull(item.FindPropertyValue(CommonProperties.Comment));
            Assert.IsNull(item.FindPropertyValue(CommonProperties.Tag));
            Assert.IsTrue(manager.CanRedo);

            manager.Redo();
            Assert.AreEqual("first", item.FindPropertyValue(CommonProperties.Comment));
            Assert.AreEqual("T1", item.FindPropertyValue(CommonProperties.Tag));

            project.Dispose();
            Directory.Delete(folder, true);
        }

        [TestMethod]
        public void NewProjectHasNoUndoOfItsInitialisation()
        {
            string folder;
            var project = CreateProject(out folder);
            var manager = project.ActionManager;
            Assert.IsFalse(manager.CanUndo);

            project.RootItem.ManagementService.InsertChild(CommonItems.Item, "Pump", "Pump");
            manager.Undo(true);
            Assert.IsFalse(manager.CanUndo);
            Assert.AreEqual(0, project.RootItem.Childs.Count);

            project.Dispose();
            Directory.Delete(folder, true);
        }

        [TestMethod]
        public void RolledBackTransactionRestoresValueAndLeavesNoHistory()
        {
            string folder;
            var project = CreateProject(out folder);
            var item = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "Pump", "Pump");
            item.SetProperty(CommonProperties.Comment, "kept");
            var manager = project.ActionManager;
            var undoBefore = manager.History.NextUndoAction;

            using (manager.CreateTransaction("Abandoned"))
                item.SetProperty(CommonProperties.Comment, "dropped");

            Assert.AreEqual("kept", item.FindPropertyValue(CommonProperties.Comment));
            Assert.AreSame(undoBefore, manager.History.NextUndoAction);

            project.Dispose();
            Directory.Delete(folder, true);
        }

        private static void Edit(PropertyInstance prop, int offset, string removed, string inserted, string text)
        {
            prop.SetValue(text, new TextEditAction(new TextEditActionArgs(offset, removed, inserted), prop, text), true);
        }

        [TestMethod]
        public void TypingAndDeletingCharactersMergeIntoOneUndoStep()
        {
            string folder;
            var project = CreateProject(out folder);
            var item = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "Pump", "Pump");
            item.SetProperty(CommonProperties.Comment, "x");
            var prop = item.FindProperty(CommonProperties.Comment);
            var manager = project.ActionManager;

            Edit(prop, 1, "", "D", "xD");
            Edit(prop, 2, "", "o", "xDo");
            Edit(prop, 3, "", "t", "xDot");        // typed one by one: one step
            Edit(prop, 4, "", "Net", "xDotNet");   // a pasted block: own step
            Edit(prop, 6, "t", "", "xDotNe");
            Edit(prop, 5, "e", "", "xDotN");       // backspace after a deletion: merged
            Edit(prop, 2, "o", "", "xDtN");        // away from the last deletion: own step
            Edit(prop, 2, "t", "", "xDN");         // delete at the same place: merged

            foreach (var expected in new[] { "xDotN", "xDotNet", "xDot", "x" })
            {
                manager.Undo(true);
                Assert.AreEqual(expected, prop.Value);
            }
            manager.Redo();
            Assert.AreEqual("xDot", prop.Value);
            // a new edit after an undo drops the redo branch and is not merged into the redone step
            Edit(prop, 4, "", "!", "xDot!");
            Assert.IsFalse(manager.CanRedo);
            manager.Undo(true);
            Assert.AreEqual("xDot", prop.Value);

            project.Dispose();
            Directory.Delete(folder, true);
        }

        [TestMethod]
        public void RemovingLinkOfItemWithBracesInNameIsRecorded()
        {
            string folder;
            var project = CreateProject(out folder);
            var pump = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "Pump {1}", "Pump");
            var valve = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "Valve", "Valve");
            project.AddLink(CommonLinks.Reference, pump, valve);
            // the names are read, as the project tree does, so the items describe themselves by name
            Assert.AreEqual("Pump {1}", pump.DisplayName);
            Assert.AreEqual("Valve", valve.DisplayName);
            // the remove-link menu lists the link: a plain item's link service declares no links, so the link type's own ManualDisconnect decides
            var commands = pump.GetService<LinksManagementService>().GetSubcommands(new Command { CommandName = "LinksManagement.RemoveLink" });
            Assert.AreEqual(1, commands.Length);
            Assert.AreSame(valve, ((LinkInstance)commands[0].CommandParameter).Target);

            // outside a transaction the removal action describes itself with both items' names
            project.DeleteLink(CommonLinks.Reference, pump, valve);
            StringAssert.StartsWith(project.ActionManager.History.NextUndoAction.Description, "Разрыв - ");
            StringAssert.Contains(project.ActionManager.History.NextUndoAction.Description, "Pump {1}");

            project.Dispose();
            Directory.Delete(folder, true);
        }
    }
}
