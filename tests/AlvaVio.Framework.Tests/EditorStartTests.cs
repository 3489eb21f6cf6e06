using System;
using System.IO;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Framework.UI.Settings;
using AlvaVio.Library;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TestSupport;

namespace AlvaVio.Framework.Tests
{
    /// <summary>
    /// The project editor's start (057's Startup, 021's DomainHelper and ProjectHelper) without its WPF window: the
    /// editor's folder, a SelbeLia project created as the create dialog and CreateNewProject do, and reopened by
    /// `/o path` as DomainHelper.Run resolves it.
    /// </summary>
    [TestClass]
    public class EditorStartTests
    {
        [TestMethod]
        public void ANewSelbeLiaProjectIsCreatedInItsDefaultStoreAndReopenedByPath()
        {
            // the editor's build folder (057's bin, beside this one) holds 017's type file
            var output = new DirectoryInfo(PathUtils.GetAssemblyDirectory(typeof(TypesManager)));
            var editor = Path.Combine(output.Parent.Parent.Parent.Parent.Parent.FullName, "057_AlvaVioFrameworkProjectEditor", "bin", output.Parent.Name, output.Name);
            Assert.IsTrue(File.Exists(Path.Combine(editor, "ProjectEditor.exe")));
            Assert.IsTrue(File.Exists(Path.Combine(editor, "Config", "Types", "SelbeLia.xml")));

            // CreateProjectDialog.SaveCommand (its store type the first one): the store points at the entered name and checks it
            var folder = TypesEnvironment.NewFolder("editor-start-");
            foreach (var name in new[] { "Bad/Name", "Demo" })
            {
                var entered = new ProjectInfo(name, folder, TypesManager.Instance.StoreTypes.First());
                using (var storeInstance = entered.StoreInstance)
                {
                    Assert.IsFalse(ProjectHelper.CheckIfReadOnly(entered));
                    storeInstance.StoreService.SetLocationByProjectName(folder, name);
                    if (name == "Demo")
                        storeInstance.StoreService.CheckProjectNameValid(null);
                    else
                        Assert.ThrowsException<ArgumentException>(() => storeInstance.StoreService.CheckProjectNameValid(null));
                }
            }

            // ProjectHelper.CreateNewProject: the template's configured DefaultStore, listed in the editor's settings, creates
            // the project; the user saves it
            var projtype = TypesManager.Instance.GetProjectTemplate("SelbeLia.GeneralProject");
            var storeType = projtype.ProjectType.CreateService<ProjectManagementService>().Config.DefaultStore;
            Assert.AreSame(CommonStores.XMLFileStore, storeType);
            Assert.IsTrue(AppStatic.LoadSettings(Path.Combine(editor, AppStatic.SettingsFile)).Stores.Contains(storeType.TypeName));
            var store = storeType.CreateInstance().GetService<StoreService>();
            store.SetLocationByProjectName(folder, "Demo");
            var created = store.CreateProject(projtype);
            Assert.IsNotNull(created.RootItem.FindChildByRefName("ObjectRoot"));
            store.SaveProject();
            created.Dispose();

            // Startup's `/o <folder>/Demo`, then DomainHelper.Run: the store types' scan of the folder names the store
            var path = Path.Combine(folder, "Demo");
            string projectName = Path.GetFileName(path), projectLocation = Path.GetDirectoryName(path);
            var info = DomainHelper.FindProject(projectName, projectLocation);
            Assert.AreSame(CommonStores.XMLFileStore, info.StoreType);
            Assert.IsFalse(string.IsNullOrEmpty(info.ProjectConfiguration));
            // ProjectHelper.OpenProject's checks, then the open through the info's store
            Assert.IsFalse(ProjectHelper.CheckIfLocked(info));
            Assert.IsTrue(ProjectHelper.CheckIfExist(info));
            var reopened = info.StoreInstance.StoreService.OpenProject();
            Assert.AreEqual("SelbeLia.GeneralProject", reopened.ProjectType.TypeName);
            reopened.Dispose();
        }
    }
}
