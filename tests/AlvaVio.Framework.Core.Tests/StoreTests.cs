using System;
using System.IO;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Store;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Framework.Core.Tests
{
    [TestClass]
    public class StoreTests : CoreTestBase
    {
        [TestMethod]
        public void XmlStoreCreatesSavesReopensCopiesAndDeletesProject()
        {
            var folder = NewFolder();
            var store = CommonStores.XMLFileStore.CreateInstance().GetService<StoreService>();
            store.SetLocationByProjectName(folder, "Plant");
            var project = store.CreateProject(TypesManager.Instance.DefaultProjectTemplate);

            var root = project.RootItem;
            Assert.AreSame(TypesManager.Instance.GetItemType("RootItem"), root.ItemType);
            var pump = root.ManagementService.InsertChild(CommonItems.Item, "Pump", "Pump");
            var valve = root.ManagementService.InsertChild(CommonItems.Item, "Valve", "Valve");
            pump.SetProperty(CommonProperties.Comment, "main pump");
            project.ManagementService.AddLink(CommonLinks.Reference, pump, valve);
            store.SaveProject();
            Assert.IsTrue(File.Exists(Path.Combine(folder, "Plant", "Plant.ifproj")));
            project.Dispose();

            var reopened = CommonStores.XMLFileStore.CreateInstance().GetService<StoreService>();
            reopened.SetLocationByProjectName(folder, "Plant");
            var loaded = reopened.OpenProject();
            var loadedPump = loaded.RootItem.FindChildByRefName("Pump");
            Assert.IsNotNull(loadedPump);
            Assert.AreEqual("main pump", loadedPump.GetPropertyValue<string>(CommonProperties.Comment));
            Assert.AreEqual("Valve", loadedPump.FollowLink(CommonLinks.Reference).Single().RefName);
            Assert.AreEqual(2, loaded.RootItem.Childs.Count);

            reopened.SaveProjectAs(folder, "Plant2");
            Assert.IsTrue(File.Exists(Path.Combine(folder, "Plant2", "Plant2.ifproj")));
            Assert.AreEqual(2, reopened.ScanExistingProjects(folder).Count());
            loaded.Dispose();

            reopened.DeleteProject();
            Assert.IsFalse(Directory.Exists(Path.Combine(folder, "Plant2")));
            Directory.Delete(folder, true);
        }

        [TestMethod]
        public void XmlStoreRefusesMissingAndLockedProjects()
        {
            var folder = NewFolder();
            var missing = CommonStores.XMLFileStore.CreateInstance().GetService<StoreService>();
            missing.SetLocationByProjectName(folder, "Missing");
            Assert.ThrowsException<FileNotFoundException>(() => missing.OpenProject());

            var first = CommonStores.XMLFileStore.CreateInstance().GetService<StoreService>();
            first.SetLocationByProjectName(folder, "Busy");
            var project = first.CreateProject(TypesManager.Instance.DefaultProjectTemplate);

            var second = CommonStores.XMLFileStore.CreateInstance().GetService<StoreService>();
            second.SetLocationByProjectName(folder, "Busy");
            Assert.IsTrue(second.IsProjectLocked);
            Assert.ThrowsException<InvalidOperationException>(() => second.OpenProject());

            // the lock goes with the project
            project.Dispose();
            Assert.IsFalse(second.IsProjectLocked);
            second.OpenProject().Dispose();
            Directory.Delete(folder, true);
        }

        [TestMethod]
        public void XmlStoreTracksChangesSinceSave()
        {
            var folder = NewFolder();
            var store = CommonStores.XMLFileStore.CreateInstance().GetService<StoreService>();
            store.SetLocationByProjectName(folder, "Changes");
            var project = store.CreateProject(TypesManager.Instance.DefaultProjectTemplate);
            Assert.IsTrue(store.IsNewUnSavedProject);
            Assert.IsTrue(store.ProjectChangedSinceSave);
            store.SaveProject();
            Assert.IsFalse(store.IsNewUnSavedProject);
            Assert.IsFalse(store.ProjectChangedSinceSave);

            var pump = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "Pump", "Pump");
            Assert.IsTrue(store.ProjectChangedSinceSave);
            store.SaveProject();
            Assert.IsFalse(store.ProjectChangedSinceSave);

            pump.SetProperty(CommonProperties.Comment, "main pump");
            Assert.IsTrue(store.ProjectChangedSinceSave);
            store.UndoChangesSinceSave();
            Assert.IsFalse(store.ProjectChangedSinceSave);
            Assert.AreNotEqual("main pump", pump.GetPropertyValue<string>(CommonProperties.Comment));
            project.Dispose();

            var reopened = CommonStores.XMLFileStore.CreateInstance().GetService<StoreService>();
            reopened.SetLocationByProjectName(folder, "Changes");
            reopened.OpenProject().Dispose();
            Assert.IsFalse(reopened.ProjectChangedSinceSave);
            Assert.IsFalse(reopened.IsNewUnSavedProject);
            Directory.Delete(folder, true);
        }
    }
}
