using System.IO;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Designer;
using AlvaVio.Framework.Script.UI.Common;
using AlvaVio.Library;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Framework.Core.Tests
{
    [TestClass]
    public class DesignerAndScriptTests : CoreTestBase
    {
        [TestMethod]
        public void AlignHelperGivesRotatedBounds()
        {
            Assert.AreEqual(40, AlignHelper.GetAngleWidth(90, 100, 40), 1e-9);
            Assert.AreEqual(100, AlignHelper.GetAngleHeight(90, 100, 40), 1e-9);
            Assert.AreEqual(100, AlignHelper.GetAngleWidth(0, 100, 40), 1e-9);
        }

        [TestMethod]
        public void IconHelperFindsTypeIconAndFallsBackToBaseType()
        {
            var icons = Path.Combine(PathUtils.GetAssemblyDirectory(typeof(TypesManager)), IconHelper.IconsSubDir);
            Directory.CreateDirectory(icons);
            var icon = Path.Combine(icons, "Item.png");
            File.WriteAllBytes(icon, new byte[] { 1 });
            try
            {
                string folder;
                var project = CreateProject(out folder);
                var group = project.RootItem.ManagementService.InsertChild(TypesManager.Instance.GetItemType("GroupItem"), "Group", "Group");
                // GroupItem has no icon of its own: its base type Item's icon is found
                Assert.AreEqual(icon, IconHelper.GetIconFileForItem(group));
                Assert.AreEqual(Path.Combine("base", IconHelper.IconsSubDir, "Link.Own.png"),
                    IconHelper.GetIconFileNameForType("base", "Own", TypeKind.Link));
                project.Dispose();
                Directory.Delete(folder, true);
            }
            finally
            {
                File.Delete(icon);
            }
        }

        [TestMethod]
        public void ScriptPropertiesResolveAndReloadWithConfiguration()
        {
            Assert.AreEqual("SelbeLia.Usings", ScriptProperties.Usings.TypeName);
            Assert.AreSame(TypesManager.Instance.GetPropertyType("SelbeLia.References"), ScriptProperties.References);

            // after the configuration is reloaded the cached type is looked up again
            var before = ScriptProperties.Usings;
            var paths = TypesManager.Instance.SearchPathes.ToArray();
            TypesManager.UnloadInstance();
            TypesManager.InitInstance(paths);
            Assert.AreNotSame(before, ScriptProperties.Usings);
            Assert.AreSame(TypesManager.Instance.GetPropertyType("SelbeLia.Usings"), ScriptProperties.Usings);
        }
    }
}
