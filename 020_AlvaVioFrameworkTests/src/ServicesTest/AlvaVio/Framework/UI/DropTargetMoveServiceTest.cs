/*
 * Checks how the DropTargetService of a PowerLine visual answers drag-over requests for different
 * sets of scheme items. The test builds a project and inserts an object under "ObjectRoot". It
 * gets or inserts that object's "Resources" child and inserts a ProgramLD item there. It then
 * fills the first child of the program's "Scheme" node with three contacts and a power branch, and
 * adds two parameters under "Parameters". A PowerLine visual is created over that scheme node. Its
 * drop-target service receives four OnDragOver calls with different item pairs, and every call
 * must set Effects to DragDropEffects.All.
 */
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.TestBase;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Framework.UI.Services.Visual.DragDrop;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Windows;
using System;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Framework.Tests;
using SelbeLia.Scheme.Common;

namespace AlvaVio.Framework.Tests.ServicesTest.AlvaVio.Framework.UI
{
    /// <summary>
    ///Это класс теста для DropTargetMoveServiceTest, в котором должны
    ///находиться все модульные тесты DropTargetMoveServiceTest
    ///</summary>
    [TestClass()]
    public class DropTargetMoveServiceTest
    {
        /// <summary>
        /// Backing field for TestContext; MSTest fills it before each test so TestName and TestDir
        /// can be read.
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
			// Runs once before any test in the class, ahead of project creation.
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
        ///Тест для DropTargetMoveServiceDragOverTest
        ///</summary>
        [TestMethod()]
        public void DropTargetMoveServiceDragOverTest()
        {
            // Test name and directory give this test its own project name and folder.
            var name =
                 TestContext.TestName;
            var folder =
                TestContext.TestDir;

            var project = TestUtils.CreateProject(folder, name);
            
            // Each ManagementService call returns the item it inserted or found, so the chain ends
            // with the ProgramLD item, whose Scheme and Parameters children are used next.
            var item = project.RootItem.FindChildByRefName("ObjectRoot").ManagementService.InsertChild(SelbeLiaTypes.Object).ManagementService.GetOrInsertChild("Resources", true).ManagementService.InsertChild(SchemeTypes.ProgramLD);
            // The drop target works on the first child of the program's Scheme node; if that node
            // has no children, FirstOrDefault yields null and the next InsertChild throws
            // NullReferenceException.
            var root = item.FindChildByRefName("Scheme").Childs.FirstOrDefault();

            // Contacts inserted into the scheme serve as drag sources for the cases below.
            var item2 = root.ManagementService.InsertChild(SchemeTypes.Contact);
            var item3 = root.ManagementService.InsertChild(SchemeTypes.Contact);

            var item4 = root.ManagementService.InsertChild(SchemeTypes.Contact);

            var item5 = root.ManagementService.InsertChild(SchemeTypes.PowerBranch);

            // The test needs the inserted PowerBranch to come with at least two children, which it
            // reads right after insertion.
            var item6 = item5.Childs[0];
            var item7 = item5.Childs[1];

            var paramRoot = item.FindChildByRefName("Parameters");
            // Parameters sit under the program's "Parameters" node, outside the scheme, giving a
            // drag source from another branch.
            var param1 = paramRoot.ManagementService.InsertChild(SchemeTypes.ProgramParam);
            var param2 = paramRoot.ManagementService.InsertChild(SchemeTypes.ProgramParam);

            var line = TypesManager.Instance.GetVisualType("SelbeLia.POUAlgoritm.Editor.PowerLine");

            // The visual is built over the scheme node, so that node is the drop target being
            // tested.
            var instance = (VisualInstance)line.CreateInstance(null, root);
            var service = instance.GetService<DropTargetService>();
            
            // Only Data is set; OnDragOver fills Effects, which each assertion then reads.
            var d = new VisualDragEventArgs
                    {
                        Data = new ItemInstance[] {item2, item3}
                    };

            service.OnDragOver(null, d);
            Assert.AreEqual(d.Effects, DragDropEffects.All);

            // power wire
            d = new VisualDragEventArgs
            {
                Data = new ItemInstance[] { item6, item2}
            };
            // Mixes a power branch child with a contact.
            service.OnDragOver(null, d);
            Assert.AreEqual(d.Effects, DragDropEffects.All);

             //parameters
            d = new VisualDragEventArgs
            {
                Data = new ItemInstance[] {param1, param2}
            };
            // Both items come from the Parameters node rather than from the scheme.
            service.OnDragOver(null, d);
            Assert.AreEqual(d.Effects, DragDropEffects.All);

            //wire copy
            d = new VisualDragEventArgs
            {
                Data = new ItemInstance[] { item2, param1 }
            };
            // Mixes a scheme contact with a program parameter.
            service.OnDragOver(null, d);
            Assert.AreEqual(d.Effects, DragDropEffects.All);
            // Dispose runs only after all four assertions pass.
            project.Dispose();
        }

        /// <summary>
        ///Тест для DropTargetMoveServiceDropTest
        ///</summary>
        [TestMethod()]
        public void DropTargetMoveServiceDropTest()
        {
        }
    }
}
