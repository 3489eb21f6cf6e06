/*
 * Tests single framework components: the project types loaded for a configuration, the XML file
 * store's create, save, reopen and save-as cycle, project locking, and creating a project from a
 * named template. Stores come either from a named store type or from TestUtils helpers. Each test
 * points a StoreService at a folder under TestContext.TestDir before creating or opening a project
 * and disposes the project at the end.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;

using Microsoft.VisualStudio.TestTools.UnitTesting;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.TestBase;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Framework.Core.Services.Store.XmlFileStore;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.UI.Services.Visual.ItemAppearance;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.Services.Project.Clipboard;
using AlvaVio.Framework.Core.DataModel;

namespace AlvaVio.Framework.Tests
{
    /// <summary>
    /// Тесты отдельных компонентов
    /// </summary>
    [TestClass]
    public class SystemTests
    {
        private TestContext testContextInstance;

        public TestContext TestContext
        {
            get
            {
                return testContextInstance;
            }
            set
            {
                testContextInstance = value;
            }
        }

        #region Дополнительные атрибуты тестирования
        //
        // При написании тестов можно использовать следующие дополнительные атрибуты:
        //
        // ClassInitialize используется для выполнения кода до запуска первого теста в классе
        [ClassInitialize()]
        public static void MyClassInitialize(TestContext testContext)
        {
            TestUtils.InitTests();
        }
        //
        // TestInitialize используется для выполнения кода перед запуском каждого теста 
        [TestInitialize()]
        public void MyTestInitialize()
        {
        }

        // TestCleanup используется для выполнения кода после завершения каждого теста
        [TestCleanup()]
        public void MyTestCleanup()
        {
        }
        #endregion

        [TestMethod]
        public void TestTypesManager()
        {
            // Loads the persisted project types for the "MasterPLC" configuration. IsSubsetOf
            // allows further types beyond the two required keys.
            var persistTypes = TypesManager.LoadPersistProjectTypes("MasterPLC");
            CollectionAssert.IsSubsetOf(new string[] { "SelbeLia.GeneralProject", "SelbeLia.LibraryProject" }, 
                persistTypes.Keys);
        }

        public void TestXMLCreateSaveProject()
        {
            // The XML store must be registered under the display name "XML" among all store types.
            CollectionAssert.IsSubsetOf(new string[] { "XML" },
                TypesManager.Instance.StoreTypes.Select(type => type.DisplayName).ToArray());
            var storeProject = TestUtils.CreateProject(CommonStores.XMLFileStore, TestContext.TestDir, "TestXMLCreateSaveProject");
            var location1 = storeProject.StoreProjectService.Location;

            Assert.AreEqual(TestContext.TestDir + '\\' + "TestXMLCreateSaveProject", location1);
            Assert.AreSame(storeProject.ToString(), storeProject.Name);

            var project = storeProject.RootItem;
            Assert.AreEqual("Проект", project.DisplayName);

            List<string> list = new List<string>();

            var items = project.FollowLink(CommonLinks.Own);
            foreach (var item in items)
            {
                list.Add(item.DisplayName);
            }
            CollectionAssert.AreEqual(new string[] { "Система", "Объекты", "Библиотеки" }, list.ToArray());

            storeProject.RootItem.FindChildByRefName("ObjectRoot").ManagementService.
                InsertChild(SelbeLiaTypes.Object, "Объект11");

            storeProject.StoreProjectService.SaveProject();
            storeProject.Dispose();

            //прочитаем файл
            StoreService service1 = CommonStores.XMLFileStore.CreateInstance().GetService<StoreService>();
            service1.Location = location1;
            storeProject = service1.OpenProject();
            // Reopening through a separate service proves the inserted object was written to the
            // file by SaveProject.
            Assert.IsNotNull(storeProject.RootItem.FindChildByRefName("ObjectRoot").FindChildByDisplayName("Объект11"));

            storeProject.StoreProjectService.SaveProjectAs(TestContext.TestDir, "TestXMLCreateSaveProject2");
            var location2 = storeProject.StoreProjectService.Location;

            Assert.AreEqual(TestContext.TestDir + @"\TestXMLCreateSaveProject2", location2);

            storeProject.Dispose();

            // The project file is named after the project inside its folder. Equal text at both
            // locations shows the file content does not depend on the project's name or location.
            var f1 = File.ReadAllText(location1 + "\\" + "TestXMLCreateSaveProject.ifproj");
            var f2 = File.ReadAllText(location2 + "\\" + "TestXMLCreateSaveProject2.ifproj");

            Assert.AreEqual(f1, f2);
            
            // service1 still points at location1, so only the original project is deleted. The
            // copy at location2 stays.
            service1.DeleteProject();
        }

        [TestMethod]
        public void TestLockProject()
        {
            // This service is separate from the one TestUtils.CreateProject uses, so the
            // assertions check that a lock is visible across service instances.
            var storeService = TestUtils.GetStoreService();
            storeService.SetLocationByProjectName(TestContext.TestDir, "TestLockProject");
            Assert.IsFalse(storeService.IsProjectLocked);
            var storeProject = TestUtils.CreateProject(TestContext.TestDir, "TestLockProject");

            // The XML file store does not report a lock right after creation. Other stores report
            // it at once.
            if (storeService is XmlFileStoreService)
            {
                Assert.IsFalse(storeService.IsProjectLocked);
            }
            else
            {
                Assert.IsTrue(storeService.IsProjectLocked);
            }


            storeProject.StoreProjectService.SaveProject();
            // After saving, every store type reports the lock.
            Assert.IsTrue(storeService.IsProjectLocked);
            // CreateProjectInfo reads the saved project's type name and configuration back from
            // the location.
            Assert.AreEqual(SelbeLiaTypes.GeneralProject.TypeName, storeService.CreateProjectInfo().TypeName);
            Assert.AreEqual("MasterPLC", storeService.CreateProjectInfo().ProjectConfiguration);
            storeProject.Dispose();
            // Disposing the project releases the lock.
            Assert.IsFalse(storeService.IsProjectLocked);
        }

        [TestMethod]
        public void TestCreateFromProjectTemplate()
        {
            //это лишь проверочка, что все установшилось с библиотеками
            var storeService = TestUtils.GetStoreService();
            storeService.SetLocationByProjectName(TestContext.TestDir, "TestCreateFromProjectTemplate");
            var projectTemplates = TypesManager.Instance.ProjectTemplates;
            var projectTemplate = TypesManager.Instance.GetProjectTemplate("SelbeLia.Project.HMI.Default");
            var storeProject = storeService.CreateProject(projectTemplate);
            // FindChildByRefName takes a slash-separated path, so this finds an entry nested under
            // LibraryRoot that the template's libraries must supply.
            Assert.IsNotNull(storeProject.RootItem.FindChildByRefName("LibraryRoot/ICP DAS"));
            storeProject.Dispose();
        }
    }
}
