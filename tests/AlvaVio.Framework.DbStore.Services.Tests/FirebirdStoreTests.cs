using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.DbStore.Services.Item.Library;
using AlvaVio.Framework.DbStore.Services.Store.DbStore;
using AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionControl;
using AlvaVio.Framework.DbStore.Services.Store.FirebirdStore;
using AlvaVio.Library;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TestSupport;

namespace AlvaVio.Framework.DbStore.Services.Tests
{
    /// <summary>
    /// The Firebird project store on the Firebird server of this machine (localhost, SYSDBA with the
    /// password the store names): the type configuration is the one shipped beside the assemblies.
    /// </summary>
    [TestClass]
    public class FirebirdStoreTests
    {
        [AssemblyInitialize]
        public static void Init(TestContext context)
        {
            TypesEnvironment.Start(90);
        }

        [AssemblyCleanup]
        public static void Cleanup()
        {
            TypesEnvironment.Stop();
        }

        private static StoreService OpenStore(string folder, string name)
        {
            var store = CommonStores.FirebirdStore.CreateInstance().GetService<StoreService>();
            store.SetLocationByProjectName(folder, name);
            return store;
        }

        private static string NewFolder()
        {
            return Path.Combine(Path.GetTempPath(), "dbstore-tests-" + Path.GetRandomFileName());
        }

        [TestMethod, Timeout(120000)]
        public void ProjectIsCreatedSavedAndReopenedFromDatabase()
        {
            var folder = NewFolder();
            var store = TypesEnvironment.NewFirebirdStore(folder, "Plant");
            var project = store.CreateProject(TypesManager.Instance.DefaultProjectTemplate);
            Assert.IsInstanceOfType(store, typeof(FirebirdStoreService));

            var root = project.RootItem;
            var pump = root.ManagementService.InsertChild(CommonItems.Item, "Pump", "Pump");
            var valve = root.ManagementService.InsertChild(CommonItems.Item, "Valve", "Valve");
            pump.SetProperty(CommonProperties.Comment, "main pump");
            pump.SetProperty(CommonProperties.SiblingOrder, 7);
            project.ManagementService.AddLink(CommonLinks.Reference, pump, valve);
            store.SaveProject();
            var programVersion = root.GetPropertyValue<string>(CommonProperties.ProgramVersion);
            project.Dispose();
            Assert.IsTrue(File.Exists(Path.Combine(folder, "Plant", "Plant.fdb")));

            var reopened = OpenStore(folder, "Plant");
            var loaded = reopened.OpenProject();
            var loadedPump = loaded.RootItem.FindChildByRefName("Pump");
            Assert.IsNotNull(loadedPump);
            Assert.AreEqual("main pump", loadedPump.GetPropertyValue<string>(CommonProperties.Comment));
            Assert.AreEqual(7, loadedPump.GetPropertyValue<int>(CommonProperties.SiblingOrder));
            Assert.AreEqual("Valve", loadedPump.FollowLink(CommonLinks.Reference).Single().RefName);
            Assert.AreEqual(2, loaded.RootItem.Childs.Count);
            // stamped on creation, so the first open runs no config update
            Assert.AreEqual(programVersion, loaded.RootItem.GetPropertyValue<string>(CommonProperties.ProgramVersion));
            Assert.IsFalse(loaded.ActionManager.CanUndo);
            loaded.Dispose();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The transaction of the version history, once the store thread has written it
        /// </summary>
        private static TransactionInfo FindTransaction(DbStoreVersionControlService history, string name)
        {
            TransactionInfo found = null;
            Assert.IsTrue(Utils.WaitForCondition(() =>
            {
                history.ResetSessions();
                found = history.Sessions.SelectMany(session => session.Transactions).FirstOrDefault(trans => trans.Name == name);
                return found != null;
            }, TimeSpan.FromSeconds(30)), name);
            return found;
        }

        [TestMethod, Timeout(120000)]
        public void SecondTransactionIsRevertedThroughVersionHistory()
        {
            var folder = NewFolder();
            var store = TypesEnvironment.NewFirebirdStore(folder, "History");
            var project = store.CreateProject(TypesManager.Instance.DefaultProjectTemplate);
            var pump = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "Pump", "Pump");
            pump.SetProperty(CommonProperties.Comment, "main pump");
            using (var transaction = project.ActionManager.CreateTransaction("Second"))
            {
                project.RootItem.ManagementService.InsertChild(CommonItems.Item, "Tank", "Tank");
                pump.SetProperty(CommonProperties.Comment, "changed");
                transaction.Commit();
            }
            store.SaveProject();

            var history = store.StoreInstance.GetService<DbStoreVersionControlService>();
            var second = FindTransaction(history, "Second");
            Assert.AreEqual(Environment.UserName, history.Sessions.Single().UserName);
            second.CheckLoaded(true);
            Assert.AreEqual(1, second.AddedItems.Count);

            second.Revert();
            Assert.IsNull(project.RootItem.FindChildByRefName("Tank"));
            Assert.AreEqual("main pump", pump.GetPropertyValue<string>(CommonProperties.Comment));
            history.ResetSessions();
            var revert = history.Sessions.Single().Transactions.Last();
            Assert.IsTrue(revert.TransId > second.TransId);
            StringAssert.StartsWith(revert.Name, "Возврат к состоянию перед : Second");
            project.Dispose();

            var loaded = OpenStore(folder, "History").OpenProject();
            Assert.IsNull(loaded.RootItem.FindChildByRefName("Tank"));
            Assert.AreEqual("main pump", loaded.RootItem.FindChildByRefName("Pump").GetPropertyValue<string>(CommonProperties.Comment));
            // the project's initialisation can't be reverted
            var first = loaded.StoreInstance.GetService<DbStoreVersionControlService>().Sessions.First().Transactions.First();
            Assert.AreEqual(1, first.TransId);
            Assert.ThrowsException<InvalidOperationException>(() => first.Revert());
            loaded.Dispose();
            Directory.Delete(folder, true);
        }

        [TestMethod, Timeout(120000)]
        public void RevertToFirstChangeKeepsTheRoot()
        {
            var folder = NewFolder();
            var store = TypesEnvironment.NewFirebirdStore(folder, "Revert");
            var project = store.CreateProject(TypesManager.Instance.DefaultProjectTemplate);
            using (var transaction = project.ActionManager.CreateTransaction("First"))
            {
                var pump = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "Pump", "Pump");
                pump.SetProperty(CommonProperties.Comment, "main pump");
                transaction.Commit();
            }
            // all that can be undone is undone and redone: the project's initialisation is no undo step
            while (project.ActionManager.CanUndo)
                project.ActionManager.Undo(true);
            while (project.ActionManager.CanRedo)
                project.ActionManager.Redo();
            store.SaveProject();
            var history = store.StoreInstance.GetService<DbStoreVersionControlService>();
            var first = FindTransaction(history, "First");
            // the reverted project is checked item by item (AssertValid runs in debug mode)
            LoggingService.Debug = true;
            try
            {
                history.RevertToOldState(first, true);
            }
            finally
            {
                LoggingService.Debug = false;
            }
            Assert.IsNull(project.RootItem.FindChildByRefName("Pump"));
            project.Dispose();
            Directory.Delete(folder, true);
        }

        [TestMethod, Timeout(120000)]
        public void ClosedProjectIsCompactedByBackupAndRestore()
        {
            var folder = NewFolder();
            var store = TypesEnvironment.NewFirebirdStore(folder, "Compact");
            var project = store.CreateProject(TypesManager.Instance.DefaultProjectTemplate);
            var pump = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "Pump", "Pump");
            pump.SetProperty(CommonProperties.Comment, new string('x', 1500));
            pump.SetProperty(CommonProperties.Comment, "short");
            store.SaveProject();
            project.Dispose();

            store.CompactProject();

            var loaded = OpenStore(folder, "Compact").OpenProject();
            Assert.AreEqual("short", loaded.RootItem.FindChildByRefName("Pump").GetPropertyValue<string>(CommonProperties.Comment));
            loaded.Dispose();
            Directory.Delete(folder, true);
        }

        [DllImport("libc")]
        private static extern int umask(int mask);

        [TestMethod, Timeout(180000)]
        public void LibraryProjectIsIncludedAndRefreshed()
        {
            // the library is refreshed from a copy that the server (user firebird) writes in a new temporary folder
            var oldMask = umask(0);
            var folder = NewFolder();
            var libraryStore = TypesEnvironment.NewFirebirdStore(folder, "Valves");
            var library = libraryStore.CreateProject(CommonProjects.BaseLibraryProject);
            library.RootItem.ManagementService.InsertChild(CommonItems.Item, "Pump", "Pump");
            libraryStore.SaveProject();
            library.Dispose();

            var store = TypesEnvironment.NewFirebirdStore(folder, "Plant");
            var project = store.CreateProject(TypesManager.Instance.DefaultProjectTemplate);
            var libraries = project.RootItem.ManagementService.InsertChild(CommonItems.ProjectIncludedLibraries, "Библиотеки", "LibraryRoot");
            // the include menu offers the library projects beside the project, not the project itself
            var offered = libraries.GetService<IncludedLibrariesService>().GetSubcommands(new Command { CommandName = CommonCommands.ExternalLibraryInclude });
            Assert.AreEqual("Valves", offered.Single().DisplayName);
            var valves = libraries.GetService<IIncludedLibrariesService>().InsertLibrary((ProjectInfo)offered.Single().CommandParameter);
            Assert.IsNotNull(valves.FindChildByRefName("Pump"));
            var reference = valves.GetService<LibraryReferenceService>();
            string version;
            Assert.IsFalse(reference.NeedRefresh(out version));

            var changedStore = OpenStore(folder, "Valves");
            var changed = changedStore.OpenProject();
            changed.RootItem.ManagementService.InsertChild(CommonItems.Item, "Tank", "Tank");
            changedStore.SaveProject();
            changed.Dispose();

            Assert.IsTrue(reference.NeedRefresh(out version));
            reference.RefreshLibrary();
            Assert.IsNotNull(valves.FindChildByRefName("Tank"));
            Assert.IsFalse(reference.NeedRefresh(out version));
            project.Dispose();
            umask(oldMask);
            Directory.Delete(folder, true);
        }

        [TestMethod, Timeout(120000)]
        public void LargeTransactionIsWrittenThroughExternalTables()
        {
            var folder = NewFolder();
            var store = TypesEnvironment.NewFirebirdStore(folder, "Large");
            var project = store.CreateProject(TypesManager.Instance.DefaultProjectTemplate);
            var count = FirebirdStoreThread.MinCountForExtTables + 2;
            using (var transaction = project.ActionManager.CreateTransaction("Many"))
            {
                for (int i = 0; i < count; i++)
                {
                    var item = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "Item" + i, "Item" + i);
                    item.SetProperty(CommonProperties.SiblingOrder, i);
                    item.SetProperty(CommonProperties.Comment, "comment " + i);
                }
                transaction.Commit();
            }
            store.SaveProject();
            project.Dispose();

            var loaded = OpenStore(folder, "Large").OpenProject();
            Assert.AreEqual(count, loaded.RootItem.Childs.Count);
            var last = loaded.RootItem.FindChildByRefName("Item" + (count - 1));
            Assert.AreEqual(count - 1, last.GetPropertyValue<int>(CommonProperties.SiblingOrder));
            Assert.AreEqual("comment " + (count - 1), last.GetPropertyValue<string>(CommonProperties.Comment));
            loaded.Dispose();
            Directory.Delete(folder, true);
        }
    }
}
