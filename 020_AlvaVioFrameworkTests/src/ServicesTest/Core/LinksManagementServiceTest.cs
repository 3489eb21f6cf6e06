/*
 * Tests which link commands the links management service offers when items are dragged over a
 * target item, and what a chosen command does on drop. Each test creates a project, builds
 * objects, attributes and program parameters under "ObjectRoot", and calls ServOnDragOver on the
 * target's LinksManagementService with a null sender. The drag-over test only counts the offered
 * commands. The drop test takes a command from the drag-over result, passes its parameter to
 * OnItemDrop, and follows ReadValue links to see which link was created. Each test disposes its
 * project at the end.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Linq;
using AlvaVio.Framework.TestBase;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Item.DragDrop;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using AlvaVio.Framework.SelbeLia.Common;
using SelbeLia.Scheme.Common;
using AlvaVio.Framework.Core.Common;


namespace AlvaVio.Framework.Tests.ServicesTest.Core
{
    /// <summary>
    /// Тест проверки сервиса <see cref="LinksManagementService"/>.
    /// </summary>
    [TestClass]
    public class LinksManagementServiceTest
    {
        /// <summary>
        ///Gets or sets the test context which provides
        ///information about and functionality for the current test run.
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
        private TestContext testContextInstance;

        #region Additional test attributes
        //
        // You can use the following additional attributes as you write your tests:
        //
        // Use ClassInitialize to run code before running the first test in the class
        [ClassInitialize()]
        public static void MyClassInitialize(TestContext testContext)
        {
            // Runs once, before the first test of the class and so before any CreateProject call.
            TestUtils.InitTests(); 
        }
        //
        // Use TestInitialize to run code before running each test 
        [TestInitialize()]
        public void MyTestInitialize()
        {
        }
        //
        // Use TestCleanup to run code after each test has run
        [TestCleanup()]
        public void MyTestCleanup()
        {
        }

        #endregion

        /// <summary>
        /// Тестирование <see cref="LinksManagementService.DropTarget_OnDragOver"/>
        /// </summary>
        [TestMethod]
        public void LinksManagementDragOverTest()
        {
            ProjectInstance project = TestUtils.CreateProject(TestContext.TestDir, TestContext.TestName);

            ItemInstance proj = project.RootItem.FindChildByRefName("ObjectRoot");
            ItemInstance obj = proj.ManagementService.InsertChild(SelbeLiaTypes.Object);
            ItemInstance obj2 = proj.ManagementService.InsertChild(SelbeLiaTypes.Object);
            ItemInstance obj3 = proj.ManagementService.InsertChild(SelbeLiaTypes.Object);
            // obj1 is a child object of obj, used to test dragging between a parent and its child.
            ItemInstance obj1 = obj.ManagementService.InsertChild(SelbeLiaTypes.Object);

            ItemInstance prop1 = obj.ManagementService.GetOrInsertChild("Resources", true);
            ItemInstance att1 = obj.ManagementService.InsertChild(SchemeTypes.Attribute);
            ItemInstance att2 = obj.ManagementService.InsertChild(SchemeTypes.Attribute);

            // Services of the drop targets: s1 on obj, s2 on obj2, s3 on the child obj1, s4 on
            // att2.
            LinksManagementService s1 = obj.GetService<LinksManagementService>();
            LinksManagementService s2 = obj2.GetService<LinksManagementService>();
            LinksManagementService s3 = obj1.GetService<LinksManagementService>();
            LinksManagementService s4 = att2.GetService<LinksManagementService>();

            DragEventArgs args0;

            // Two unrelated objects dropped onto obj must offer no commands.
            args0 = new DragEventArgs { Data = new[] { obj2, obj3 } };
            s1.ServOnDragOver(null, args0);
            Assert.AreEqual(args0.Commands.Count, 0);

            // Neither obj's own "Resources" item nor its child object may be linked onto obj.
            args0 = new DragEventArgs { Data = new[] { prop1 } };
            s1.ServOnDragOver(null, args0);
            Assert.AreEqual(args0.Commands.Count, 0);
            args0 = new DragEventArgs { Data = new[] { obj1 } };
            s1.ServOnDragOver(null, args0);
            Assert.AreEqual(args0.Commands.Count, 0);
            args0 = new DragEventArgs { Data = new[] { obj } };
            // Dragging the parent obj onto its child obj1 also offers nothing.
            s3.ServOnDragOver(null, args0);
            Assert.AreEqual(args0.Commands.Count, 0);

            // Once att1 has an Inherit link to att2, dragging att1 onto att2 is expected to offer
            // exactly two commands.
            att1.AddLink(CommonLinks.Inherit, default(LinkDirection), att2);
            args0 = new DragEventArgs { Data = new[] { att1 } };
            s4.ServOnDragOver(null, args0);
            Assert.AreEqual(args0.Commands.Count, 2);

            // After obj gets an Inherit link to obj2, dragging obj onto obj2, obj2 onto obj or obj
            // onto itself offers no commands.
            obj.AddLink(CommonLinks.Inherit, default(LinkDirection), obj2);
            args0 = new DragEventArgs { Data = new[] { obj } };
            s2.ServOnDragOver(null, args0);
            Assert.AreEqual(args0.Commands.Count, 0);
            
            args0 = new DragEventArgs { Data = new[] { obj2 } };
            s1.ServOnDragOver(null, args0);
            Assert.AreEqual(args0.Commands.Count, 0);

            args0 = new DragEventArgs { Data = new[] { obj } };
            s1.ServOnDragOver(null, args0);
            Assert.AreEqual(args0.Commands.Count, 0);

            // An LD program is placed in obj's "Resources", and a coil is put in the first child
            // of its "Scheme". The coil becomes the drop target.
            ItemInstance sch = prop1.ManagementService.InsertChild(SchemeTypes.ProgramLD);
            ItemInstance coil = sch.FindChildByRefName("Scheme").Childs.FirstOrDefault()
                .ManagementService.InsertChild(SchemeTypes.Coil);

            LinksManagementService slds = coil.GetService<LinksManagementService>();

            ItemInstance par = ((ItemInstance)sch.FindChildByRefName("Parameters"));

            ItemInstance par1 = par.ManagementService.InsertChild(SchemeTypes.ProgramParam);
            par1.SetProperty(SchemeProperties.AccessType, global::SelbeLia.Types.AccessTypes.Input);

            // One input and one output parameter are created so the two access types can be
            // compared as drag sources.
            ItemInstance par2 = par.ManagementService.InsertChild(SchemeTypes.ProgramParam);
            par2.SetProperty(SchemeProperties.AccessType, global::SelbeLia.Types.AccessTypes.Output);

            // Only the output parameter may be dropped on the coil, and it offers exactly one
            // command. The input parameter offers none.
            args0 = new DragEventArgs { Data = new[] { par2 } };
            slds.ServOnDragOver(null, args0);
            Assert.AreEqual(args0.Commands.Count, 1);

            args0 = new DragEventArgs { Data = new[] { par1 } };
            slds.ServOnDragOver(null, args0);
            Assert.AreEqual(args0.Commands.Count, 0);

            // These multi-item drags are repeated after all links and programs exist, and must
            // still offer nothing. That includes mixing an object with a folder.
            args0 = new DragEventArgs { Data = new[] { obj2, obj3 } };
            s1.ServOnDragOver(null, args0);
            Assert.AreEqual(args0.Commands.Count, 0);

            args0 = new DragEventArgs { Data = new[] { obj2, prop1 } };
            s1.ServOnDragOver(null, args0);
            Assert.AreEqual(args0.Commands.Count, 0);
            project.Dispose();
        }
        /// <summary>
        /// Тестирование <see cref="LinksManagementService.DropTarget_OnDrop"/>
        /// </summary>
        [TestMethod]
        public void LinksManagementDropCommandTest()
        {
            ProjectInstance project = TestUtils.CreateProject(TestContext.TestDir, TestContext.TestName);

            ItemInstance proj = project.RootItem.FindChildByRefName("ObjectRoot");
            ItemInstance obj = proj.ManagementService.InsertChild(SelbeLiaTypes.Object);

            ItemInstance att1 = obj.ManagementService.InsertChild(SchemeTypes.Attribute);
            ItemInstance att2 = obj.ManagementService.InsertChild(SchemeTypes.Attribute);
            ItemInstance att3 = obj.ManagementService.InsertChild(SchemeTypes.Attribute);
            ItemInstance att4 = obj.ManagementService.InsertChild(SchemeTypes.Attribute);

            // s1 and s2 are the drop targets att1 and att2. att3 and att4 are only ever dragged.
            LinksManagementService s1 = att1.GetService<LinksManagementService>();
            LinksManagementService s2 = att2.GetService<LinksManagementService>();

            DragEventArgs args;


            args = new DragEventArgs { Data = new[] { att3 } };
            s1.ServOnDragOver(null, args);
            // The first command offered for att3 is applied. The assertion below shows that it
            // makes att1 read its value from att3 through a forward ReadValue link.
            s1.OnItemDrop((LinksManagementService.LinkDropCommandParam)args.Commands.First().Parameter);

            Assert.AreEqual(att1.FollowLink(SchemeLinks.ReadValue).FirstOrDefault(), att3);
            
            args = new DragEventArgs { Data = new[] { att4 } };
            s2.ServOnDragOver(null, args);
            // Here the last command offered for att4 is applied. The assertion below finds att4
            // when following att2's ReadValue link backward, so this command sets the link in the
            // opposite direction.
            s2.OnItemDrop((LinksManagementService.LinkDropCommandParam)args.Commands.Last().Parameter);

            Assert.AreEqual(att2.FollowLink(SchemeLinks.ReadValue, LinkDirection.Backward).FirstOrDefault(), att4);
            project.Dispose();
        }
    }
}
