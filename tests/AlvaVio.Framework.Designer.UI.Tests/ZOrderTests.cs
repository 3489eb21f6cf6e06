using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Designer.UI.Services;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Framework.Designer.UI.Tests
{
    /// <summary>
    /// The z-order commands of the view editor (PasteHelper, as ViewEditService runs them).
    /// </summary>
    [TestClass]
    public class ZOrderTests : DesignerTestBase
    {
        private static int[] Z(params ItemInstance[] items) { return items.Select(i => i.GetPropertyValue<int>("Designer.Layout.Z")).ToArray(); }

        [TestMethod]
        public void BringToFrontAndSendToBackReorderSiblingsInOneUndoStepEach()
        {
            var project = CreateProject();
            var a = AddElement(project.RootItem, "A", 0, 0, 10, 10);
            var b = AddElement(project.RootItem, "B", 0, 0, 10, 10);
            var c = AddElement(project.RootItem, "C", 0, 0, 10, 10);
            a.SetProperty("Designer.Layout.Z", 0);
            b.SetProperty("Designer.Layout.Z", 1);
            c.SetProperty("Designer.Layout.Z", 2);

            PasteHelper.BringToFront(a, "Designer.Layout.Z");
            var front = Z(a, b, c);
            Assert.IsTrue(front[0] > front[2] && front[2] > front[1]);

            // sent to the back below the lowest sibling, then all are packed to 0..2
            PasteHelper.SendToBack(c, "Designer.Layout.Z");
            CollectionAssert.AreEqual(new[] { 2, 1, 0 }, Z(a, b, c));

            project.RootItem.ActionManager.Undo(false);
            CollectionAssert.AreEqual(front, Z(a, b, c));
        }

        [TestMethod]
        public void BringToFrontPutsTheItemOnTopWhenSiblingZValuesHaveGaps()
        {
            var project = CreateProject();
            var a = AddElement(project.RootItem, "A", 0, 0, 10, 10);
            var b = AddElement(project.RootItem, "B", 0, 0, 10, 10);
            var c = AddElement(project.RootItem, "C", 0, 0, 10, 10);
            // sparse values, as a paste leaves them
            a.SetProperty("Designer.Layout.Z", 0);
            b.SetProperty("Designer.Layout.Z", 5);
            c.SetProperty("Designer.Layout.Z", 9);

            PasteHelper.BringToFront(b, "Designer.Layout.Z");
            CollectionAssert.AreEqual(new[] { 0, 2, 1 }, Z(a, b, c));
        }
    }
}
