using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.DataModel.Types.Persist;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Framework.UI.Services.Visual.Document;
using AlvaVio.Library;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Framework.UI.Tests
{
    /// <summary>
    /// The shipped type configuration as the editor reads it on Windows: every part's Config\Types, the Windows-only
    /// files too (copied beside the tests under Editor\Config\Types). Mono can't load the editors' WPF classes, so the
    /// declarations are read as TypesManager reads them (PersistTypesFile), not the classes.
    /// </summary>
    [TestClass]
    public class EditorDeclarationsTests
    {
        private readonly List<PersistTypeBase> _types = new List<PersistTypeBase>();
        private readonly Dictionary<string, string> _references = new Dictionary<string, string>();

        private const string VisualCreator = "AlvaVio.Framework.Core.Services.Visual.VisualCreatorService, AlvaVio.Framework.Core";

        private static string EditorFolder => Path.Combine(PathUtils.GetAssemblyDirectory(typeof(EditorDeclarationsTests)), "Editor");

        [TestInitialize]
        public void LoadTypeFiles()
        {
            var serializer = new XmlSerializer(typeof(PersistTypesFile));
            foreach (var path in Directory.GetFiles(Path.Combine(EditorFolder, "Config", "Types"), "*.xml"))
                using (var stream = File.OpenRead(path))
                {
                    var file = (PersistTypesFile)serializer.Deserialize(stream);
                    _types.AddRange(file.Types ?? new List<PersistTypeBase>());
                    foreach (var reference in file.TypeReferences ?? new List<TypeReference>())
                        _references[reference.Alias] = reference.Type;
                }
        }

        [TestMethod]
        public void AProgramAScreenAndAReportDeclareTheirEditors()
        {
            // The editor's host (the settings' EditorVisualType) opens an item in the visual type its DocumentService names.
            Assert.IsNotNull(Service(TypeKind.Visual, "AlvaVio.Project.Editor", typeof(HostService)));
            Assert.AreEqual("SelbeLia.Scheme.UI.Editors.FBDEditor, SelbeLia.Scheme.UI", EditorClass("SelbeLia.Program.ProgramFBD"));
            Assert.AreEqual("SelbeLia.Scheme.UI.Editors.STEditor, SelbeLia.Scheme.UI", EditorClass("SelbeLia.Program.ProgramST"));
            Assert.AreEqual("SelbeLia.View.UI.Editors.ViewEditor, SelbeLia.View.UI", EditorClass("SelbeLia.View.Screen"));
            // An editor takes the mouse and keys through its selection service (BaseEditor): declared for Windows.
            Assert.IsNotNull(Service(TypeKind.Visual, "SelbeLia.POUAlgoritm.Editor.FBD", "AlvaVio.Framework.UI.Services.ItemSelectionService, AlvaVio.Framework.UI"));
            // In the online session a block's pin shows its value through its visual instance's debug service (039's POU
            // finds it by the alias SchemeTypes.VarContextDebugServiceType resolves).
            Assert.IsNotNull(Service(TypeKind.Visual, "SelbeLia.POUAlgoritm.Editor.POUUsage.IO", _references["VarContextDebugService"]));

            // A report names its editor adapter (VisualContainerService.GetProgramEditor), the designer service of the
            // visual type ReportTypes.Designer names.
            var instanceType = Service(TypeKind.Item, "SelbeLia.Report", "AlvaVio.Framework.Core.Services.Item.PropertiesSet.ItemPropertiesSetService, AlvaVio.Framework.Core")
                .ChildNodes.OfType<XmlElement>().Single(p => p.GetAttribute("TypeName") == "SelbeLia.InstanceTypeName").GetAttribute("Value");
            Assert.AreEqual("SelbeLia.Report.UI.Services.ReportDesignerService, SelbeLia.Report.UI", instanceType);
            Assert.IsNotNull(Service(TypeKind.Visual, "SelbeLia.Report.UI.Designer", instanceType));
        }

        /// <summary>
        /// The screen editor's template (043's Themes\Generic.xaml) shows the screen's Elements, each in the visual instance
        /// of the visual type it names (VisualInstanceBorder), as that type's view of the element's size; a drag moves the
        /// element it starts on and the editor's scale, a palette item dragged onto the canvas lands among the Elements at
        /// the drop point.
        /// </summary>
        [TestMethod]
        public void TheScreenEditorShowsMovesAndTakesTheScreensElements()
        {
            var template = new XmlDocument();
            template.Load(Path.Combine(EditorFolder, "Themes", "SelbeLia.View.UI.xaml"));
            var border = (XmlElement)template.GetElementsByTagName("ui:VisualInstanceBorder")[0];
            var elementType = border.GetAttribute("VisualType");
            var view = border.ChildNodes.OfType<XmlElement>().First();
            Assert.AreEqual(view.NamespaceURI.Replace("clr-namespace:", "") + "." + view.LocalName + ", SelbeLia.View.UI",
                Service(TypeKind.Visual, elementType, VisualCreator)["VisualClass"].InnerText);

            // The element moves, not the screen (the editor's own visual element), by TransformService alone: beside it,
            // SelfDragService would take the first small move, measured from (0,0), and jump the element by the grab offset
            const string transform = "AlvaVio.Framework.Designer.UI.Services.TransformService, AlvaVio.Framework.Designer.UI";
            Assert.IsNotNull(Service(TypeKind.Visual, elementType, transform));
            Assert.IsNull(Service(TypeKind.Visual, "SelbeLia.View.Editor", transform));
            Assert.IsNull(Service(TypeKind.Visual, elementType, "AlvaVio.Framework.Designer.UI.Services.SelfDragService, AlvaVio.Framework.Designer.UI"));
            // A move or resize of an element takes the scale from the editor (ArrangeService, ResizeThumb: from the
            // element's visual instance up), and the element shows the size a resize writes
            Assert.IsNotNull(Service(TypeKind.Visual, "SelbeLia.View.Editor", typeof(ScaleService)));
            Assert.IsNotNull(Service(TypeKind.Visual, "SelbeLia.POUAlgoritm.Editor.FBD", typeof(ScaleService)));
            Assert.AreEqual("{Binding ItemInstance.Properties[Designer.Layout.Width]}", view.GetAttribute("Width"));
            Assert.AreEqual("{Binding ItemInstance.Properties[Designer.Layout.Height]}", view.GetAttribute("Height"));
            // An edited line's point thumbs stand beside the element's view, in its visual instance: in the view, a press
            // on them would reach the view's TransformService, which takes the mouse and moves the whole element
            var points = (XmlElement)template.GetElementsByTagName("dt:ChangeCoordThumb")[0].ParentNode;
            Assert.AreSame(border.ParentNode, points.ParentNode);
            Assert.AreEqual("{Binding DataContext, ElementName=" + view.GetAttribute("x:Name") + "}", points.GetAttribute("DataContext"));
            // BaseEditor takes the mouse and keys through the editor's selection service, whose scrolling element leads the
            // arrange service to the canvas (GetPanel)
            Assert.IsNotNull(Service(TypeKind.Visual, "SelbeLia.View.Editor", "AlvaVio.Framework.UI.Services.ItemSelectionService, AlvaVio.Framework.UI"));

            // The editor's drop target hands the dropped items to its arrange-canvas service, which places them among the
            // node the template shows
            Assert.IsNotNull(Service(TypeKind.Visual, "SelbeLia.View.Editor", "AlvaVio.Framework.UI.Services.Visual.DragDrop.DropTargetService, AlvaVio.Framework.UI"));
            var elementsPath = Service(TypeKind.Visual, "SelbeLia.View.Editor", "AlvaVio.Framework.Designer.UI.Services.ArrangeCanvasService, AlvaVio.Framework.Designer.UI").GetAttribute("ElementsPath");
            var designer = (XmlElement)template.GetElementsByTagName("l5:ViewDesigner")[0];
            Assert.AreEqual("{Binding ItemInstance[" + elementsPath + "].OrderedChilds}", designer.GetAttribute("ItemsSource"));
            // The palette's items are the drag source (DragService)
            Assert.IsNotNull(Service(TypeKind.Visual, "PaletteItem", "AlvaVio.Framework.UI.Services.Visual.DragService, AlvaVio.Framework.UI"));
        }

        /// <summary>
        /// The editor class of the visual type that the item type's DocumentService names
        /// </summary>
        private string EditorClass(string itemType)
        {
            var visualType = Service(TypeKind.Item, itemType, typeof(DocumentService)).GetAttribute("VisualType");
            return Service(TypeKind.Visual, visualType, VisualCreator)["VisualClass"].InnerText;
        }

        private XmlElement Service(TypeKind kind, string typeName, System.Type serviceClass)
        {
            return Service(kind, typeName, serviceClass.FullName + ", " + serviceClass.Assembly.GetName().Name);
        }

        /// <summary>
        /// The element of the service class on the type, from any of its declarations, else from its base type
        /// </summary>
        private XmlElement Service(TypeKind kind, string typeName, string serviceClass)
        {
            var declarations = _types.Where(t => t.TypeKind == kind && t.Name == typeName).ToList();
            Assert.AreNotEqual(0, declarations.Count, typeName);
            var element = declarations.SelectMany(t => t.OtherElements ?? new List<XmlElement>())
                .FirstOrDefault(e => _references.TryGetValue(e.Name, out var name) && name == serviceClass);
            var baseType = declarations.LastOrDefault(t => !string.IsNullOrEmpty(t.BaseType))?.BaseType;
            return element ?? (baseType == null ? null : Service(kind, baseType, serviceClass));
        }
    }
}
