using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Item.Commands;
using AlvaVio.Framework.Core.Services.Item.DragDrop;
using AlvaVio.Framework.Designer.Common;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Types;
using SelbeLia.View.Common;
using TestSupport;

namespace SelbeLia.View.Tests
{
    /// <summary>
    /// What the editors' drop target (021's visual DropTargetService, WPF) does with a drop on the editor's item: it asks
    /// the item's DropTargetService for the drop commands and runs the first by order; the items the command returns
    /// are what ArrangeCanvasService places at the drop point. A block's pin is such a drop target too (039's SchemeUI).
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
            return (result as IEnumerable<ItemInstance>)?.ToArray();
        }

        /// <summary>
        /// A function block in ST whose input IN1 and output Q are added as the user adds them (Добавить on its Parameters)
        /// </summary>
        private static ItemInstance AddUnit(ProjectInstance project, string name)
        {
            var unit = project.RootItem.ManagementService.InsertChild(SchemeTypes.FunctionBlockST, name, name);
            foreach (var pin in new[] { "IN1", "Q" })
            {
                var param = unit.FindChildByRefName("Parameters").ManagementService.InsertChild(SchemeTypes.ProgramParam, pin, pin);
                param.GetService<ValueTypeService>().ValueTypeString = "INT";
                param.SetProperty(SchemeProperties.AccessType, pin == "Q" ? AccessTypes.Output : AccessTypes.Input);
            }
            return unit;
        }

        [TestMethod]
        public void AUnitDroppedOnAnFbdProgramBecomesABlockOfItsSchemeWithItsPins()
        {
            string folder;
            var project = CreateProject(out folder);
            var unit = AddUnit(project, "Blink");
            var program = project.RootItem.ManagementService.InsertChild(SchemeTypes.ProgramFBD, "Main", "Main");

            var block = Drop(program, unit).Single();

            Assert.AreEqual(program.FindChildByRefName("Scheme"), block.Parent);
            // the scheme's add menu offers its folder alone, no plain item: its children are the blocks a drop makes
            CollectionAssert.AreEqual(new[] { "Папка" }, ItemCommandsPresenterService.GetMergedCommands(new[] { block.Parent }).Single(c => c.CommandName == "AddItem").SubCommands.Select(c => c.DisplayName).ToArray());
            Assert.IsTrue(block.ItemType.Is(SchemeTypes.POUUsage));
            var declaration = program.FindChildByRefName("Declarations").Childs.Single();
            Assert.AreEqual(declaration, block.FollowLink(CommonLinks.Reference).Single());
            Assert.AreEqual(unit, declaration.FollowLink(CommonLinks.Reference).Single());
            // the block's pins: its usage's parameters, inherited from the unit's through its declaration
            var usage = block.GetService<POUUsageService>();
            Assert.AreEqual("IN1", usage.Inputs.Single().DisplayName);
            Assert.AreEqual("Q", usage.Outputs.Single().DisplayName);
            project.Dispose();
            Directory.Delete(folder, true);
        }

        [TestMethod]
        public void AnOutputPinDroppedOnAnInputPinLinksThemAndTheFbdCompileAssignsIt()
        {
            string folder;
            var project = CreateProject(out folder);
            var unit = AddUnit(project, "Inc");
            var program = project.RootItem.ManagementService.InsertChild(SchemeTypes.ProgramFBD, "Main", "Main");
            var first = Drop(program, unit).Single();
            var second = Drop(program, unit).Single();
            second.SetProperty("Designer.Layout.X", 200.0);
            var output = first.GetService<POUUsageService>().Outputs.Single();
            var input = second.GetService<POUUsageService>().Inputs.Single();

            // the output pin dropped on the input pin: the pin's SetLink makes the program's connection
            Drop(input, output);

            var connection = program.FindChildByRefName("Connections").Childs.Single();
            Assert.AreEqual(output, connection.FollowLink(SchemeLinks.InLink, LinkDirection.Backward).Single());
            Assert.AreEqual(input, connection.FollowLink(SchemeLinks.OutLink).Single());
            // its ends are found from its pins as the route's are (a pin's nearest VarContainer is its block)
            var ends = connection.GetService<ItemConnectionService>();
            Assert.AreEqual("Inc 1.Q-Inc 2.IN1", ends.SourceName + "-" + ends.TargetName);
            // the program's own parameter and variable, made from its folders' menus, dropped on the other pins (a variable
            // without a VarContainer is the program's own, as CreateIOLinkService takes it)
            Drop(first.GetService<POUUsageService>().Inputs.Single(), AddMenu.Add(program.FindChildByRefName("Parameters"), "Параметр"));
            Drop(second.GetService<POUUsageService>().Outputs.Single(), AddMenu.Add(program.FindChildByRefName("Declarations"), "Локальная переменная"));
            var compile = program.GetService<BaseCachedFormService>();
            compile.TranslateSync();
            StringAssert.Contains(compile.STFullText, "Inc_2(IN1 := Inc_1.Q);");
            StringAssert.Contains(compile.STFullText, "Inc_1(IN1 := Параметр_1);");
            StringAssert.Contains(compile.STFullText, "Локальная_переменная_1 := Inc_2.Q;");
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
            // unscaled: a move's offset is multiplied by the element's scale (ArrangeCanvasService, Windows only)
            Assert.AreEqual(1.0, element.GetPropertyValue<double>(DesignerProperties.ScaleX));
            Assert.AreEqual(1.0, element.GetPropertyValue<double>(DesignerProperties.ScaleY));
            project.Dispose();
            Directory.Delete(folder, true);
        }
    }
}
