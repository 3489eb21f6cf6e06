using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Framework.UI.Settings;
using AlvaVio.Library;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TestSupport;

namespace AlvaVio.Framework.Tests
{
    /// <summary>
    /// The project editor's start (057's Startup, 021's DomainHelper and ProjectHelper) without its WPF window: the
    /// editor's folder, the project folders the start fills, a SelbeLia project created as the create dialog (its type
    /// chosen before its name) and CreateNewProject do, also in the new window of New with a project open, and reopened
    /// by `/o path` as DomainHelper.Run resolves it.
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

            // DomainHelper.Run fills the folders the dialogs list: the user's projects folder (the default) for projects, the
            // libraries' folder (system, hidden from the open dialog's places) for libraries
            AppStatic.InitStores();
            var projects = StoreProj.Stores.First();
            Assert.AreEqual(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "MasterPLC"), projects.Path);
            Assert.AreEqual(StoreProj.DefaultFolder, AppStatic.Instance.GetDefaultFolder(new StorePath(projects.StoreName, null)));
            Assert.IsTrue(StoreProj.Stores.Last() == StoreProj.LibraryStore && StoreProj.LibraryStore.IsSystem && !projects.IsSystem);
            Assert.AreEqual(projects.StoreName, AppStatic.Instance.GetStoreForProject(SelbeLiaTypes.GeneralProject));
            Assert.AreEqual(StoreProj.LibraryStore.StoreName, AppStatic.Instance.GetStoreForProject(SelbeLiaTypes.LibraryProject));
            // 026's version converters skip the library store's own projects by their type
            Assert.AreEqual(SelbeLiaTypes.LibraryProject.TypeName, StoreProj.LibraryStore.ProjectType.TypeName);

            // CreateProjectDialog: its ProjectInfo takes the store (the first one) and the type, then the folder the user
            // picks; the chosen type asks the store for a free name before the project has one (SetProjectType); the
            // name box follows the name; SaveCommand points the store at it and checks it
            var folder = TypesEnvironment.NewFolder("editor-start-");
            var entered = new ProjectInfo { TypeName = TypesManager.Instance.DefaultProjectType.TypeName };
            entered.StoreType = TypesManager.Instance.StoreTypes.First();
            entered.ProjectLocation = folder;
            entered.TypeName = TypesManager.Instance.GetProjectTemplate("SelbeLia.GeneralProject").TypeName;
            var changed = new List<string>();
            entered.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            foreach (var name in new[] { "Bad/Name", "Demo" })
            {
                using (var storeInstance = entered.StoreInstance)
                    Assert.IsFalse(ProjectHelper.CheckIfExist(folder, name, storeInstance.StoreService));
                entered.ProjectName = name;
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
            CollectionAssert.AreEqual(new[] { "ProjectName", "ProjectName" }, changed);

            // New in a window with a project open: the new window (DomainHelper.Run) finds no such project and creates it
            Assert.IsNull(DomainHelper.FindProject(entered.ProjectName, entered.ProjectLocation).StoreType);

            // ProjectHelper.CreateNewProject: the store chosen in the dialog (its first one, the template's configured
            // DefaultStore), listed in the editor's settings, creates the project; the user saves it
            var projtype = TypesManager.Instance.GetProjectTemplate(entered.TypeName);
            var storeType = entered.StoreType;
            Assert.AreSame(projtype.ProjectType.CreateService<ProjectManagementService>().Config.DefaultStore, storeType);
            Assert.IsTrue(AppStatic.LoadSettings(Path.Combine(editor, AppStatic.SettingsFile)).Stores.Contains(storeType.TypeName));
            var store = storeType.CreateInstance().GetService<StoreService>();
            store.SetLocationByProjectName(entered.ProjectLocation, entered.ProjectName);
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
