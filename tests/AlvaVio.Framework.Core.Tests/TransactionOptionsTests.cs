using System.IO;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Framework.Core.Tests
{
    /// <summary>
    /// The transaction options the designer's transforms and thumbs use (016's ArrangeService, ChangeCoordThumb).
    /// </summary>
    [TestClass]
    public class TransactionOptionsTests : CoreTestBase
    {
        [TestMethod]
        public void CombineLastJoinsThePreviousUndoStep()
        {
            string folder;
            var project = CreateProject(out folder);
            var item = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "Pump", "Pump");
            var manager = project.ActionManager;
            using (var first = manager.CreateTransaction("Move"))
            {
                item.SetProperty(CommonProperties.Comment, "moved");
                first.Commit();
            }
            var step = manager.History.NextUndoAction;

            using (var second = manager.CreateTransaction("Resize", TransactionOptions.CombineLast))
            {
                item.SetProperty(CommonProperties.Tag, "resized");
                second.Commit();
            }
            Assert.AreSame(step, manager.History.NextUndoAction);

            // one undo reverts both transactions
            manager.Undo(true);
            Assert.IsNull(item.FindPropertyValue(CommonProperties.Comment));
            Assert.IsNull(item.FindPropertyValue(CommonProperties.Tag));

            project.Dispose();
            Directory.Delete(folder, true);
        }

        [TestMethod]
        public void InsertToHistoryBypassesTheOpenTransaction()
        {
            string folder;
            var project = CreateProject(out folder);
            var item = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "Pump", "Pump");
            var manager = project.ActionManager;
            using (manager.CreateTransaction("Outer"))
            {
                using (var drag = manager.CreateTransaction("Drag", TransactionOptions.InsertToHistory))
                {
                    item.SetProperty(CommonProperties.Comment, "dragged");
                    item.SetProperty(CommonProperties.Tag, "T1");
                    drag.Commit();
                }
                // an undo step of its own, under its own name, while the outer transaction is still open
                Assert.AreEqual("Drag", manager.History.NextUndoAction.Description);
            }
            // the outer transaction's rollback leaves it
            Assert.AreEqual("dragged", item.FindPropertyValue(CommonProperties.Comment));

            project.Dispose();
            Directory.Delete(folder, true);
        }
    }
}
