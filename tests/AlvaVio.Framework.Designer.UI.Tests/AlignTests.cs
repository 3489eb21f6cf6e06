using System.Collections.Generic;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Designer.UI.Services;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Framework.Designer.UI.Tests
{
    /// <summary>
    /// The align and distribute commands of the canvas editor (AlignCanvasService through AlignService's
    /// command dispatch), with the selected elements as the command parameter.
    /// </summary>
    [TestClass]
    public class AlignTests : DesignerTestBase
    {
        private static double X(ItemInstance item) { return item.GetPropertyValue<double>("Designer.Layout.X"); }
        private static double Y(ItemInstance item) { return item.GetPropertyValue<double>("Designer.Layout.Y"); }

        [TestMethod]
        public void AlignCommandsLineElementsUpOnTheOuterEdgeAndTheCommonCenter()
        {
            var project = CreateProject();
            var a = AddElement(project.RootItem, "A", 10, 40, 50, 20);
            var b = AddElement(project.RootItem, "B", 30, 10, 20, 60);
            var align = new AlignCanvasService();
            var items = new List<ItemInstance> { a, b };

            Assert.IsTrue(align.CanExecuteCommand("AlignLeft", items));
            align.ExecuteCommand("AlignRight", items);
            Assert.AreEqual(10.0, X(a));
            Assert.AreEqual(40.0, X(b));

            align.ExecuteCommand("AlignBottom", items);
            Assert.AreEqual(50.0, Y(a));
            Assert.AreEqual(10.0, Y(b));

            // the common box is 10..70 high: both centers go to 40
            align.ExecuteCommand("AlignYCenter", items);
            Assert.AreEqual(30.0, Y(a));
            Assert.AreEqual(10.0, Y(b));

            // one undo step per command
            project.RootItem.ActionManager.Undo(false);
            Assert.AreEqual(50.0, Y(a));
        }

        [TestMethod]
        public void DistributeKeepsTheOuterElementsAndEqualsTheGaps()
        {
            var project = CreateProject();
            var a = AddElement(project.RootItem, "A", 0, 0, 10, 10);
            var c = AddElement(project.RootItem, "C", 100, 0, 20, 10);
            var b = AddElement(project.RootItem, "B", 20, 0, 30, 10);

            new AlignCanvasService().ExecuteCommand("DistributeHorizontal", new List<ItemInstance> { a, c, b });

            // 120 wide, 60 taken: two gaps of 30
            Assert.AreEqual(0.0, X(a));
            Assert.AreEqual(40.0, X(b));
            Assert.AreEqual(100.0, X(c));
        }

        [TestMethod]
        public void AlignNeedsTwoElementsOfOneParent()
        {
            var project = CreateProject();
            var group = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "G", "G");
            var a = AddElement(project.RootItem, "A", 0, 0, 10, 10);
            var b = AddElement(group, "B", 20, 0, 10, 10);
            var align = new AlignCanvasService();

            Assert.IsFalse(align.CanExecuteCommand("AlignLeft", new List<ItemInstance> { a }));
            Assert.IsFalse(align.CanExecuteCommand("AlignLeft", new List<ItemInstance> { a, b }));
            Assert.IsNull(align.ExecuteCommand("AlignLeft", new List<ItemInstance> { a }));
            Assert.AreEqual(20.0, X(b));
        }
    }
}
