using System.IO;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Item.Commands;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Framework.UI.Services.Visual.Document;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.View.Common;
using SelbeLia.View.Services;
using SelbeLia.View.UI.Services;
using TestSupport;

namespace SelbeLia.View.Tests
{
    /// <summary>
    /// The screen editor (043's ViewUI.xml) as the editor's window opens it (HostService of AlvaVio.Project.Editor over
    /// the project's root, as the tree's Open calls DocumentService.OpenDocument), with elements dropped on the screen
    /// and their visual instances made as the editor's template makes them (VisualInstanceBorder, under the editor's).
    /// ArrangeCanvasService, TransformService, ScaleService and the thumbs need WPF (Windows only): what they read is
    /// checked here.
    /// </summary>
    [TestClass]
    public class ScreenEditorTests : ViewTestBase
    {
        private ProjectInstance _project;
        private string _folder;
        private HostService _host;
        private ItemInstance _screen;

        [TestInitialize]
        public void OpenTheEditorsWindow()
        {
            _project = CreateProject(out _folder);
            var window = (VisualInstance)TypesManager.Instance.GetVisualType("AlvaVio.Project.Editor").CreateInstance(null, _project.RootItem);
            _host = window.GetService<HostService>();
            _screen = _project.RootItem.ManagementService.InsertChild(ViewTypes.Screen, "Main");
        }

        [TestCleanup]
        public void Close()
        {
            _project.Dispose();
            Directory.Delete(_folder, true);
        }

        private ItemInstance DropNewType(string name)
        {
            var type = _project.RootItem.ManagementService.InsertChild(ViewTypes.ViewType, name);
            return EditorDropTests.Drop(_screen, type).Single();
        }

        private static VisualInstance ElementVisual(VisualInstance editor, ItemInstance element)
        {
            return VisualInstance.CreateVisualInstanceByType(null, "SelbeLia.View.Editor.Element", editor, element, false, false, null);
        }

        [TestMethod]
        public void AnElementAndTheElementsNodeOpenTheirScreensEditor()
        {
            var element = DropNewType("Label");

            var editor = DocumentService.OpenDocument(_screen, _host, true, false);

            Assert.AreEqual("SelbeLia.View.Editor", editor.VisualType.TypeName);
            Assert.AreSame(editor, DocumentService.OpenDocument(element, _host, true, false));
            Assert.AreSame(editor, DocumentService.OpenDocument(_screen.FindChildByRefName("Elements"), _host, true, false));
            Assert.AreEqual(1, _host.Documents.Count);
            Assert.AreSame(editor, _host.ActiveDocument);
        }

        /// <summary>
        /// The element's Edit command (ViewUsageService, in its menu when a line is selected) goes to the editor's
        /// LineEditorService, which turns the editing of the selected line's points on and off (the template shows the
        /// points of EditedLine). Nothing is selected here (the selection notifies the IDE's UI service, WPF, which
        /// doesn't load under Mono): no line is edited.
        /// </summary>
        [TestMethod]
        public void TheEditCommandOfAnElementReachesTheEditorsLineEditor()
        {
            var line = DropNewType("Line");
            var editor = DocumentService.OpenDocument(_screen, _host, true, false);

            var usage = ElementVisual(editor, line).GetService<ViewUsageService>();

            Assert.IsTrue(usage.AllCommands.Any(c => c.CommandName == "Edit"));
            Assert.IsFalse(usage.CanExecuteCommand("Edit", null), "offered in the menu only for a selected line");
            Assert.AreEqual(true, ItemCommandsPresenterService.ExecuteCommand(usage, "Edit", null));
            Assert.IsNull(editor.GetService<LineEditorService>().EditedLine);
        }

        /// <summary>
        /// A resource made from the screen's «Добавить» stands where the screen's services find it, and the tree's edit
        /// (or open) of its node opens its dialog (EditResourceService), as a variable's legend opens the variable's
        /// </summary>
        [TestMethod]
        public void AResourceIsEditedInItsDialog()
        {
            var resources = AddMenu.Add(_screen, "Ресурсы");
            var resource = AddMenu.Add(resources, "Изображение");
            var node = VisualInstance.CreateVisualInstanceByType(null, "AlvaVio.Tree.CommonTreeItem", _host.MainTreeInstance, resource, false, false, null);

            Assert.AreSame(resources, _screen.GetService<ViewService>().ResourcesNode);
            Assert.IsTrue(node.GetService<VisualElementEditService>().CanExecuteCommand("EditItem", null));
            Assert.IsInstanceOfType(resource.GetService<DialogService>(), typeof(EditResourceService));
            // an item with a dialog of its own opens no document of its screen: the window's open shows the dialog
            Assert.IsNull(DocumentService.OpenDocument(resource, _host, true, false));
        }
    }
}
