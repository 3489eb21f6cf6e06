/*
 * Tests how the library management service handles drag-over and moving items into a project
 * library. Each test builds a fresh project with TestUtils, inserts a library under "LibraryRoot"
 * and objects under "ObjectRoot", and disposes the project at the end. The drag tests go through
 * Check, which picks the drop target and expected outcome from two flags. CheckDrop then simulates
 * a drag-over through the target's DropTargetService and inspects the "Library.MoveToLibrary"
 * command it offers. The command test runs that command directly and checks the resulting item
 * tree, types, sibling order and links.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.DragDrop;
using AlvaVio.Framework.Core.Services.Item.LibraryManagement;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using AlvaVio.Framework.TestBase;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using SelbeLia.Scheme.Common;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Framework.Core.Common;


namespace AlvaVio.Framework.Tests.ServicesTest.Core
{
    /// <summary>
    /// Тест проверки сервиса <see cref="LibraryManagementService"/>.
    /// </summary>
    [TestClass]
    public class LibraryManagementServiceTest
    {
        /// <summary> 
        ///Gets or sets the test context which provides
        ///information about and functionality for the current test run.
        ///</summary>
        public TestContext TestContext
        {
            get
            {
                return this.testContextInstance;
            }
            set
            {
                this.testContextInstance = value;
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
        /// Тестирование <see cref="LibraryManagementService.DropTarget_OnDragOver"/>
        /// </summary>
        [TestMethod]
        public void LibraryManagementDragDropTest()
        {
            Check(false, false);
        }

        /// <summary>
        /// Тестирование <see cref="LibraryManagementService.DropTarget_OnDragOver"/>
        /// </summary>
        [TestMethod]
        public void LibraryManagementChildDragDropTest()
        {
            Check(true, false);
        }

        /// <summary>
        /// With child false the drop target is the library item itself, with child true it is the
        /// "ObjectRoot" group inside the library. With dispose true the library's service is
        /// disposed first and neither drag may offer the move command. Otherwise two sibling
        /// objects may be moved, but an object together with its own "Resources" child may not.
        /// </summary>
        private void Check(bool child, bool dispose)
        {
            ProjectInstance project = TestUtils.CreateProject(TestContext.TestDir, TestContext.TestName);
            // This library is the item whose LibraryManagementService every check and command in
            // the test goes through.
            ItemInstance lib = (ItemInstance)project.RootItem.FindChildByRefName("LibraryRoot").ManagementService.InsertChild(CommonItems.ProjectLibrary);

            ItemInstance proj = project.RootItem.FindChildByRefName("ObjectRoot");
            ItemInstance obj = proj.ManagementService.InsertChild(SelbeLiaTypes.Object);
            ItemInstance obj2 = proj.ManagementService.InsertChild(SelbeLiaTypes.Object);
            // obj3 is a child of obj, so the set { obj, obj3 } mixes a parent with one of its own
            // descendants.
            ItemInstance obj3 = obj.ManagementService.GetOrInsertChild("Resources", true);

            // The "ObjectRoot" group inside the library, used as the child drop target and, in the
            // command test, as the GroupItem.
            ItemInstance libObj = lib.ManagementService.GetOrInsertChild("ObjectRoot", true);
            ItemInstance libObj2 = lib;
            if (child)
            {
                libObj2 = libObj;
            }
            if (dispose)
            {
                // The service is disposed before any drag, so both following checks expect the
                // move command to be absent.
                lib.GetService<LibraryManagementService>().Dispose();
                CheckDrop(libObj2, new[] { obj, obj2 }, false);
                CheckDrop(libObj2, new[] { obj, obj3 }, false);
            }
            else
            {
                CheckDrop(libObj2, new[] { obj, obj2 }, true);
                CheckDrop(libObj2, new[] { obj, obj3 }, false);
            }
            
            project.Dispose();
        }

        /// <summary>
        /// Тестирование <see cref="LibraryManagementService.ProcessCommand"/>
        /// </summary>
        [TestMethod]
        public void LibraryManagementCommandTest()
        {
            ProjectInstance project = TestUtils.CreateProject(TestContext.TestDir, TestContext.TestName);
            ItemInstance lib = (ItemInstance)project.RootItem.FindChildByRefName("LibraryRoot").ManagementService.InsertChild(CommonItems.ProjectLibrary);

            ItemInstance proj = project.RootItem.FindChildByRefName("ObjectRoot");
            ItemInstance obj = proj.ManagementService.InsertChild(SelbeLiaTypes.Object);
            ItemInstance obj2 = proj.ManagementService.InsertChild(SelbeLiaTypes.Object);
            ItemInstance obj3 = obj.ManagementService.GetOrInsertChild("Resources", true);
            // Programs live under obj's "Resources" item in a "Programs" group.
            ItemInstance prfSL = obj3.ManagementService.GetOrInsertChild("Programs", true);

            ItemInstance libObj = lib.ManagementService.GetOrInsertChild("ObjectRoot", true);


            LibraryManagementService service = lib.GetService<LibraryManagementService>();
            ItemInstance att = obj.ManagementService.InsertChild(SchemeTypes.Attribute, "attr", null);
            ItemInstance prg = prfSL.ManagementService.InsertChild(SchemeTypes.ProgramFBD, "myprg", null);

            // A second program is inserted after "myprg", so "myprg" starts at sibling index 0.
            // The assertions below show whether the moved item keeps that place.
            prfSL.ManagementService.InsertChild(SchemeTypes.ProgramFBD, "myprg2", null);

            ItemInstance par = ((ItemInstance)prg.FindChildByRefName("Parameters")).
                ManagementService.InsertChild(SchemeTypes.ProgramParam, "outp", null);
            // An input parameter whose ReadValue link points at the attribute. The test uses it to
            // check that links survive the move.
            par.SetProperty(SchemeProperties.AccessType, global::SelbeLia.Types.AccessTypes.Input);
            par.GetService<LinksManagementService>().SetLink(SchemeLinks.ReadValue, att);

            // Moving the program leaves an item named "myprg" in its old place. It stays at index
            // 0 but now has type POUDeclarationInObject.
            service.ExecuteCommand("Library.MoveToLibrary", new MoveToLibraryCommandParameter { Items = new[] { prg } });

            ItemInstance mprg = ((ItemInstance)prfSL).FindChildByDisplayName("myprg");

            Assert.AreEqual(0, mprg.SiblingIndex);
            Assert.AreSame(SchemeTypes.POUDeclarationInObject, mprg.ItemType);

            ItemInstance m2par = ((ItemInstance)mprg.FindChildByRefName("Parameters")).FindChildByRefName("outp");

            // The parameter under the new item is a different instance from the original.
            Assert.AreNotSame(par, m2par);

            // The new parameter still reads from the same attribute, so the ReadValue link was
            // carried over.
            Assert.AreEqual(att, m2par.FollowLink(SchemeLinks.ReadValue).FirstOrDefault());

            // With no GroupItem set, the two objects land in the library's "ObjectRoot" group,
            // giving 2 children.
            service.ExecuteCommand("Library.MoveToLibrary", new MoveToLibraryCommandParameter { Items = new[] { obj, obj2 } });

            Assert.AreEqual(libObj.Childs.Count(), 2);

            // Moving the same two objects again with GroupItem set to that group raises the count
            // to 4. A repeated move adds items instead of replacing the earlier ones.
            service.ExecuteCommand("Library.MoveToLibrary", new MoveToLibraryCommandParameter { Items = new[] { obj, obj2 },
                 GroupItem = libObj});

            Assert.AreEqual(libObj.Childs.Count(), 4);

            project.Dispose();
        }

        private void CheckDrop(ItemInstance lib, ItemInstance[] data, bool directcheck)
        {
            // The drag goes through the target's generic DropTargetService and is not sent to
            // LibraryManagementService directly. This checks that the library service's handler is
            // reached through the drop pipeline.
            DropTargetService service = lib.GetService<DropTargetService>();
            DragEventArgs args = new DragEventArgs
            {
                Data = data,
                Item = lib,
            };
            service.OnDragOver(null, args);
            if (directcheck)
            {

                // An allowed drop must report Move as its effect and offer the
                // "Library.MoveToLibrary" command.
                Assert.AreEqual(args.Effects, DragDropEffects.Move);
                DropCommand com = args.Commands.Where(c => c.Command.CommandName == "Library.MoveToLibrary").FirstOrDefault();
                Assert.IsNotNull(com);
                MoveToLibraryCommandParameter parameter = (MoveToLibraryCommandParameter)com.Parameter;

                // The command parameter must carry exactly the dragged items, with the drop target
                // as GroupItem.
                Assert.AreEqual(parameter.Items, args.Data);
                Assert.AreEqual(parameter.GroupItem, args.Item);
                LibraryManagementService realservice = lib.FindService<LibraryManagementService>();
                // The command's processor must be the LibraryManagementService found from the
                // target. FindService is used here because the target may be the child group and
                // not the library itself.
                Assert.AreEqual(com.Processor, realservice);
            }
            else
            {
                // In the negative case only the absence of the move command is checked. Effects
                // and other commands are not asserted.
                Assert.IsNull(args.Commands.Where(c => c.Command.CommandName == "Library.MoveToLibrary").FirstOrDefault());
            }
        }

        /// <summary>
        /// Тестирование <see cref="LibraryManagementService.OnDispose"/>
        /// </summary>
        [TestMethod]
        public void LibraryManagementDisposeTest()
        {
            // Both targets are checked with the service disposed. Each Check call creates and
            // disposes its own project.
            Check(false, true);
            Check(true, true);
        }
    }
}
