using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Services.Visual;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Framework.UI.Tests
{
    /// <summary>
    /// The tree item is a drag source: the shipped type configuration gives its visual instance the DragService, which
    /// loads under Mono (no WPF field); 020's DragServiceTest, which reads the item's WPF element, runs on Windows.
    /// </summary>
    [TestClass]
    public class DragServiceTests : UITestBase
    {
        [TestMethod]
        public void ATreeItemTakesItsDragSource()
        {
            string folder;
            var project = CreateProject(out folder);
            var node = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "Dragged", "Dragged");
            var visual = VisualInstance.CreateVisualInstanceByType(null, "AlvaVio.Tree.CommonTreeItem", null, node, false, false, null);

            Assert.IsNotNull(visual.GetService<DragService>());
            project.Dispose();
        }
    }
}
