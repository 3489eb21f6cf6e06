/*
 * Tests that an item created in a fresh project exposes a single ItemCommandsPresenterService
 * object through every lookup route it offers. MSTest runs the class setup once, builds a new
 * project before each test and disposes it afterwards, so each test works only on its own project
 * held in _project.
 */
using System;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Item.Commands;
using AlvaVio.Framework.SelbeLia.Common;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Framework.Tests
{
    [TestClass]
    public class CommandsTests
    {
        /// <summary>
        /// Set by MyTestInitialize and cleared by MyTestCleanup, so it is non-null only while a
        /// test is running.
        /// </summary>
        private AlvaVio.Framework.Core.DataModel.Instances.ProjectInstance _project;

        public CommandsTests()
        {
        }


        /// <summary>
        ///Gets or sets the test context which provides
        ///information about and functionality for the current test run.
        ///</summary>
        public TestContext TestContext
        {
            get;
            set;
        }

        #region Additional test attributes
        // Use ClassInitialize to run code before running the first test in the class
        [ClassInitialize]
        public static void MyClassInitialize(TestContext testContext)
        {
            AlvaVio.Framework.TestBase.TestUtils.InitTests();
        }

        // Use TestInitialize to run code before running each test 
        [TestInitialize()]
        public void MyTestInitialize()
        {
            // The project is created under the run's test directory and named after the current
            // test, so each test gets a separate project.
            AlvaVio.Framework.Core.DataModel.Instances.ProjectInstance project = AlvaVio.Framework.TestBase.TestUtils.CreateProject(TestContext.TestDir, TestContext.TestName);

            this._project = project;
        }

        // Use TestCleanup to run code after each test has run
        [TestCleanup()]
        public void MyTestCleanup()
        {
            // Dispose comes before dropping the reference, so the project is disposed after every
            // test, whatever the test did to it.
            this._project.Dispose();
            this._project = null;
        }
        #endregion

        [TestMethod]
        public void TestCommands()
        {
            // Builds the item chain. It finds the ObjectRoot child of the root item, inserts an
            // Object under it, gets or creates that object's programs item, then inserts a
            // POU-type item there. The POU-type item is the item under test.
            ItemInstance name = ProjectManagementTests.GetOrCreateProgramsItem(this._project.RootItem.FindChildByRefName("ObjectRoot").GetService<AlvaVio.Framework.Core.Services.Item.ItemsManagement.ItemsManagementService>().InsertChild(SelbeLiaTypes.Object)).GetService<AlvaVio.Framework.Core.Services.Item.ItemsManagement.ItemsManagementService>().InsertChild(global::SelbeLia.Scheme.Common.SchemeTypes.POUType);

            // The `as` cast yields null if the service stored under this key has another type, so
            // the IsNotNull check below catches both a missing service and a wrong type.
            ItemCommandsPresenterService itemCommandsPresenterService = name.Services["ItemCommandsPresenterService"] as ItemCommandsPresenterService;

            Assert.IsNotNull(itemCommandsPresenterService);
            // AreSame compares references, so the string-key, Type and generic lookups must all
            // return the very same object, not just equal ones.
            Assert.AreSame(itemCommandsPresenterService, name.GetService(typeof(ItemCommandsPresenterService)) as ItemCommandsPresenterService);
            Assert.AreSame(itemCommandsPresenterService, name.GetService<ItemCommandsPresenterService>());
            Assert.IsNotNull(itemCommandsPresenterService.Instance);
            Assert.IsInstanceOfType(itemCommandsPresenterService.Instance, typeof(InstanceBase));
        }

        [TestMethod]
        public void TestFindCommand()
        {
        }

        [TestMethod]
        public void TestItemCommandsPresenterService()
        {
        }
    }
}
