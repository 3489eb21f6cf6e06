/*
 * Tests for visual instances and for the service that creates visual elements from a configured
 * class name. Each test method gets a new project, created from the test directory and test name
 * before it runs and disposed afterwards. TestVisualInstance builds visual instances on the
 * project root and checks what FindService resolves to. That means the project's SelectionService,
 * the item's management service, the instance's own DocumentService, nothing for POUTypeService
 * and, once parented, the container's HostService. TestVisualCreatorServiceConfig sets a type name
 * string and expects both the class and the created element to be non-null.
 */
using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Framework.UI.Services.Visual.Document;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Framework.TestBase;
using AlvaVio.Framework.UI;
using AlvaVio.Framework.UI.Editors;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Visual;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;

namespace AlvaVio.Framework.Tests
{
    [TestClass]
    public class VisualTests
    {
        public VisualTests() { }

        private TestContext testContextInstance;
        public TestContext TestContext { get => testContextInstance; set => testContextInstance = value; }

        /// <summary>
        /// Project for the current test, replaced before each test and nulled in cleanup so no test
        /// sees another's project.
        /// </summary>
        private ProjectInstance _project;

        [ClassInitialize]
        public static void MyClassInitialize(TestContext testContext)
        { TestUtils.InitTests(); }

        [TestInitialize]
        public void MyTestInitialize()
        { _project = TestUtils.CreateProject(TestContext.TestDir, TestContext.TestName); }

        [TestCleanup]
        public void MyTestCleanup()
        { _project.Dispose(); _project = null; }

        public void TestVisualInstance()
        {
            VisualInstance visualInstanceSource = VisualInstance.CreateVisualInstanceByType(null,
                "VisualItem", null, _project.RootItem, false, false, "", true);

            string str = visualInstanceSource.ToString();
            // Checks that ToString includes the visual type's display name.
            Assert.AreEqual(str.Contains(visualInstanceSource.VisualType.DisplayName) && str.Contains(""), true);
            // The search with true must reach the project-level SelectionService, and
            // ItemsManagementService must resolve to the item's own ManagementService.
            Assert.AreEqual(visualInstanceSource.FindService<SelectionService>(true),
                _project.GetService<SelectionService>());
            Assert.AreEqual(visualInstanceSource.FindService<ItemsManagementService>(true),
                visualInstanceSource.ItemInstance.ManagementService);
            Assert.AreEqual(visualInstanceSource.FindService<DocumentService>(true),
                visualInstanceSource.GetService<DocumentService>());
            // A service the visual chain does not provide is expected to come back as null rather
            // than throw.
            Assert.AreEqual(visualInstanceSource.FindService<POUTypeService>(true), null);

            var visualContainer = VisualInstance.CreateVisualInstanceByType(null, "AlvaVio.Project.Editor",
                null, _project.RootItem, false, false, "", true);
            // Setting Parent is what lets the later FindService call reach the container's
            // HostService.
            visualInstanceSource.Parent = visualContainer;
            Assert.AreEqual(visualInstanceSource.FindService<HostService>(true), visualContainer.GetService<HostService>());
            Assert.IsNotNull(visualContainer.VisualContainer);
            // Both instances are disposed explicitly, child before container.
            visualInstanceSource.Dispose();
            visualContainer.Dispose();
        }

        [TestMethod]
        public void TestVisualContainerService()
        {
            
        }

        [TestMethod]
        public void TestVisualCreatorServiceConfig()
        {
            var visualCreatorService = new VisualCreatorService();
            var visualCreatorServiceConfig = new VisualCreatorServiceConfig();
            // The string uses the "type name, assembly name" form. The non-null VisualClass check
            // confirms that the type resolves.
            visualCreatorServiceConfig.VisualClassName = "AlvaVio.Framework.UI.Editors.ProjectEditorControl, AlvaVio.Framework.UI";
            Assert.IsNotNull(visualCreatorServiceConfig.VisualClass);
            // The config is assigned before VisualElement is read, because the element depends on
            // the configured class.
            visualCreatorService.ServiceConfig = visualCreatorServiceConfig;
            Assert.IsNotNull(visualCreatorService.VisualElement);
        }
    }
}
