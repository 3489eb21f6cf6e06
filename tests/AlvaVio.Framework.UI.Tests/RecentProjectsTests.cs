using System.IO;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Library;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Framework.UI.Tests
{
    /// <summary>
    /// The editor's recent-projects list (ProjectHelper): the opened or saved project goes first
    /// without duplicates, the list is kept in the user settings, and projects that no longer exist are dropped when
    /// the list is checked.
    /// </summary>
    [TestClass]
    public class RecentProjectsTests : UITestBase
    {
        [TestMethod]
        public void RecentListPutsTheLastProjectFirstOnceAndDropsMissingProjects()
        {
            string folder;
            var project = CreateProject(out folder);
            project.StoreProjectService.SaveProject();
            project.Dispose();
            var existing = new ProjectInfo("Test", folder, CommonStores.XMLFileStore);
            var missing = new ProjectInfo("Gone", Path.Combine(folder, "nowhere"), CommonStores.XMLFileStore);
            var recent = new ProjectInfoCollection();

            ProjectHelper.AddRecentProject(existing, recent);
            ProjectHelper.AddRecentProject(missing, recent);
            var again = new ProjectInfo("Test", folder, CommonStores.XMLFileStore);
            ProjectHelper.AddRecentProject(again, recent);

            Assert.AreEqual(2, recent.Count);
            Assert.AreSame(again, recent[0]);

            // the user settings keep the list (SaveProjectEditorUserSettings, XmlSerializerCache) with each entry's store
            recent = (ProjectInfoCollection)XmlSerializerCache.LoadFromString(typeof(ProjectInfoCollection), XmlSerializerCache.SaveToString(recent));
            ProjectHelper.CheckRecentProjects(recent);

            Assert.AreEqual(1, recent.Count);
            Assert.AreEqual(folder, recent[0].ProjectLocation);
            Assert.AreSame(CommonStores.XMLFileStore, recent[0].StoreType);
        }
    }
}
