using System;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using AlvaVio.Framework.TestBase;
using AlvaVio.Framework.Core.Common;
using SelbeLia.Types;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Framework.DbStore.Services.Item.Library;
using AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionControl;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.DbStore.Services.Store.DbStore;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;

namespace AlvaVio.Framework.Tests
{
    /// <summary>
    ///This is a test class for LibraryTests and is intended
    ///to contain all LibraryTests Unit Tests
    ///</summary>
    [TestClass()]
    public class LibraryTests
    {
        /// <summary>
        ///Gets or sets the test context which provides
        ///information about and functionality for the current test run.
        ///</summary>
        public TestContext TestContext { get; set; }
        #region Additional test attributes
        //Use ClassInitialize to run code before running the first test in the class
        [ClassInitialize()]
        public static void MyClassInitialize(TestContext testContext)
        {
            TestUtils.InitTests();
        }
        //Use TestInitialize to run code before running each test 
        [TestInitialize()]
        public void MyTestInitialize()
        {
        }
        //Use TestCleanup to run code after each test has run
        [TestCleanup()]
        public void MyTestCleanup()
        {
        }
        #endregion
        /// <summary>
        /// Тестирование загрузки библиотек
        /// </summary>
        [TestMethod]
        public void TestLibrary()
        {
            // Each test gets its own directory under the test run folder, so project and library
            // files from other tests never collide.
            string workingDir = Path.Combine(TestContext.TestDir, TestContext.TestName + "_root");

            // создать вложенную библиотеку
            var nestedLibFileName = "nested_lib";
            // The nested library must exist on disk before the outer library can include it by
            // file name.
            var nestedLib = TestUtils.CreateProject(CommonStores.FirebirdStore, SelbeLiaTypes.LibraryProject, workingDir, nestedLibFileName);
            var nestedLibObjectRoot = nestedLib.RootItem.ManagementService.GetOrInsertChild("ObjectRoot", true);
            nestedLibObjectRoot.ManagementService.InsertChild(SelbeLiaTypes.Object, "nestedlibobj");
            // сохраняеи файл, проекта явно, иначе не будет найдена библиотека при открытии файла проекта 
            nestedLib.StoreProjectService.SaveProject();
            // Disposing releases the nested library so the later InsertLibrary calls open it from
            // its saved file.
            nestedLib.Dispose();

            // создать библиотеку
            var libraryFileName = "library";
            var library = TestUtils.CreateProject(CommonStores.FirebirdStore, SelbeLiaTypes.LibraryProject, workingDir, libraryFileName);
            var libraryObject1 = library.RootItem.ManagementService.GetOrInsertChild("ObjectRoot", true);
            libraryObject1.ManagementService.InsertChild(SelbeLiaTypes.Object, "test object");
            // Including the nested library lets the outer library hold an inherited copy of one of
            // its objects.
            var nestedLibInLibrary = library.RootItem.FindChildByRefName("LibraryRoot").GetService<IIncludedLibrariesService>().InsertLibrary(nestedLibFileName, SelbeLiaTypes.LibraryProject);
            var nestedLibObjectInNestedLib = nestedLibInLibrary.FindChildByRefName("ObjectRoot").FindChildByDisplayName("nestedlibobj");
            // The inherited copy keeps a link to the nested library object; the comment set next
            // is a local override that must survive loading into the project.
            var nestedLibObjectCopy = libraryObject1.ManagementService.InsertInheritedCopy(nestedLibObjectInNestedLib);
            nestedLibObjectCopy.SetProperty(CommonProperties.Comment, "nested comment");
            //очень важно сохранить запись мета информации библиотеки (в таблице lobject)
            //иначе при загрузке проекта мы не получим представление об библиотеках
            //данной либы
            library.StoreProjectService.SaveProject();
            // Disposed so the library file can be reopened and included by the project below.
            library.Dispose();
            //необходимо очистить кеш открытых проектов, чтобы библиотеки
            //подгрузились с диска, а не в кеше
            OpenedProjectsCache.Instance.Flush();

            // создать проект
            var projectFileName = TestContext.TestName;
            var project = TestUtils.CreateProject(workingDir, projectFileName);
            // The nested library is included before the outer one, since the outer library's
            // inherited copy depends on it.
            var testlibInProject = project.RootItem.FindChildByRefName("LibraryRoot").GetService<IIncludedLibrariesService>().InsertLibrary(nestedLibFileName, SelbeLiaTypes.LibraryProject);
            var libraryInProject = project.RootItem.FindChildByRefName("LibraryRoot").GetService<IIncludedLibrariesService>().InsertLibrary(libraryFileName, SelbeLiaTypes.LibraryProject);
            // The first child of an included library is expected to be its object root; the assert
            // below checks this ordering.
            var libraryObjectRootInProject = libraryInProject.Childs[0];
            Assert.AreEqual("ObjectRoot", libraryObjectRootInProject.GetPropertyValue<string>(CommonProperties.RefName));
            var nestedLibObjectInProject = libraryObjectRootInProject.FindChildByDisplayName("test object");
            Assert.IsNotNull(nestedLibObjectInProject);
            // Index 1 relies on insertion order: "test object" was inserted first, then the
            // inherited copy.
            var nestedLibObjectCopyInProject = libraryObjectRootInProject.Childs[1];
            // The copy's display name is the source name with a " 1" suffix, not the plain name.
            Assert.AreEqual("nestedlibobj 1", nestedLibObjectCopyInProject.GetPropertyValue<string>(CommonProperties.DisplayName));
            Assert.AreEqual("nested comment", nestedLibObjectCopyInProject.GetPropertyValue<string>(CommonProperties.Comment));
            // выгружаем библиотеку global root, чтобы была возможность снова её подгрузить
            OpenedProjectsCache.Instance.Flush();

            // меняем библиотеку, чтобы была возможность обновить её в нашем проекте
            var libraryStoreService = TestUtils.GetStoreService();
            // A fresh store service opens the same library file independently of the copy included
            // in the project.
            libraryStoreService.SetLocationByProjectName(workingDir, libraryFileName);
            var libraryInTheSameLocation = libraryStoreService.OpenProject();
            var libraryObject = libraryInTheSameLocation.RootItem.FindChildByRefName("ObjectRoot").FindChildByDisplayName("test object");
            libraryObject.DisplayName = "test object 2";
            libraryObject.ManagementService.InsertChild(SelbeLiaTypes.Object, "nested");
            // запоминаем номер текущей ревизии библиотеки
            libraryInTheSameLocation.StoreProjectService.SaveProject();
            // The last transaction id after saving is the baseline revision that later saves are
            // compared against.
            var transId = libraryStoreService.StoreInstance.GetService<DbStoreVersionControlService>().GetLastTransInfo().TransId;

            // The library must be closed before Refresh so the project reads the saved file rather
            // than an open instance.
            libraryInTheSameLocation.Dispose();
            // теперь обновляем
            libraryInProject.GetService<LibraryReferenceService>().ExecuteCommand("ExternalLibrary.Refresh", null);
            // Flushing again makes each later reopen read from disk instead of the cache.
            OpenedProjectsCache.Instance.Flush();

            // проверить
            Assert.AreEqual("test object 2", nestedLibObjectInProject.DisplayName);
            // Refresh must bring in both the rename and the newly inserted child.
            Assert.IsNotNull(nestedLibObjectInProject.FindChildByDisplayName("nested"));

            // сохранение библиотек
            // сохраняем библиотеку, в которой нет изменений
            libraryInProject.GetService<LibraryReferenceService>().ExecuteCommand("ExternalLibrary.SaveChanges", null);
            // The library is reopened from disk to read its revision as stored, not as the project
            // sees it.
            var isLibSaved = TestUtils.GetStoreService();
            isLibSaved.SetLocationByProjectName(workingDir, libraryFileName);
            var libraryAfterSave = isLibSaved.OpenProject();
            // Read after the save of an unchanged library; the assert below requires that no new
            // revision was written.
            var transId2 = isLibSaved.StoreInstance.GetService<DbStoreVersionControlService>().GetLastTransInfo().TransId;
            // проверяем, что ревизия библиотеки не изменилась вследствие сохранения библиотеки, т.к. в ней изменений нет
            Assert.AreEqual(transId, transId2);
            // Closed before the next SaveChanges so the library file is not held open.
            libraryAfterSave.Dispose();

            // производим изменения в библиотеке
            nestedLibObjectInProject.DisplayName = "test object 3";
            // сохраняем изменённую библиотеку
            libraryInProject.GetService<LibraryReferenceService>().ExecuteCommand("ExternalLibrary.SaveChanges", null);
            // проверяем, что ревизия изменилась на 1
            var libraryStoreServiceAfterSave = TestUtils.GetStoreService();
            // Reopening from disk confirms that the rename made in the project was written back
            // into the library file.
            libraryStoreServiceAfterSave.SetLocationByProjectName(workingDir, libraryFileName);
            var projectAfterSave = libraryStoreServiceAfterSave.OpenProject();
            var test = projectAfterSave.RootItem.FindChildByRefName("ObjectRoot").FindChildByDisplayName("test object 3");
            Assert.IsNotNull(test);
            var libraryRevIdAfterSave = libraryStoreServiceAfterSave.StoreInstance.GetService<DbStoreVersionControlService>().GetLastTransInfo().TransId;
            // A single SaveChanges with changes must add exactly one revision to the baseline.
            Assert.AreEqual(transId + 1, libraryRevIdAfterSave);
            projectAfterSave.Dispose();

            // выгружаем библиотеки
            project.Dispose();
        }

        /// <summary>
        /// проверяем создание библиотечного объекта, object, item
        /// </summary>
        [TestMethod]
        public void TestLibrary2()
        {
            // A separate root directory keeps this test's files apart from TestLibrary.
            string workingDir = Path.Combine(TestContext.TestDir, TestContext.TestName + "_root");

            // создаём library
            var library2 = TestUtils.CreateProject(CommonStores.FirebirdStore, SelbeLiaTypes.LibraryProject, workingDir, "library2");
            var libraryObjectRoot2 = library2.RootItem.ManagementService.GetOrInsertChild("ObjectRoot", true);

            // The library object is an independent item with one nested item, so the refresh can
            // test changes to the nested level.
            var libraryItem1 = libraryObjectRoot2.ManagementService.InsertChild(CommonItems.IndependentItem, "root");
            var libraryItem2 = libraryItem1.ManagementService.InsertChild(CommonItems.Item, "nested");

            library2.StoreProjectService.SaveProject();
            library2.Dispose();

            // создать проект
            var projectFileLibrary2 = TestContext.TestName;
            var project = TestUtils.CreateProject(workingDir, projectFileLibrary2);

            // добавляем библиотеку library2
            var library2InProject = project.RootItem.FindChildByRefName("LibraryRoot").GetService<IIncludedLibrariesService>().InsertLibrary("library2", SelbeLiaTypes.LibraryProject);
            // Childs[0] is taken as the library's object root, the only child inserted into it.
            var libraryItem1InProject = library2InProject.Childs[0].FindChildByDisplayName("root");
            Assert.IsNotNull(libraryItem1InProject);
            // инсертим копию 
            var libraryCopy = project.RootItem.FindChildByRefName("ObjectRoot").ManagementService.InsertInheritedCopy(libraryItem1InProject);

            // очищаем кэш открытых проектов
            OpenedProjectsCache.Instance.Flush();

            var libraryStoreService = TestUtils.GetStoreService();
            libraryStoreService.SetLocationByProjectName(workingDir, "library2");
            var library2InTheSameLocation = libraryStoreService.OpenProject();
            // GetOrInsertChild finds the existing object root here instead of creating a second
            // one.
            var libraryItemRoot2InTheSameLocatioin = library2InTheSameLocation.RootItem.ManagementService.GetOrInsertChild("ObjectRoot", true);
            var libraryItem1InTheSameLocation = libraryItemRoot2InTheSameLocatioin.FindChildByDisplayName("root");
            // удаляем вложенный айтем библиотечного объекта
            libraryItem1InTheSameLocation.Childs[0].ManagementService.Delete(false);
            // добавляем новый вложенный айтем
            libraryItem1InTheSameLocation.ManagementService.InsertChild(CommonItems.Item, "nested2");

            library2InTheSameLocation.StoreProjectService.SaveProject();
            // Saved and closed before Refresh so the project picks up the change from disk.
            library2InTheSameLocation.Dispose();

            // Refresh must carry both the deletion and the insertion into the inherited copy made
            // earlier.
            library2InProject.GetService<LibraryReferenceService>().ExecuteCommand("ExternalLibrary.Refresh", null);
            OpenedProjectsCache.Instance.Flush();

            // Exactly one child proves the deleted "nested" item was removed from the copy rather
            // than kept next to "nested2".
            Assert.AreEqual(1, libraryCopy.Childs.Count);
            Assert.AreEqual("nested2", libraryCopy.Childs[0].DisplayName);

            project.Dispose();
        }
    }
}
