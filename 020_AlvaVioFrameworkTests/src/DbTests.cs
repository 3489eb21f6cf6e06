/*
 * Tests database-backed project stores. The SQL Compact and Firebird tests create projects and
 * fill them with many object items. The main Firebird test saves, reopens, saves under a new name
 * and deletes projects, checking content, locks and whether each location exists. Each scenario
 * gets a StoreService from a store type and sets its location from TestContext.TestDir and a
 * project name before calling CreateProject or OpenProject. It edits the RootItem tree through
 * ManagementService and writes it through StoreProjectService. A project is disposed before its
 * location is opened again by another service.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Text;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.TestBase;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Framework.Core.Services.Store.XmlFileStore;
using System.IO.Packaging;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.UI.Services.Visual.ItemAppearance;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.Services.Project.Clipboard;
using AlvaVio.Framework.Core.DataModel;

namespace AlvaVio.Framework.Tests
{
    [TestClass]
    public class DbTests
    {
        /// <summary>
        /// Set by MSTest for each test; its TestDir and TestName give every project location in
        /// this class, so tests that use TestName get their own folder.
        /// </summary>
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
        //
        // TestCleanup используется для выполнения кода после завершения каждого теста
        [TestCleanup()]
        public void MyTestCleanup()
        {
        }
        #endregion
        #region Для тестирования

        /// <summary>
        /// Builds one "Объект" under ObjectRoot with 10 children, then copies that object three
        /// times under ObjectRoot, so the store ends with four such subtrees if each InsertCopy
        /// adds one copy. The project is never saved or disposed here.
        /// </summary>
        public void TestSQLCompactHugeLoad()
        {
            var storeType = TypesManager.Instance.GetStoreType("SQLCompactStore");
            var storeService = storeType.CreateInstance().GetService<StoreService>();
            // The location must be set before CreateProject, which creates the project at that
            // folder.
            storeService.SetLocationByProjectName(TestContext.TestDir, TestContext.TestName);

            var project = storeService.CreateProject(SelbeLiaTypes.GeneralProject, null);
            var objectItem = project.RootItem.FindChildByRefName("ObjectRoot");
            var item = objectItem.ManagementService.InsertChild(SelbeLiaTypes.Object, "Объект", null);
            for (int i = 0; i < 10; i++)
            {
                item.ManagementService.InsertChild(SelbeLiaTypes.Object, "Подобъект", null);
            }
            for (int i = 0; i < 3; i++)
            {
                objectItem.ManagementService.InsertCopy(item, true);
            }
        }

        /// <summary>
        /// Load test through the clipboard. A sub-object gets 100 children, is copied and pasted 10
        /// times into its parent, and that parent is then copied and pasted 10 times into
        /// ObjectRoot. If each paste adds one copy, each object tree holds 1 + 11 + 11×100 = 1112
        /// items, and there are 11 trees, about 12232 items.
        /// </summary>
        public void TestFirebirdHugeLoad()
        {
            var storeService = CommonStores.FirebirdStore.CreateInstance().GetService<StoreService>();
            storeService.SetLocationByProjectName(TestContext.TestDir, TestContext.TestName);

            var project = storeService.CreateProject(SelbeLiaTypes.GeneralProject, null);
            var objectItem = project.RootItem.FindChildByRefName("ObjectRoot");
            var item = objectItem.ManagementService.InsertChild(SelbeLiaTypes.Object, "Объект", null);
            var subitem = item.ManagementService.InsertChild(SelbeLiaTypes.Object, "Подобъект", null);
            for (int i = 0; i < 100; i++)
            {
                subitem.ManagementService.InsertChild(SelbeLiaTypes.Object, "Подподобъект " + (i + 1), null);
            }

            // Copy runs through the project's ClipboardService, but Paste runs through the target
            // item's ManagementService with a null argument, so the pasted content comes from the
            // earlier copy.
            project.GetService<ClipboardService>().ExecuteCommand("ApplicationCommands.Copy", subitem);
            for (int i = 0; i < 10; i++)
            {
                item.ManagementService.ExecuteCommand("ApplicationCommands.Paste", null);
            }

            project.GetService<ClipboardService>().ExecuteCommand("ApplicationCommands.Copy", item);
            for (int i = 0; i < 10; i++)
            {
                objectItem.ManagementService.ExecuteCommand("ApplicationCommands.Paste", null);
            }

            project.Dispose();
        }

        /// <summary>
        /// Full Firebird lifecycle: create and save with an icon and a long text, reopen and
        /// verify, remove the icon and save under a new name, then check which copy still has the
        /// icon. It ends by testing deletion and the existence of created-but-unsaved projects.
        /// </summary>
        public void TestFirebirdCreateSaveProject()
        {
            var storeService = CommonStores.FirebirdStore.CreateInstance().GetService<StoreService>();
            storeService.SetLocationByProjectName(TestContext.TestDir, TestContext.TestName);
            var storeProject = storeService.CreateProject(SelbeLiaTypes.GeneralProjectTemplate);
            var location1 = storeProject.StoreProjectService.Location;

            // SetLocationByProjectName joins the directory and the name with a backslash.
            Assert.AreEqual(TestContext.TestDir + '\\' + TestContext.TestName, location1);
            // AreSame checks reference identity, so ToString must return the Name string instance
            // itself, not an equal copy.
            Assert.AreSame(storeProject.ToString(), storeProject.Name);

            var folderItem = storeProject.RootItem.FindChildByRefName("ObjectRoot").ManagementService.
                InsertChild(SelbeLiaTypes.Object, "Объект11");
            // Only the Id is kept so that the item can be looked up again after the project is
            // reopened.
            var subItemId = folderItem.ManagementService.
                InsertChild(SelbeLiaTypes.Object, "Объект12").Id;

            ItemAppearanceService.SetIcon(Path.Combine(TestContext.TestDeploymentDir, @"Config\Res\test.ico"),
                folderItem, CommonProperties.Icon);

            StringBuilder sb = new StringBuilder();
            // A 10000-character value checks that long text properties round-trip through the
            // store unchanged (compared at 160).
            sb.Append('й', 10000);
            folderItem.SetProperty("Designer.Font.Text", sb.ToString());
            storeProject.StoreProjectService.SaveProject();
            storeProject.Dispose();

            //второй раз проверим, открыв хранилище
            storeService = CommonStores.FirebirdStore.CreateInstance().GetService<StoreService>();
            storeService.SetLocationByProjectName(TestContext.TestDir, TestContext.TestName);
            // A fresh service instance at the same location must find the project saved at 135.
            storeProject = storeService.OpenProject();
            var project = storeProject.RootItem;
            Assert.AreEqual("Проект", project.DisplayName);
            var childs = project.Childs;
            // The template gives the root exactly three children, listed in order at 155.
            Assert.AreEqual(3, childs.Count);
            Assert.AreEqual(true, childs[0].Inited);
            // Loads the saved sub-item by the Id captured before the reopen, waiting for the
            // request to finish, so Ids must persist across save and open.
            storeProject.ItemById(subItemId, RequestMode.WaitRequest);

            List<string> list = new List<string>();
            var items = project.FollowLink(CommonLinks.Own);
            foreach (var item in items)
            {
                list.Add(item.DisplayName);
            }
            CollectionAssert.AreEqual(new string[] { "Система", "Объекты", "Библиотеки" }, list.ToArray());

            Assert.AreEqual(true, childs[0].Inited);
            folderItem = project.FindChildByDisplayName("Объекты").FindChildByDisplayName("Объект11");
            var objectInfoText = folderItem.GetPropertyValue<string>("Designer.Font.Text");
            Assert.AreEqual(sb.ToString(), objectInfoText);

            //давайте сделаем сохранение с иконкой
            Assert.IsNotNull(ItemAppearanceService.GetIcon(folderItem, null, CommonProperties.Icon));

            //удалим иконку
            folderItem.SetProperty(CommonProperties.Icon, null);

            //делаем сохранение как
            var storeService2 = CommonStores.FirebirdStore.CreateInstance().GetService<StoreService>();
            // A second service pointed at the open project's location sees its lock, which is the
            // state that SaveProjectAs must release.
            storeService2.Location = storeService.Location;
            Assert.IsTrue(storeService2.IsProjectLocked);
            // The icon removal at 166 is written only by this SaveAs, so the old location still
            // holds the icon (checked at 179) and the new one does not (192).
            storeProject.StoreProjectService.SaveProjectAs(TestContext.TestDir, "TestCreateSaveProject2");
            Assert.IsTrue(storeService2.IsProjectExists);
            //старый проект должен оказатсья разлочан
            Assert.IsFalse(storeService2.IsProjectLocked);

            var p2 = storeService2.OpenProject();
            folderItem = p2.RootItem.FindChildByDisplayName("Объекты").FindChildByDisplayName("Объект11");
            Assert.IsNotNull(ItemAppearanceService.GetIcon(folderItem, null, CommonProperties.Icon));

            p2.Dispose();

            var location2 = storeProject.StoreProjectService.Location;
            // After SaveAs the open project's location is the new folder, again directory plus
            // backslash plus name.
            Assert.AreEqual(TestContext.TestDir + @"\TestCreateSaveProject2", location2);
            storeProject.Dispose();

            //проверяем сохранение с иконкой 3
            storeService = CommonStores.FirebirdStore.CreateInstance().GetService<StoreService>();
            storeService.SetLocationByProjectName(TestContext.TestDir, "TestCreateSaveProject2");
            var p3 = storeService.OpenProject();
            folderItem = p3.RootItem.FindChildByDisplayName("Объекты").FindChildByDisplayName("Объект11");
            Assert.IsNull(ItemAppearanceService.GetIcon(folderItem, null, CommonProperties.Icon));
            p3.Dispose();

            Assert.IsTrue(storeService.IsProjectExists);
            // Deletion goes through the service whose location is the saved-as project, and
            // existence must turn false afterwards.
            storeService.DeleteProject();
            Assert.IsFalse(storeService.IsProjectExists);

            //проверем, что при создании и закрытии проекта базу не удаляет
            storeService = CommonStores.FirebirdStore.CreateInstance().GetService<StoreService>();
            storeService.SetLocationByProjectName(TestContext.TestDir, TestContext.TestName);
            storeProject = storeService.CreateProject(SelbeLiaTypes.GeneralProjectTemplate);
            storeProject.Dispose();
            // A project created and disposed without saving leaves nothing at its location.
            Assert.IsFalse(storeService.IsProjectExists);

            //проверем, что при создании и сохранении как проекта старый не удаляется
            storeService = CommonStores.FirebirdStore.CreateInstance().GetService<StoreService>();
            storeService.SetLocationByProjectName(TestContext.TestDir, TestContext.TestName);
            storeProject = storeService.CreateProject(SelbeLiaTypes.GeneralProjectTemplate);
            // storeService2 keeps the original, never-saved location. The assertions require that
            // location to report no project, while storeService, which created and saved-as the
            // project, reports one.
            storeService2.Location = storeService.Location;
            storeProject.StoreProjectService.SaveProjectAs(TestContext.TestDir, "TestCreateSaveProject3");
            storeProject.Dispose();
            Assert.IsFalse(storeService2.IsProjectExists);
            Assert.IsTrue(storeService.IsProjectExists);
        }
        #endregion
    }
}
