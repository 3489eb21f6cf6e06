using System.IO;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.UI.Settings;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Framework.UI.Tests
{
    /// <summary>
    /// The editor's settings that the start reads (DomainHelper): the shipped Config\ProjectEditor.xml,
    /// or the defaults when the file is missing.
    /// </summary>
    [TestClass]
    public class EditorSettingsTests : UITestBase
    {
        [TestMethod]
        public void ShippedSettingsAreReadAndAMissingFileGivesTheDefaults()
        {
            var shipped = AppStatic.LoadSettings(TypesManager.ResolvePath(AppStatic.SettingsFile));
            Assert.AreEqual("Dark", shipped.Theme);
            Assert.IsTrue(shipped.IsSelectFolderEnabled);
            // the loaded configuration, named by its folder, lies in the configurations' folder: the open dialog finds its
            // types (OpenProjectCommand's timestamp) and the toolbar and dialogs list its project templates
            var configuration = Path.Combine(shipped.ConfigPath, TypesManager.Instance.ConfigName);
            Assert.AreNotEqual(System.DateTime.MinValue, TypesManager.GetConfigTimestamp(configuration));
            Assert.AreNotEqual(0, Core.Services.Store.ProjectInfo.GetProjectBrowsableTypes(shipped.ConfigPath, TypesManager.Instance.ConfigName).Length);

            var defaults = AppStatic.LoadSettings(Path.Combine(NewFolder(), "ProjectEditor.xml"));
            Assert.IsNull(defaults.Theme);
            Assert.AreEqual("AlvaVio.Project.Editor", defaults.EditorVisualType);
        }
    }
}
