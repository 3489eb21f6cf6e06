using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Item.Commands;
using AlvaVio.Framework.Core.Services.Item.DragDrop;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Scheme.Common;
using SelbeLia.View.Common;

namespace SelbeLia.View.Tests
{
    /// <summary>
    /// What the editors' drop target (021's visual DropTargetService, WPF) does with a drop on the editor's item: it asks
    /// the item's DropTargetService for the drop commands and runs the first by order; the items the command returns
    /// are what ArrangeCanvasService places at the drop point.
    /// </summary>
    [TestClass]
    public class EditorDropTests : ViewTestBase
    {
        internal static ItemInstance[] Drop(ItemInstance target, ItemInstance dragged)
        {
            var args = new DragEventArgs { Data = new[] { dragged }, Item = target };
            target.DropTargetService.OnDragOver(null, args);
            var command = args.Commands.OrderBy(c => c.Command.Order).First();
            var result = ItemCommandsPresenterService.ExecuteCommand(command.Processor, command.Command.CommandName, command.Parameter);
            return ((IEnumerable<ItemInstance>)result).ToArray();
        }

        [TestMethod]
        public void AUnitDroppedOnAnFbdProgramBecomesABlockOfItsScheme()
        {
            string folder;
            var project = CreateProject(out folder);
            var unit = project.RootItem.ManagementService.InsertChild(SchemeTypes.FunctionBlockST, "Blink", "Blink");
            var program = project.RootItem.ManagementService.InsertChild(SchemeTypes.ProgramFBD, "Main", "Main");

            var block = Drop(program, unit).Single();

            Assert.AreEqual(program.FindChildByRefName("Scheme"), block.Parent);
            Assert.IsTrue(block.ItemType.Is(SchemeTypes.POUUsage));
            var declaration = program.FindChildByRefName("Declarations").Childs.Single();
            Assert.AreEqual(declaration, block.FollowLink(CommonLinks.Reference).Single());
            Assert.AreEqual(unit, declaration.FollowLink(CommonLinks.Reference).Single());
            project.Dispose();
            Directory.Delete(folder, true);
        }

        [TestMethod]
        public void AViewTypeDroppedOnAScreenBecomesAnElement()
        {
            string folder;
            var project = CreateProject(out folder);
            var label = project.RootItem.ManagementService.InsertChild(ViewTypes.ViewType, "Label");
            var screen = project.RootItem.ManagementService.InsertChild(ViewTypes.Screen, "Main");

            var element = Drop(screen, label).Single();

            Assert.AreEqual(screen.FindChildByRefName("Elements"), element.Parent);
            Assert.AreEqual(ViewTypes.ViewDeclarationUsage, element.ItemType);
            Assert.AreEqual(label, element.FollowLink(CommonLinks.Reference).Single());
            project.Dispose();
            Directory.Delete(folder, true);
        }
    }
}
