/*
 * Exercises the drag service of tree-item visuals. Each test builds a project named after itself
 * in the test directory and inserts object items under the project's "ObjectRoot" child. It then
 * creates an "AlvaVio.Tree.CommonTreeItem" visual instance for each item and fetches that
 * instance's visual element and DragService. TestUtils.InitTests runs once for the class before
 * any project is created. Each test method disposes its project after its helper calls return. The
 * dispose test runs both helpers on one project, so both insert into the same ObjectRoot.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.TestBase;
using AlvaVio.Framework.UI.Services.Visual;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Windows;
using System;
using AlvaVio.Framework.Tests;
using AlvaVio.Framework.SelbeLia.Common;


namespace AlvaVio.Framework.Tests.ServicesTest.AlvaVio.Framework.UI
{
    /// <summary>
    ///Это класс теста для DragServiceTest, в котором должны
    ///находиться все модульные тесты DragServiceTest
    ///</summary>
    [TestClass()]
    public class DragServiceTest
    {

        /// <summary>
        /// Backing field for TestContext; MSTest assigns it before each test method, which is what
        /// makes TestName and TestDir readable inside the tests.
        /// </summary>
        private TestContext testContextInstance;
        /// <summary>
        ///Получает или устанавливает контекст теста, в котором предоставляются
        ///сведения о текущем тестовом запуске и обеспечивается его функциональность.
        ///</summary>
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

        #region Дополнительные атрибуты теста
        // 
        //При написании тестов можно использовать следующие дополнительные атрибуты:
        //
        //ClassInitialize используется для выполнения кода до запуска первого теста в классе
        [ClassInitialize()]
        public static void MyClassInitialize(TestContext testContext)
        {
			// Runs once before the first test of the class, so the framework setup is in place
			// before any TestUtils.CreateProject call.
			TestUtils.InitTests();
        }
        //
        //TestInitialize используется для выполнения кода перед запуском каждого теста 
        [TestInitialize()]
        public void MyTestInitialize()
        {            
        }
        //
        //TestCleanup используется для выполнения кода после завершения каждого теста
        [TestCleanup()]
        public void MyTestCleanup()
        {
        }
        #endregion

        /// <summary>
        ///Тест для DragServiceMouseDownTest
        ///</summary>
        [TestMethod()]
        public void DragServiceMouseDownTest()
        {
            // The test name and test directory give each test its own project name and folder.
            var name =
                 TestContext.TestName;
            var folder =
                TestContext.TestDir;

            var project = TestUtils.CreateProject(folder, name);
            TestDirectMouseDown(project, false);
            project.Dispose();
        }

        /// <summary>
        /// Looks up the "ObjectRoot" child, inserts two sibling objects and builds a tree-item
        /// visual for each, so two independent instances with their own DragService exist side by
        /// side.
        /// </summary>
        private void TestDirectMouseDown(ProjectInstance project, bool dispose)
        {
            var root = project.RootItem.FindChildByRefName("ObjectRoot");
            var item = root.ManagementService.InsertChild(SelbeLiaTypes.Object);
            var item2 = root.ManagementService.InsertChild(SelbeLiaTypes.Object);

            var visualType = TypesManager.Instance.GetVisualType("AlvaVio.Tree.CommonTreeItem");
            // The cast to VisualInstance is what gives access to VisualCreator and GetService; the
            // item is passed as the data the visual is built for.
            var instance = (VisualInstance)visualType.CreateInstance(null, item);
            var visual = instance.VisualCreator.VisualElement;
            var dService = instance.GetService<DragService>();

            // The same visual type is reused for the second object, producing a separate instance
            // with its own service.
            var instance2 = (VisualInstance)visualType.CreateInstance(null, item2);
            var visual2 = instance2.VisualCreator.VisualElement;
            var dService2 = instance2.GetService<DragService>();
        }

        [TestMethod()]
        public void DragServiceMouseMoveStartDragTest()
        {
            var name =
                 TestContext.TestName;
            var folder =
                TestContext.TestDir;

            var project = TestUtils.CreateProject(folder, name);
            TestDirectMouseMove(project, false);
            project.Dispose();
        }
        /// <summary>
        /// Same setup as TestDirectMouseDown, but only the first inserted object gets a visual; the
        /// second stays in ObjectRoot as a sibling.
        /// </summary>
        private void TestDirectMouseMove(ProjectInstance project, bool dispose)
        {
            var root = project.RootItem.FindChildByRefName("ObjectRoot");
            var item = root.ManagementService.InsertChild(SelbeLiaTypes.Object);
            // The returned item is discarded, but the object remains under ObjectRoot next to the
            // first one.
            root.ManagementService.InsertChild(SelbeLiaTypes.Object);

            var visualType = TypesManager.Instance.GetVisualType("AlvaVio.Tree.CommonTreeItem");
            var instance = (VisualInstance)visualType.CreateInstance(null, item);
            var visual = instance.VisualCreator.VisualElement;
            var dService = instance.GetService<DragService>();
        }

        [TestMethod()]
        public void DragServiceDisposeTest()
        {
            var name =
                TestContext.TestName;
            var folder =
                TestContext.TestDir;

            var project = TestUtils.CreateProject(folder, name);
            // Both helpers act on one project, so each inserts two more objects under the same
            // ObjectRoot before the project is disposed.
            TestDirectMouseDown(project, true);
            TestDirectMouseMove(project, true);
            project.Dispose();
        }
    }
}
