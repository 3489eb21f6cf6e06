using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Conditions;
using AlvaVio.Framework.Core.DataModel.Instances;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Framework.UI.Tests
{
    /// <summary>
    /// A filter that passes the items of one name.
    /// </summary>
    public class NameFilter : Filter
    {
        public string Passed;

        protected override bool? Check(ItemInstance contextItem, ItemInstance otherItem)
        {
            return contextItem.DisplayName == Passed;
        }
    }

    /// <summary>
    /// The tree presenter's nodes and filtering: every root node starts visible; the selected filter,
    /// once enabled, hides the nodes it does not pass (Filter.CheckInTree) and turning it off shows
    /// them again.
    /// </summary>
    [TestClass]
    public class TreeFilterTests : UITestBase
    {
        [TestMethod]
        public void EnabledFilterHidesTheNodesItDoesNotPass()
        {
            string folder;
            var project = CreateProject(out folder);
            var a = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "A", "A");
            var b = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "B", "B");
            var presenter = new RecordingPresenter();

            presenter.UpdatePresenter(new ItemInstanceCollection { a, b }, CommonLinks.Own);
            Assert.IsTrue(presenter.VisibleNodes.ContainsKey(a.Id) && presenter.VisibleNodes.ContainsKey(b.Id));

            presenter.SelectedFilter = new NameFilter { Passed = "A", IsTemporary = true };
            Assert.AreEqual(2, presenter.VisibleNodes.Count, "a selected filter acts only when enabled");
            presenter.FilterEnabled = true;
            Assert.IsTrue(presenter.FindNode(a).Visibility);
            Assert.IsFalse(presenter.FindNode(b).Visibility);
            Assert.IsFalse(presenter.VisibleNodes.ContainsKey(b.Id));
            CollectionAssert.AreEqual(new[] { a }, new System.Collections.Generic.List<ItemInstance>(presenter.FilteredInstances));

            presenter.FilterEnabled = false;
            Assert.IsTrue(presenter.FindNode(b).Visibility);
            project.Dispose();
        }
    }
}
