using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.UI.Services.Visual;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Framework.UI.Tests
{
    /// <summary>
    /// The editor's host (AlvaVio.Project.Editor over the project's root, as ProjectEditorWindow makes it) gives
    /// HostControl's TreeEditor part the project tree: the visual instance of AlvaVio.Tree.Editor over the root.
    /// </summary>
    [TestClass]
    public class EditorHostTests : UITestBase
    {
        [TestMethod]
        public void TheHostGivesTheProjectTreeOverTheRoot()
        {
            string folder;
            var project = CreateProject(out folder);
            var editor = (VisualInstance)TypesManager.Instance.GetVisualType("AlvaVio.Project.Editor").CreateInstance(null, project.RootItem);

            var tree = editor.GetService<HostService>().MainTreeInstance;

            Assert.AreEqual("AlvaVio.Tree.Editor", tree.VisualType.TypeName);
            Assert.AreSame(project.RootItem, tree.ItemInstance);
            Assert.AreSame(editor, tree.Parent);
            Assert.AreSame(tree, editor.GetService<HostService>().MainTreeInstance);
            project.Dispose();
        }
    }
}
