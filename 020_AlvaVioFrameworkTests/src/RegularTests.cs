/*
 * Exercises the project model and its editing services through MSTest. Each test builds a fresh
 * project and creates items in one of three ways: directly through ManagementService, by running
 * context-menu entries with EditorCommandsPresenterService.ExecSelectedCommand, or by asking a
 * DropTargetService which commands a drag would offer and running one through its Processor. Menu
 * entries are found by their visible text through GetContextMenuHeader. Tests that build the tree
 * editor first set the static AppStatic.DisableConfigChange and AppStatic.Args. Results are
 * checked as child counts and item types, link counts read with FollowLink, an empty error list
 * after BaseCachedFormService.CompileSync, and, in one test, values read and written in an
 * emulator session.
 */
using Controllers.RT.Emulator;
using Microsoft.VisualStudio.TestTools.UnitTesting;

using System.Linq;
using System.Threading;
using SelbeLia.Controllers.RT.Services.ControllerManager;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using AlvaVio.Framework.Core.Services.Item.DragDrop;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Framework.TestBase;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Framework.UI.Settings;
using AlvaVio.Library;
using SelbeLia.Controllers.RT.Services;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Scheme.Types;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.UI.Services;
using SelbeLia.Types;
using System.Windows;
using System.Windows.Controls;
using AlvaVio.Framework.Core.DataModel.Messages;
using FluentAssertions;
using DragEventArgs = AlvaVio.Framework.Core.Services.Item.DragDrop.DragEventArgs;

namespace AlvaVio.Framework.Tests
{
    
    
    /// <summary>
    ///This is a test class for RegularTests and is intended
    ///to contain all RegularTests Unit Tests
    ///</summary>
    [TestClass()]
    public class RegularTests
    {
        /// <summary>
        /// Backing store for TestContext. MSTest assigns it through the setter before a test runs.
        /// The tests read TestDir and TestName from it, so every project made by
        /// TestUtils.CreateProject is placed in the run's test directory and named after the test
        /// that made it.
        /// </summary>
        private TestContext testContextInstance;
        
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
        #region Дополнительные атрибуты тестирования
        //
        //ClassInitialize используется для выполнения кода до запуска первого теста в классе
        [ClassInitialize()]
        public static void MyClassInitialize(TestContext testContext)
        {
            // Runs once, before the first test of the class, so whatever TestUtils.InitTests
            // prepares is in place before any test calls TestUtils.CreateProject or uses
            // TypesManager.Instance.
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

        //
        #endregion

        #region Y Список
        /// <summary>
        /// Добавить в
        ///A test for 3803
        ///</summary>
        [TestMethod()]
        public void TestCase3803()
        {
            // Each test starts from its own new project. Every item used below is reached from its
            // RootItem by reference name.
            var project = TestUtils.CreateProject(TestContext.TestDir, TestContext.TestName);

            var root = project.RootItem.FindChildByRefName("ObjectRoot");
            // InsertChild returns the newly created Object item, and that item owns the programs
            // container fetched next.
            var obj = root.ManagementService.InsertChild(SelbeLiaTypes.Object);

            // Shared helper that yields the object's programs container. The FBD program is
            // inserted into whatever it returns.
            var programsItem = ProjectManagementTests.GetOrCreateProgramsItem(obj);
            var program = programsItem.ManagementService.InsertChild(SchemeTypes.ProgramFBD);
            // A newly inserted FBD program already has a "Parameters" child.
            var paramItem = program.FindChildByRefName("Parameters");
            // That Parameters child already holds one entry before anything is added, so the later
            // expected counts of 2 and 3 build on a starting value of 1.
            Assert.AreEqual(paramItem.Childs.Count, 1);

            var selectionService = project.GetService<SelectionService>();
            // The Parameters item is put into the project's selection before the editor exists and
            // before the menu is requested.
            selectionService.AddToSelection(paramItem);

            // Static application state, set before any visual type is instantiated. Because it is
            // static, it stays set for any test that runs later in the same process.
            AppStatic.DisableConfigChange = true;
            // The tests that build the tree editor all set this same two-element argument array
            // before creating it.
            AppStatic.Args = new[] {"/s", "MasterPLCDebug"};
            // The tree editor visual is created over ObjectRoot with a null parent. The menu below
            // is requested from the editor's own ContextMenuService, with the editor passed as the
            // argument.
            var editor = (VisualInstance)TypesManager.Instance.GetVisualType("AlvaVio.Tree.Editor").CreateInstance(null, root);
            // Tree item visual for the Parameters item. It is created with a null parent here,
            // whereas the later tests pass the editor as parent.
            var treeItem = (VisualInstance)TypesManager.Instance.GetVisualType("AlvaVio.Tree.CommonTreeItem").CreateInstance(null, paramItem);
            // The element obtained here is what ExecSelectedCommand receives further down.
            var visualTreeItem = treeItem.VisualCreator.VisualElement as FrameworkElement;
            // Setting DataContext binds the element to the Parameters tree item, so code that
            // reads the element's DataContext during the command sees that item.
            visualTreeItem.DataContext = treeItem;
            // Two-level lookup: first the top-level MenuItem headed "Добавить", then the first
            // child MenuItem headed "Параметр". OfType skips entries that are not MenuItem
            // objects. If either header is missing, FirstOrDefault returns null and the next
            // member access throws NullReferenceException, so the test fails on a lookup line
            // rather than on an assertion.
            var addItem =
                editor.FindService<ContextMenuService>().GetContextMenu(editor).OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "Добавить").Items.OfType<MenuItem>().Where(
                        c => GetContextMenuHeader(c) == "Параметр").FirstOrDefault();

            //Добавляем параметр
            EditorCommandsPresenterService.ExecSelectedCommand(visualTreeItem, addItem.CommandParameter, null);
            // The menu entry's CommandParameter was just run against the bound element, which adds
            // one parameter.
            var childItems = paramItem.Childs;
            // The count goes from 1 to 2, which shows the command inserted exactly one child.
            Assert.AreEqual(childItems.Count, 2);
            // The new parameter is at index 1, after the pre-existing entry, so new children are
            // appended at the end.
            Assert.AreEqual(childItems[1].ItemType, SchemeTypes.ProgramParam);

            //Добавляем входной пин
            treeItem = (VisualInstance)TypesManager.Instance.GetVisualType("SelbeLia.POU.Editor.Klemmnik.In").CreateInstance(null, paramItem);
            // Fresh element for the new visual. Without rebinding it below, its DataContext would
            // not refer to the new tree item.
            visualTreeItem = treeItem.VisualCreator.VisualElement as FrameworkElement;
            visualTreeItem.DataContext = treeItem;
            // The menu is rebuilt and searched again rather than reusing the earlier addItem.
            addItem =
                editor.FindService<ContextMenuService>().GetContextMenu(editor).OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "Добавить").Items.OfType<MenuItem>().Where(
                        c => GetContextMenuHeader(c) == "Параметр").FirstOrDefault();

            //Добавляем параметр
            EditorCommandsPresenterService.ExecSelectedCommand(visualTreeItem, addItem.CommandParameter, null);
            // Second insertion: the count goes from 2 to 3.
            childItems = paramItem.Childs;
            Assert.AreEqual(childItems.Count, 3);
            // The latest parameter sits at index 2, which again confirms append order.
            Assert.AreEqual(childItems[2].ItemType, SchemeTypes.ProgramParam);

            // Releases this test's project. The next test creates its own.
            project.Dispose();
        }


        // Helper method
        string GetContextMenuHeader(MenuItem item)
        {
            // Reads the visible text of a menu entry. The header must be a StackPanel whose first
            // child is a TextBlock; otherwise an `as` cast yields null and the access throws
            // NullReferenceException. The lookups call this on each entry until one matches, so
            // any entry with another header shape placed before the match aborts the whole search.
            return (((item.Header as StackPanel).Children[0]) as TextBlock).Text;
        }

        /// <summary>
        /// Добавить в
        ///A test for 3800
        ///</summary>
        [TestMethod()]
        public void TestCase3800()
        {
            // Fresh project for the function-block menu test.
            var project = TestUtils.CreateProject(TestContext.TestDir, TestContext.TestName);

            // The project's own library is the "ProjectLibrary" child of LibraryRoot.
            var root = project.RootItem.FindChildByRefName("LibraryRoot")
                .FindChildByRefName("ProjectLibrary");

            // Fetches the "FunctionBlocks" container of the library, passing true as the second
            // argument. It is empty at this point: the assertion after the first insert expects
            // exactly one child.
            var funcBlocksItem = root.ManagementService.GetOrInsertChild("FunctionBlocks", true);

            // Four blocks, one per language, are inserted directly through the management service
            // before any menu is used.
            funcBlocksItem.ManagementService.InsertChild(SchemeTypes.FunctionBlockFBD);
            // The first insert gives count 1, with FBD at index 0.
            Assert.AreEqual(funcBlocksItem.Childs.Count, 1);
            Assert.AreEqual(funcBlocksItem.Childs[0].ItemType, SchemeTypes.FunctionBlockFBD);

            funcBlocksItem.ManagementService.InsertChild(SchemeTypes.FunctionBlockLD);
            Assert.AreEqual(funcBlocksItem.Childs.Count, 2);
            // LD lands at index 1, so direct inserts append in call order.
            Assert.AreEqual(funcBlocksItem.Childs[1].ItemType, SchemeTypes.FunctionBlockLD);

            funcBlocksItem.ManagementService.InsertChild(SchemeTypes.FunctionBlockSFC);
            Assert.AreEqual(funcBlocksItem.Childs.Count, 3);
            // SFC lands at index 2.
            Assert.AreEqual(funcBlocksItem.Childs[2].ItemType, SchemeTypes.FunctionBlockSFC);

            funcBlocksItem.ManagementService.InsertChild(SchemeTypes.FunctionBlockST);
            Assert.AreEqual(funcBlocksItem.Childs.Count, 4);
            // After ST at index 3 the container holds 4 items, which is the base for the
            // menu-driven counts of 5 to 8 below.
            Assert.AreEqual(funcBlocksItem.Childs[3].ItemType, SchemeTypes.FunctionBlockST);


            // Static settings are applied after the model is filled but before the editor is
            // created.
            AppStatic.DisableConfigChange = true;
            AppStatic.Args = new[] {"/s", "MasterPLCDebug"};
            // The editor is created over the whole project root.
            var editor = (VisualInstance) TypesManager.Instance.GetVisualType("AlvaVio.Tree.Editor").CreateInstance(null, project.RootItem);
            // The FunctionBlocks tree item is created with the editor as its parent.
            var treeItem = (VisualInstance) TypesManager.Instance.GetVisualType("AlvaVio.Tree.CommonTreeItem").CreateInstance(editor, funcBlocksItem);
            // Here the element handed to ExecSelectedCommand is the editor's own visual, not the
            // tree item's.
            var visualTreeItem = editor.VisualCreator.VisualElement as FrameworkElement;
            // The element's DataContext is the editor itself.
            visualTreeItem.DataContext = editor;

            // Выбираем элемент в хранилище
            project.GetService<SelectionService>().AddToSelection(funcBlocksItem);
            // The FunctionBlocks item is selected just before this menu request. The menu is
            // fetched once, and its "Добавить" entry is reused for all four commands below, so the
            // menu is never rebuilt between inserts.
            var addItem =
                treeItem.FindService<ContextMenuService>().GetContextMenu(editor).OfType<MenuItem>().Where(
                    c => GetContextMenuHeader(c) == "Добавить").FirstOrDefault();
            // Sub-entry for an FBD function block. If it is missing, the null here makes the
            // command call throw.
            var ufbSelect = addItem.Items.OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "ФБ FBD");


            // Добавляем FBD
            EditorCommandsPresenterService.ExecSelectedCommand(visualTreeItem, ufbSelect.CommandParameter, null);
           
            // Children are re-read after the command.
            var childItems = funcBlocksItem.Childs;

            // One command adds exactly one block: 4 existing plus 1 gives 5.
            Assert.AreEqual(childItems.Count, 5);
            // The menu-created FBD block is appended at index 4, after the four direct inserts.
            Assert.AreEqual(childItems[4].ItemType, SchemeTypes.FunctionBlockFBD);

            // Добавляем LD

            ufbSelect = addItem.Items.OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "ФБ LD");

            // The same cached "Добавить" entry supplies the LD sub-entry.
            EditorCommandsPresenterService.ExecSelectedCommand(visualTreeItem, ufbSelect.CommandParameter, null);

            childItems = funcBlocksItem.Childs;

            // The count goes from 5 to 6.
            Assert.AreEqual(childItems.Count, 6);
            // LD lands at index 5.
            Assert.AreEqual(childItems[5].ItemType, SchemeTypes.FunctionBlockLD);

            // Добавляем SFC

            ufbSelect = addItem.Items.OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "ФБ SFC");

            // SFC command through the same cached entry.
            EditorCommandsPresenterService.ExecSelectedCommand(visualTreeItem, ufbSelect.CommandParameter, null);

            childItems = funcBlocksItem.Childs;

            // The count goes from 6 to 7.
            Assert.AreEqual(childItems.Count, 7);
            // SFC lands at index 6.
            Assert.AreEqual(childItems[6].ItemType, SchemeTypes.FunctionBlockSFC);

            // Добавляем ST

            ufbSelect = addItem.Items.OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "ФБ ST");

            // ST command, the last of the four menu-driven inserts.
            EditorCommandsPresenterService.ExecSelectedCommand(visualTreeItem, ufbSelect.CommandParameter, null);

            childItems = funcBlocksItem.Childs;

            // The count goes from 7 to 8.
            Assert.AreEqual(childItems.Count, 8);
            // ST lands at index 7. The final order is FBD, LD, SFC, ST, FBD, LD, SFC, ST: two
            // blocks per language.
            Assert.AreEqual(childItems[7].ItemType, SchemeTypes.FunctionBlockST);

            // Releases the project.
            project.Dispose();
        }

        /// <summary>
        /// Добавить в
        ///A test for 3801
        ///</summary>
        [TestMethod()]
        public void TestCase3801()
        {
            // Same scenario as TestCase3800, but the selection is made before the static settings
            // and the editor are created instead of after them.
            var project = TestUtils.CreateProject(TestContext.TestDir, TestContext.TestName);

            var root = project.RootItem.FindChildByRefName("LibraryRoot");
            // The FunctionBlocks container is fetched in one chain. It starts empty, because one
            // insert must give a count of 1.
            var funcBlocksItem = root.FindChildByRefName("ProjectLibrary").ManagementService.GetOrInsertChild("FunctionBlocks", true);

            // Four direct inserts, one per language, fill indexes 0 to 3.
            funcBlocksItem.ManagementService.InsertChild(SchemeTypes.FunctionBlockFBD);
            Assert.AreEqual(funcBlocksItem.Childs.Count, 1);
            Assert.AreEqual(funcBlocksItem.Childs[0].ItemType, SchemeTypes.FunctionBlockFBD);

            funcBlocksItem.ManagementService.InsertChild(SchemeTypes.FunctionBlockLD);
            Assert.AreEqual(funcBlocksItem.Childs.Count, 2);
            Assert.AreEqual(funcBlocksItem.Childs[1].ItemType, SchemeTypes.FunctionBlockLD);

            funcBlocksItem.ManagementService.InsertChild(SchemeTypes.FunctionBlockSFC);
            Assert.AreEqual(funcBlocksItem.Childs.Count, 3);
            Assert.AreEqual(funcBlocksItem.Childs[2].ItemType, SchemeTypes.FunctionBlockSFC);

            funcBlocksItem.ManagementService.InsertChild(SchemeTypes.FunctionBlockST);
            // After the fourth direct insert the count is 4, which is the base for the menu steps.
            Assert.AreEqual(funcBlocksItem.Childs.Count, 4);
            Assert.AreEqual(funcBlocksItem.Childs[3].ItemType, SchemeTypes.FunctionBlockST);

            // Выбираем элемент в хранилище
            project.GetService<SelectionService>().AddToSelection(funcBlocksItem);

            // Static settings are applied after the selection, just before the editor is created.
            AppStatic.DisableConfigChange = true;
            AppStatic.Args = new[] {"/s", "MasterPLCDebug"};
            // The editor is created over the project root.
            var editor = (VisualInstance) TypesManager.Instance.GetVisualType("AlvaVio.Tree.Editor").CreateInstance(null, project.RootItem);
            // The tree item is created over FunctionBlocks, with the editor as its parent.
            var treeItem = (VisualInstance) TypesManager.Instance.GetVisualType("AlvaVio.Tree.CommonTreeItem").CreateInstance(editor, funcBlocksItem);

            // The editor's visual is the element passed to ExecSelectedCommand.
            var visualTreeItem = editor.VisualCreator.VisualElement as FrameworkElement;
            // The element's DataContext is the editor.
            visualTreeItem.DataContext = editor;

            // The menu is requested once; only its "Добавить" entry is kept, and it is reused for
            // all four commands.
            var addItem =
                treeItem.FindService<ContextMenuService>().GetContextMenu(editor).OfType<MenuItem>().Where(
                    c => GetContextMenuHeader(c) == "Добавить").FirstOrDefault();
            // FBD sub-entry. If it is missing, the command call on the next step throws.
            var ufbSelect = addItem.Items.OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "ФБ FBD");

            // Добавляем FBD
            EditorCommandsPresenterService.ExecSelectedCommand(visualTreeItem, ufbSelect.CommandParameter, null);

            // Children are re-read after the FBD command.
            var childItems = funcBlocksItem.Childs;

            // The count goes from 4 to 5.
            Assert.AreEqual(childItems.Count, 5);
            // The FBD block is appended at index 4.
            Assert.AreEqual(childItems[4].ItemType, SchemeTypes.FunctionBlockFBD);

            // Добавляем LD

            ufbSelect = addItem.Items.OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "ФБ LD");

            // LD command.
            EditorCommandsPresenterService.ExecSelectedCommand(visualTreeItem, ufbSelect.CommandParameter, null);

            childItems = funcBlocksItem.Childs;

            // The count goes from 5 to 6.
            Assert.AreEqual(childItems.Count, 6);
            // LD lands at index 5.
            Assert.AreEqual(childItems[5].ItemType, SchemeTypes.FunctionBlockLD);

            // Добавляем SFC

            ufbSelect = addItem.Items.OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "ФБ SFC");

            // SFC command.
            EditorCommandsPresenterService.ExecSelectedCommand(visualTreeItem, ufbSelect.CommandParameter, null);

            childItems = funcBlocksItem.Childs;

            // The count goes from 6 to 7.
            Assert.AreEqual(childItems.Count, 7);
            // SFC lands at index 6.
            Assert.AreEqual(childItems[6].ItemType, SchemeTypes.FunctionBlockSFC);

            // Добавляем ST

            ufbSelect = addItem.Items.OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "ФБ ST");

            // ST command.
            EditorCommandsPresenterService.ExecSelectedCommand(visualTreeItem, ufbSelect.CommandParameter, null);

            childItems = funcBlocksItem.Childs;

            // The count goes from 7 to 8.
            Assert.AreEqual(childItems.Count, 8);
            // ST lands at index 7.
            Assert.AreEqual(childItems[7].ItemType, SchemeTypes.FunctionBlockST);

            // Releases the project.
            project.Dispose();
        }

        /// <summary>
        /// Добавить в
        ///A test for 3802
        ///</summary>
        [TestMethod()]
        public void TestCase3802()
        {
            // Fresh project for the function menu test.
            var project = TestUtils.CreateProject(TestContext.TestDir, TestContext.TestName);

            var root = project.RootItem.FindChildByRefName("LibraryRoot");
            // Fetches the "Functions" container of the project library. It starts empty.
            var funcsItem = root.FindChildByRefName("ProjectLibrary").ManagementService.GetOrInsertChild("Functions", true);

            // Three function languages are inserted directly: FBD, LD and ST. No SFC variant is
            // used for functions here.
            funcsItem.ManagementService.InsertChild(SchemeTypes.FunctionFBD);
            Assert.AreEqual(funcsItem.Childs.Count, 1);
            Assert.AreEqual(funcsItem.Childs[0].ItemType, SchemeTypes.FunctionFBD);

            funcsItem.ManagementService.InsertChild(SchemeTypes.FunctionLD);
            Assert.AreEqual(funcsItem.Childs.Count, 2);
            Assert.AreEqual(funcsItem.Childs[1].ItemType, SchemeTypes.FunctionLD);

            funcsItem.ManagementService.InsertChild(SchemeTypes.FunctionST);
            Assert.AreEqual(funcsItem.Childs.Count, 3);
            // After three inserts the count is 3, which is the base for the menu steps.
            Assert.AreEqual(funcsItem.Childs[2].ItemType, SchemeTypes.FunctionST);

            var selectionService = project.GetService<SelectionService>();
            // The Functions item is selected before the editor is created.
            selectionService.AddToSelection(funcsItem);

            AppStatic.DisableConfigChange = true;
            AppStatic.Args = new[] {"/s", "MasterPLCDebug"};
            // The editor is created over the project root.
            var editor = (VisualInstance)TypesManager.Instance.GetVisualType("AlvaVio.Tree.Editor").CreateInstance(null, project.RootItem);
            // The tree item is created over Functions, with the editor as its parent.
            var treeItem = (VisualInstance)TypesManager.Instance.GetVisualType("AlvaVio.Tree.CommonTreeItem").CreateInstance(editor, funcsItem);
            // The editor's visual is the element used for the commands.
            var visualTreeItem = editor.VisualCreator.VisualElement as FrameworkElement;
            // The element's DataContext is the editor.
            visualTreeItem.DataContext = editor;
            // Uses the GetContextMenu overload that takes two MenuSource.TreeItem arguments. The
            // test only needs it to return a "Добавить" entry whose children include the three
            // "Функция ..." entries.
            var addItem =
                treeItem.FindService<ContextMenuService>().GetContextMenu(editor, MenuSource.TreeItem, MenuSource.TreeItem).OfType<MenuItem>().Where(
                    c => GetContextMenuHeader(c) == "Добавить").FirstOrDefault();
            // FBD function sub-entry. If it is absent, the command call throws.
            var funcSelect = addItem.Items.OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "Функция FBD");


            // Добавляем FBD
            EditorCommandsPresenterService.ExecSelectedCommand(visualTreeItem, funcSelect.CommandParameter, null);

            // Children are re-read after the FBD command.
            var childItems = funcsItem.Childs;

            // The count goes from 3 to 4.
            Assert.AreEqual(childItems.Count, 4);
            // The FBD function lands at index 3.
            Assert.AreEqual(childItems[3].ItemType, SchemeTypes.FunctionFBD);

            // Добавляем LD

            funcSelect = addItem.Items.OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "Функция LD");

            // LD command through the cached "Добавить" entry.
            EditorCommandsPresenterService.ExecSelectedCommand(visualTreeItem, funcSelect.CommandParameter, null);

            childItems = funcsItem.Childs;

            // The count goes from 4 to 5.
            Assert.AreEqual(childItems.Count, 5);
            // LD lands at index 4.
            Assert.AreEqual(childItems[4].ItemType, SchemeTypes.FunctionLD);

            // Добавляем ST

            funcSelect = addItem.Items.OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "Функция ST");

            // ST command.
            EditorCommandsPresenterService.ExecSelectedCommand(visualTreeItem, funcSelect.CommandParameter, null);

            childItems = funcsItem.Childs;

            // The count goes from 5 to 6.
            Assert.AreEqual(childItems.Count, 6);
            // ST lands at index 5.
            Assert.AreEqual(childItems[5].ItemType, SchemeTypes.FunctionST);

            // Releases the project.
            project.Dispose();
        }

        /// <summary>
        /// Добавить в
        ///A test for 3804
        ///</summary>
        [TestMethod()]
        public void TestCase3804()
        {
            // Builds an FBD program with two inputs and one output and places the library RS block
            // on its scheme by drag-and-drop. It then wires pins to parameters, checks that a
            // pin-to-pin drop on one block is refused, and compiles.
            var project = TestUtils.CreateProject(TestContext.TestDir, TestContext.TestName);
            var root = project.RootItem.FindChildByRefName("ObjectRoot");
            var obj = root.ManagementService.InsertChild(SelbeLiaTypes.Object);
            var programsItem = ProjectManagementTests.GetOrCreateProgramsItem(obj);
            var program = programsItem.ManagementService.InsertChild(SchemeTypes.ProgramFBD);
            // The scheme child receives the dropped blocks.
            var scheme = program.FindChildByRefName("Scheme");
            var paramItem = program.FindChildByRefName("Parameters");
            // The Declarations child is checked alongside the scheme after the first drop.
            var declarItem = program.FindChildByRefName("Declarations");
            // A new ProgramParam is inserted without setting any property.
            var in1 = paramItem.ManagementService.InsertChild(SchemeTypes.ProgramParam);
            in1.DisplayName = "Вход 1";
            // Its AccessType reads Read by default, so inputs need no property call.
            Assert.AreEqual(in1.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType), AccessTypes.Read);
            var in2 = paramItem.ManagementService.InsertChild(SchemeTypes.ProgramParam);
            in2.DisplayName = "Вход 2";
            // The second input also defaults to Read.
            Assert.AreEqual(in2.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType), AccessTypes.Read);
            var out1 = paramItem.ManagementService.InsertChild(SchemeTypes.ProgramParam);
            // The output has to be made writable explicitly, by setting AccessType to Write before
            // it gets a name.
            out1.SetProperty(SchemeProperties.AccessType, AccessTypes.Write);
            out1.DisplayName = "Выход";
            // Reading the property back confirms the Write value was kept.
            Assert.AreEqual(out1.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType), AccessTypes.Write);

            // Add FB with RS algorithm to section
            var fbRs = project.RootItem.FindChildByRefName("LibraryRoot")
                .FindChildByRefName("MainLibrary")
                .FindChildByRefName("FunctionBlocks")
                .FindChildByRefName("Триггеры").FindChildByRefName("RS");

            // The scheme's drop target service. OnDragOver is called with a null sender and fills
            // args.Commands with the commands the drop would offer. The model is changed only by
            // executing one of them through its Processor, using the command name and parameter
            // the service supplied.
            var dropTargetService = scheme.GetService<DropTargetService>();
            var args = new DragEventArgs { Data = new []{fbRs} };
            dropTargetService.OnDragOver(null, args);
            // Exactly one command is expected for a library block dropped on a scheme. If none
            // were offered, FirstOrDefault would return null and the execute call would throw.
            Assert.AreEqual(args.Commands.Count, 1);
            var dropCommand = args.Commands.FirstOrDefault();
            // Runs the drop command, passing its name and parameter as the service built them.
            dropCommand.Processor.ExecuteCommand(dropCommand.Command.CommandName, dropCommand.Parameter);

            var schemeChilds = scheme.Childs;
            // The scheme now holds one item.
            Assert.AreEqual(schemeChilds.Count, 1);
            // That item's type is POUUsage or derived from it, checked with Is rather than
            // equality.
            Assert.AreEqual(schemeChilds[0].ItemType.Is(SchemeTypes.POUUsage), true);

            // Declarations are re-read after the drop.
            var declarChilds = declarItem.Childs;
            Assert.AreEqual(declarChilds.Count, 1);
            // The drop also put one POUDeclaration under Declarations, so a library block dropped
            // on a scheme yields a usage and a declaration together.
            Assert.AreEqual(declarChilds[0].ItemType.Is(SchemeTypes.POUDeclaration), true);

            dropTargetService = scheme.GetService<DropTargetService>();
            // The declaration just created is dragged onto the scheme.
            args = new DragEventArgs { Data = new[] { declarChilds[0] } };
            dropTargetService.OnDragOver(null, args);
            // Dragging a declaration onto the scheme also offers exactly one command.
            Assert.AreEqual(args.Commands.Count, 1);
            dropCommand = args.Commands.FirstOrDefault();
            dropCommand.Processor.ExecuteCommand(dropCommand.Command.CommandName, dropCommand.Parameter);

            schemeChilds = scheme.Childs;
            // The scheme goes from 1 usage to 2.
            Assert.AreEqual(schemeChilds.Count, 2);
            Assert.AreEqual(schemeChilds[0].ItemType.Is(SchemeTypes.POUUsage), true);
            // Both items on the scheme are POUUsage types.
            Assert.AreEqual(schemeChilds[1].ItemType.Is(SchemeTypes.POUUsage), true);

            // Pins are taken from the "Parameters" child of the first usage only; the second usage
            // is left unwired.
            var fbRsScheme = schemeChilds[0].FindChildByRefName("Parameters");
            dropTargetService = in1.GetService<DropTargetService>();
            // The "S" pin is found by display name. If no pin has that name, Data holds a single
            // null element.
            args = new DragEventArgs { Data = new[] { fbRsScheme.Childs.Where(c => c.DisplayName == "S").FirstOrDefault() } };
            dropTargetService.OnDragOver(null, args);
            // Dropping a pin on a program parameter offers one command.
            Assert.AreEqual(args.Commands.Count, 1);
            dropCommand = args.Commands.FirstOrDefault();
            dropCommand.Processor.ExecuteCommand(dropCommand.Command.CommandName, dropCommand.Parameter);
            // One inbound InLink on in1 shows the pin and the parameter are now connected.
            Assert.AreEqual(in1.FollowLink(SchemeLinks.InLink, LinkDirection.Inbound).Count, 1);

            // Reverse direction: the parameter in2 is dragged onto the "R1" pin.
            dropTargetService = fbRsScheme.Childs.Where(c => c.DisplayName == "R1").FirstOrDefault().GetService<DropTargetService>();
            // The dragged item here is the parameter, not the pin.
            args = new DragEventArgs { Data = new[] { in2 } };
            dropTargetService.OnDragOver(null, args);
            Assert.AreEqual(args.Commands.Count, 1);
            dropCommand = args.Commands.FirstOrDefault();
            dropCommand.Processor.ExecuteCommand(dropCommand.Command.CommandName, dropCommand.Parameter);
            // The result is still an inbound InLink on in2. TestCase3821 drags the pin onto the
            // parameter and gets the same result.
            Assert.AreEqual(in2.FollowLink(SchemeLinks.InLink, LinkDirection.Inbound).Count, 1);

            dropTargetService = fbRsScheme.Childs.Where(c => c.DisplayName == "R1").FirstOrDefault().GetService<DropTargetService>();
            // Dragging the "S" pin of the block onto its own "R1" pin.
            args = new DragEventArgs { Data = new[] { fbRsScheme.Childs.Where(c => c.DisplayName == "S").FirstOrDefault() } };
            dropTargetService.OnDragOver(null, args);
            // No command is offered for this drop, so pin-to-pin joins inside one block are
            // refused at the drag-over stage.
            Assert.AreEqual(args.Commands.Count, 0);

            // The output is wired by dropping the "Q1" pin onto out1.
            dropTargetService = out1.GetService<DropTargetService>();
            args = new DragEventArgs { Data = new[] { fbRsScheme.Childs.Where(c => c.DisplayName == "Q1").FirstOrDefault() } };
            dropTargetService.OnDragOver(null, args);
            // One command is offered for the output pin.
            Assert.AreEqual(args.Commands.Count, 1);
            dropCommand = args.Commands.FirstOrDefault();
            dropCommand.Processor.ExecuteCommand(dropCommand.Command.CommandName, dropCommand.Parameter);
            // The output side is recorded as an outbound OutLink on out1, count 1.
            Assert.AreEqual(out1.FollowLink(SchemeLinks.OutLink, LinkDirection.Outbound).Count, 1);

            // The program's cached form service.
            BaseCachedFormService formService = program.GetService<BaseCachedFormService>();
            // Compiles synchronously, with true as the argument.
            formService.CompileSync(true);
            // With every used pin wired, the error list must be empty.
            Assert.AreEqual(0, formService.Errors.Count);
        }

        /// <summary>
        ///A test for 3789
        ///</summary>
        public void TestCase3789()
        {
            // Adds a controller to SystemRoot by running the "Узел Стандартный" entry under
            // "Добавить" from the SystemRoot tree item's menu.
            var project = TestUtils.CreateProject(TestContext.TestDir, TestContext.TestName);
            var sysRoot = project.RootItem.FindChildByRefName("SystemRoot");

            // Выбираем элемент в хранилище
            project.GetService<SelectionService>().AddToSelection(sysRoot);

            // Static settings for the tree editor.
            AppStatic.DisableConfigChange = true;
            AppStatic.Args = new[] {"/s", "MasterPLCDebug"};
            // The editor is created over the project root.
            var editor = (VisualInstance) TypesManager.Instance.GetVisualType("AlvaVio.Tree.Editor").CreateInstance(null, project.RootItem);
            // The tree item is created over SystemRoot, with the editor as its parent.
            var treeItem = (VisualInstance) TypesManager.Instance.GetVisualType("AlvaVio.Tree.CommonTreeItem").CreateInstance(editor, sysRoot);
            // Here the command runs against the tree item's own visual.
            var visualTreeItem = treeItem.VisualCreator.VisualElement as FrameworkElement;
            // The visual's DataContext is the tree item, not the editor.
            visualTreeItem.DataContext = treeItem;
            // Top-level "Добавить" entry, from the overload with two MenuSource.TreeItem
            // arguments.
            var addItem =
                treeItem.FindService<ContextMenuService>().GetContextMenu(editor, MenuSource.TreeItem, MenuSource.TreeItem).OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "Добавить");
            // Sub-entry that creates the controller.
            var ctrlSelect = addItem.Items.OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "Узел Стандартный");

            //Добавляем узел
            EditorCommandsPresenterService.ExecSelectedCommand(visualTreeItem, ctrlSelect.CommandParameter, null);
            // Children of SystemRoot are read after the command.
            var childItems = sysRoot.Childs;

            // A fresh project's SystemRoot has no children, so one command leaves exactly one.
            Assert.AreEqual(childItems.Count, 1);
            // The new child has the Controller type.
            Assert.AreEqual(childItems[0].ItemType, SelbeLiaTypes.Controller);

            // Releases the project.
            project.Dispose();
        }

        /// <summary>
        ///A test for 3790
        ///</summary>
        public void TestCase3790()
        {
        }

        /// <summary>
        ///A test for 3799
        ///</summary>
        public void TestCase3799()
        {
        }

        /// <summary>
        ///A test for 3792
        ///</summary>
        [TestMethod()]
        public void TestCase3792()
        {
            // Tests three things: creating an FBD program from a controller's menu, assigning a
            // program to a task by dragging it there, and moving a program from an object to the
            // controller by drag.
            var project = TestUtils.CreateProject(TestContext.TestDir, TestContext.TestName);
            var sysRoot = project.RootItem.FindChildByRefName("SystemRoot");
            // Inserts the controller that owns the programs container and tasks used below.
            var sysctrl = sysRoot.ManagementService.InsertChild(SelbeLiaTypes.Controller);
            // Programs container of the controller; the menu command targets it.
            var ctrlProgramsItem = ProjectManagementTests.GetOrCreateProgramsItem(sysctrl);
            // A new controller already contains "Tasks" with a "MainTask" child, and this chain
            // relies on both being present.
            var mainTask = sysctrl.FindChildByRefName("Tasks").FindChildByRefName("MainTask");
            // Inserts an object and fetches its programs container in one expression; only the
            // container is kept.
            var objProgramsItem = ProjectManagementTests.GetOrCreateProgramsItem(
                project.RootItem.FindChildByRefName("ObjectRoot").ManagementService.InsertChild(SelbeLiaTypes.Object));

            // One LD program is inserted directly into the object's container. It is moved later.
            objProgramsItem.ManagementService.InsertChild(SchemeTypes.ProgramLD);
            var childItems = objProgramsItem.Childs;
            // After one insert the object's container holds one program.
            Assert.AreEqual(childItems.Count, 1);
            // That program has the ProgramLD type.
            Assert.AreEqual(childItems[0].ItemType, SchemeTypes.ProgramLD);

            // Выбираем элемент в хранилище
            project.GetService<SelectionService>().AddToSelection(ctrlProgramsItem);

            AppStatic.DisableConfigChange = true;
            AppStatic.Args = new[] {"/s", "MasterPLCDebug"};
            // Here the editor is created over SystemRoot rather than the project root.
            var editor = (VisualInstance) TypesManager.Instance.GetVisualType("AlvaVio.Tree.Editor").CreateInstance(null, sysRoot);
            // The tree item is created over the controller's programs container, with the editor
            // as its parent.
            var treeItem = (VisualInstance) TypesManager.Instance.GetVisualType("AlvaVio.Tree.CommonTreeItem").CreateInstance(editor, ctrlProgramsItem);
            // The tree item's visual is the command element.
            var visualTreeItem = treeItem.VisualCreator.VisualElement as FrameworkElement;
            // The element's DataContext is the tree item.
            visualTreeItem.DataContext = treeItem;
            // Top-level "Добавить" entry of the tree-item menu.
            var addItem =
                treeItem.FindService<ContextMenuService>().GetContextMenu(editor, MenuSource.TreeItem, MenuSource.TreeItem).OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "Добавить");
            // The "Программа FBD" sub-entry. If it is missing, the command call throws.
            var fbdSelect = addItem.Items.OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "Программа FBD");

            //Добавляем FBD программу
            EditorCommandsPresenterService.ExecSelectedCommand(visualTreeItem, fbdSelect.CommandParameter, null);

            // childItems now refers to the controller's list, not the object's.
            childItems = ctrlProgramsItem.Childs;
            // The controller's programs container goes from 0 to 1 child.
            Assert.AreEqual(childItems.Count, 1);
            // The new program has the ProgramFBD type.
            Assert.AreEqual(childItems[0].ItemType, SchemeTypes.ProgramFBD);
            // MainTask is still empty before the drag.
            Assert.AreEqual(mainTask.Childs.Count, 0);

            // Назначаем программу в задачу
            var dropTargetService = mainTask.GetService<DropTargetService>();
            // The new FBD program is dragged onto MainTask.
            var args = new DragEventArgs { Data = new[] { childItems[0] } };
            dropTargetService.OnDragOver(null, args);
            // Two commands are offered and the first one is run, so the test depends on the order
            // in which the service lists them.
            Assert.AreEqual(2, args.Commands.Count);
            var dropCommand = args.Commands.FirstOrDefault();
            dropCommand.Processor.ExecuteCommand(dropCommand.Command.CommandName, dropCommand.Parameter);
            // MainTask gains one child.
            Assert.AreEqual(mainTask.Childs.Count, 1);
            // That child has an inbound Reference link whose source is the dragged program.
            Assert.AreEqual(mainTask.Childs[0].FollowLink(CommonLinks.Reference, LinkDirection.Inbound).FirstOrDefault(), childItems[0]);

            // Переносим LD программу объекта в программы узла
            dropTargetService = ctrlProgramsItem.GetService<DropTargetService>();
            // The object's LD program is dragged onto the controller's programs container.
            args = new DragEventArgs { Data = new[] { objProgramsItem.Childs[0] } };
            dropTargetService.OnDragOver(null, args);
            // This drop also offers two commands, but here the last one is run, so the order of
            // the list matters again.
            Assert.AreEqual(2, args.Commands.Count);
            dropCommand = args.Commands.LastOrDefault();
            dropCommand.Processor.ExecuteCommand(dropCommand.Command.CommandName, dropCommand.Parameter);
            // The controller's container holds 2 programs: the FBD from the menu plus the LD.
            Assert.AreEqual(ctrlProgramsItem.Childs.Count, 2);
            // The object's container drops from 1 to 0, so the program was moved rather than
            // copied.
            Assert.AreEqual(objProgramsItem.Childs.Count, 0);

            // Releases the project.
            project.Dispose();
        }

        /// <summary>
        /// Добавить в
        ///A test for 3805
        ///</summary>
        public void TestCase3805()
        {
            
            
        }

        /// <summary>
        /// Добавить в
        ///A test for 3806
        ///</summary>
        public void TestCase3806()
        {
            

        }


        /// <summary>
        /// Добавить в
        ///A test for 3807
        ///</summary>
        [TestMethod()]
        public void TestCase3807()
        {
            // Inserts a controller and reaches its MainTask in one chain; only the task is kept.
            var project = TestUtils.CreateProject(TestContext.TestDir, TestContext.TestName);
            var sysctrlTask = project.RootItem.FindChildByRefName("SystemRoot")
                .ManagementService.InsertChild(SelbeLiaTypes.Controller).FindChildByRefName("Tasks")
                .FindChildByRefName("MainTask");

            // TaskPeriod is written as an int.
            sysctrlTask.SetProperty(SchemeProperties.TaskPeriod, 100);
            // Read back with GetPropertyValue<int>, it returns 100.
            Assert.AreEqual(sysctrlTask.GetPropertyValue<int>(SchemeProperties.TaskPeriod), 100);
            // A second write of 200 replaces the first value.
            sysctrlTask.SetProperty(SchemeProperties.TaskPeriod, 200);
            // The read-back is 200, so the property holds the latest write.
            Assert.AreEqual(sysctrlTask.GetPropertyValue<int>(SchemeProperties.TaskPeriod), 200);

            // Releases the project.
            project.Dispose();
        }

        /// <summary>
        ///A test for 3813
        ///</summary>
        public void TestCase3813()
        {
        }


        /// <summary>
        /// Добавить в
        ///A test for 3808
        ///</summary>
        [TestMethod()]
        public void TestCase3808()
        {
            // Fresh project for creating a program from a menu.
            var project = TestUtils.CreateProject(TestContext.TestDir, TestContext.TestName);

            var root = project.RootItem.FindChildByRefName("ObjectRoot");
            // The object whose programs container should receive the new program.
            var obj = root.ManagementService.InsertChild(SelbeLiaTypes.Object);
            // The programs container is fetched before the menu runs; the ST program is looked for
            // here afterwards, although the tree item is built over ObjectRoot.
            var programsItem = ProjectManagementTests.GetOrCreateProgramsItem(obj);

            // Выбираем элемент в хранилище
            project.GetService<SelectionService>().AddToSelection(obj);

            // Static settings for the tree editor.
            AppStatic.DisableConfigChange = true;
            AppStatic.Args = new[] {"/s", "MasterPLCDebug"};
            // The editor is built over ObjectRoot.
            var editor = (VisualInstance) TypesManager.Instance.GetVisualType("AlvaVio.Tree.Editor").CreateInstance(null, root);
            // The tree item is also built over ObjectRoot, while the selected item is the Object
            // beneath it.
            var treeItem = (VisualInstance) TypesManager.Instance.GetVisualType("AlvaVio.Tree.CommonTreeItem").CreateInstance(editor, root);
            // The editor's visual is the command element.
            var visualTreeItem = editor.VisualCreator.VisualElement as FrameworkElement;
            // The element's DataContext is the editor.
            visualTreeItem.DataContext = editor;
            // Top-level "Добавить" entry.
            var addItem =
                treeItem.FindService<ContextMenuService>().GetContextMenu(editor, MenuSource.TreeItem, MenuSource.TreeItem).OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "Добавить");
            // Middle level: the "Программы" submenu under "Добавить". If it is null, the next line
            // throws.
            var funcSelect = addItem.Items.OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "Программы");
            // Third level: the "Программа ST" entry inside "Программы".
            var stSelect = funcSelect.Items.OfType<MenuItem>().FirstOrDefault(c => GetContextMenuHeader(c) == "Программа ST");

            //Добавляем ST программу
            EditorCommandsPresenterService.ExecSelectedCommand(visualTreeItem, stSelect.CommandParameter, null);

            // The programs container is re-read after the command.
            var childItems = programsItem.Childs;


            // The command put the ST program into the object's programs container, taking it from
            // 0 to 1.
            Assert.AreEqual(childItems.Count, 1);
            // The new program has the ProgramST type.
            Assert.AreEqual(childItems[0].ItemType, SchemeTypes.ProgramST);
            // A new ST program reports ExecutePlaces.UserProgram as its execute place.
            Assert.AreEqual(childItems[0].GetPropertyValue<ExecutePlaces>(SchemeProperties.ExecutePlaceProperty), ExecutePlaces.UserProgram);

            // Releases the project.
            project.Dispose();
        }

        /// <summary>
        /// Добавить в
        ///A test for 3809
        ///</summary>
        [TestMethod()]
        public void TestCase3809()
        {
            // Fresh project for creating an object from the menu.
            var project = TestUtils.CreateProject(TestContext.TestDir, TestContext.TestName);

            // Выбираем элемент в хранилище
            var root = project.RootItem.FindChildByRefName("ObjectRoot");
            // ObjectRoot is selected before the editor is created.
            project.GetService<SelectionService>().AddToSelection(root);

            AppStatic.DisableConfigChange = true;
            AppStatic.Args = new[] {"/s", "MasterPLCDebug"};
            // The editor is built over the project root.
            var editor = (VisualInstance) TypesManager.Instance.GetVisualType("AlvaVio.Tree.Editor").CreateInstance(null, project.RootItem);
            // The tree item is built over ObjectRoot, with the editor as its parent.
            var treeItem = (VisualInstance) TypesManager.Instance.GetVisualType("AlvaVio.Tree.CommonTreeItem").CreateInstance(editor, root);
            // The tree item's visual is the command element.
            var visualTreeItem = treeItem.VisualCreator.VisualElement as FrameworkElement;
            // The element's DataContext is the tree item.
            visualTreeItem.DataContext = treeItem;
            // Top-level "Добавить" entry.
            var addItem =
                treeItem.FindService<ContextMenuService>().GetContextMenu(editor, MenuSource.TreeItem, MenuSource.TreeItem).OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "Добавить");
            // The "Объект" entry directly under "Добавить".
            var funcSelect = addItem.Items.OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "Объект");

            //Добавляем объект
            EditorCommandsPresenterService.ExecSelectedCommand(visualTreeItem, funcSelect.CommandParameter, null);
            // ObjectRoot's children are read after the command.
            var childItems = root.Childs;

            // A fresh project's ObjectRoot has no children, so one command leaves exactly one.
            Assert.AreEqual(childItems.Count, 1);
            // The new child has the Object type.
            Assert.AreEqual(childItems[0].ItemType, SelbeLiaTypes.Object);

            // Releases the project.
            project.Dispose();
        }

        /// <summary>
        /// Добавить в
        ///A test for 3810
        ///</summary>
        [TestMethod()]
        public void TestCase3810()
        {
            // Fresh project for adding a tag through the menu.
            var project = TestUtils.CreateProject(TestContext.TestDir, TestContext.TestName);
            var root = project.RootItem.FindChildByRefName("ObjectRoot");
            // The object that receives the tag.
            var obj = root.ManagementService.InsertChild(SelbeLiaTypes.Object);

            // Выбираем элемент в хранилище
            project.GetService<SelectionService>().AddToSelection(obj);

            // Static settings for the tree editor.
            AppStatic.DisableConfigChange = true;
            AppStatic.Args = new[] {"/s", "MasterPLCDebug"};
            // The editor is built over ObjectRoot.
            var editor = (VisualInstance) TypesManager.Instance.GetVisualType("AlvaVio.Tree.Editor").CreateInstance(null, root);
            // The tree item is built over the object, with the editor as its parent.
            var treeItem = (VisualInstance) TypesManager.Instance.GetVisualType("AlvaVio.Tree.CommonTreeItem").CreateInstance(editor, obj);
            // The tree item's visual is the command element.
            var visualTreeItem = treeItem.VisualCreator.VisualElement as FrameworkElement;
            // The element's DataContext is the tree item.
            visualTreeItem.DataContext = treeItem;
            // Top-level "Добавить" entry.
            var addItem =
                treeItem.FindService<ContextMenuService>().GetContextMenu(editor, MenuSource.TreeItem, MenuSource.TreeItem).OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "Добавить");
            // The first level here is taken by position, not by header: item 0 of "Добавить" is
            // cast to MenuItem, and "Вещественный тег" is looked up among its children. If item 0
            // is not a MenuItem, `as` yields null and the lookup throws.
            var funcSelect = (addItem.Items[0] as MenuItem).Items.OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "Вещественный тег");
            // A new Object already has children of its own (TestCase3812 reads its "Settings"), so
            // the count is taken before the command and the result is compared with oldCount + 1
            // rather than 1.
            var oldCount = obj.Childs.Count;

            //Добавляем тег
            EditorCommandsPresenterService.ExecSelectedCommand(visualTreeItem, funcSelect.CommandParameter, null);
            // The object's children are re-read after the command.
            var childItems = obj.Childs;

            // Exactly one child was added.
            Assert.AreEqual(childItems.Count, oldCount + 1);
            // The tag is appended last. For example, with 3 existing children the count becomes 4
            // and the tag sits at index 3, which is what Last() returns.
            var tag = childItems.Last();
            // The appended child has the Tag type.
            Assert.AreEqual(tag.ItemType, SelbeLiaTypes.Tag);
            var input = tag.Childs.Where(c => c.DisplayName == "Вход").FirstOrDefault();
            // The new tag comes with a child named "Вход".
            Assert.IsNotNull(input);
            var output = tag.Childs.Where(c => c.DisplayName == "Выход").FirstOrDefault();
            // It also comes with a child named "Выход".
            Assert.IsNotNull(output);
            // Outbound ReadValue links of the input.
            var outputLinks = input.FollowLink(SchemeLinks.ReadValue, LinkDirection.Outbound);
            // The input has exactly one outbound ReadValue link.
            Assert.AreEqual(outputLinks.Count, 1);
            // That link ends at the tag's own output, so a new tag is created already wired from
            // input to output.
            Assert.AreEqual(outputLinks[0], output);

            // Releases the project.
            project.Dispose();
        }

        /// <summary>
        /// Добавить в
        ///A test for 3811
        ///</summary>
        [TestMethod()]
        public void TestCase3811()
        {
            // Fresh project for adding an attribute through the object's menu.
            var project =TestUtils.CreateProject(TestContext.TestDir, TestContext.TestName);
            var root = project.RootItem.FindChildByRefName("ObjectRoot");
            // The object that receives the attribute.
            var obj = root.ManagementService.InsertChild(SelbeLiaTypes.Object);

            // Выбираем элемент в хранилище
            project.GetService<SelectionService>().AddToSelection(obj);

            // Static settings for the tree editor.
            AppStatic.DisableConfigChange = true;
            AppStatic.Args = new[] {"/s", "MasterPLCDebug"};
            // The editor is built over ObjectRoot.
            var editor = (VisualInstance) TypesManager.Instance.GetVisualType("AlvaVio.Tree.Editor").CreateInstance(null, root);
            // The tree item is built over the object, with the editor as its parent.
            var treeItem = (VisualInstance) TypesManager.Instance.GetVisualType("AlvaVio.Tree.CommonTreeItem").CreateInstance(editor, obj);
            // The tree item's visual is the command element.
            var visualTreeItem = treeItem.VisualCreator.VisualElement as FrameworkElement;
            // The element's DataContext is the tree item.
            visualTreeItem.DataContext = treeItem;
            // Top-level "Добавить" entry.
            var addItem =
                treeItem.FindService<ContextMenuService>().GetContextMenu(editor, MenuSource.TreeItem, MenuSource.TreeItem).OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "Добавить");
            // A new Object is not empty, so the baseline count is taken before the command.
            var oldCount = obj.Childs.Count;
            // The "Параметр" entry directly under "Добавить". Although the header reads
            // "Параметр", the item it creates is checked as an Attribute.
            var funcSelect = addItem.Items.OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "Параметр");

            //Добавляем атрибут
            EditorCommandsPresenterService.ExecSelectedCommand(visualTreeItem, funcSelect.CommandParameter, null);
            // The object's children are re-read after the command.
            var childItems = obj.Childs;

            // Exactly one child was added.
            Assert.AreEqual(childItems.Count, oldCount + 1);
            // The last child has the Attribute type.
            Assert.AreEqual(childItems.Last().ItemType, SchemeTypes.Attribute);

            // Releases the project.
            project.Dispose();
        }

        /// <summary>
        /// Добавить в
        ///A test for 3812
        ///</summary>
        public void TestCase3812()
        {
            // Assigns an object to the controller's main task through the editor's "Назначить в
            // задачу" menu, then checks the task's outbound Reference link.
            var project = TestUtils.CreateProject(TestContext.TestDir, TestContext.TestName);

            var root = project.RootItem.FindChildByRefName("ObjectRoot");
            var obj = root.ManagementService.InsertChild(SelbeLiaTypes.Object);

            // The object's "Settings" child contains "ControllerRef". The final assertion expects
            // the task to link to this item, not to the object itself.
            var controllerRef = obj.FindChildByRefName("Settings").FindChildByRefName("ControllerRef");
            var sysRoot = project.RootItem.FindChildByRefName("SystemRoot");
            // A controller is inserted so that a task exists to assign to.
            var sysctrl = sysRoot.ManagementService.InsertChild(SelbeLiaTypes.Controller);
            var tasks = sysctrl.FindChildByRefName("Tasks");
            // MainTask of that controller.
            var mainTask = tasks.FindChildByRefName("MainTask");

            // Выбираем элемент в хранилище
            project.GetService<SelectionService>().AddToSelection(obj);

            // Static settings for the tree editor.
            AppStatic.DisableConfigChange = true;
            AppStatic.Args = new[] {"/s", "MasterPLCDebug"};
            // The editor is built over SystemRoot.
            var editor = (VisualInstance) TypesManager.Instance.GetVisualType("AlvaVio.Tree.Editor").CreateInstance(null, sysRoot);
            // The tree item is built over the object under ObjectRoot, which lies outside the
            // editor's root.
            var treeItem = (VisualInstance) TypesManager.Instance.GetVisualType("AlvaVio.Tree.CommonTreeItem").CreateInstance(editor, obj);
            // The editor's visual is the command element.
            var visualTreeItem = editor.VisualCreator.VisualElement as FrameworkElement;
            // The element's DataContext is the editor.
            visualTreeItem.DataContext = editor;
            // The top-level "Назначить в задачу" entry comes from the editor's own menu service,
            // using the overload that takes only the editor.
            var udeveSelect =
                editor.FindService<ContextMenuService>().GetContextMenu(editor).OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "Назначить в задачу");
            // The task has no children before the assignment.
            Assert.AreEqual(mainTask.Childs.Count, 0);
            // The sub-entry is matched by the full header "Узел.Основная задача". If it is absent,
            // the command call throws.
            var mi2 =
                udeveSelect.Items.OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "Узел.Основная задача");

            // Добавляем ссылку в задачу
            EditorCommandsPresenterService.ExecSelectedCommand(visualTreeItem, mi2.CommandParameter, null);
            // After the command, the first outbound Reference of MainTask is the object's
            // ControllerRef item.
            Assert.AreEqual(mainTask.FollowLink(CommonLinks.Reference, LinkDirection.Outbound).FirstOrDefault(), controllerRef);

            // Releases the project.
            project.Dispose();
        }


        /// <summary>
        /// Добавить в
        ///A test for 3816
        ///</summary>
        [TestMethod()]
        public void TestCase3816()
        {
            // Builds a controller program that feeds an input and its own output into the library
            // ADD block and writes Q back to that output. It compiles the program, assigns it to
            // MainTask and runs it in an emulator session. It then checks that the output rises,
            // that it stops changing while its debug service is blocked, and that values written
            // to the input are read back.
            var project = TestUtils.CreateProject(TestContext.TestDir, TestContext.TestName);
            var sysRoot = project.RootItem.FindChildByRefName("SystemRoot");
            // Inserts the controller that will run the program.
            var sysctrl = sysRoot.ManagementService.InsertChild(SelbeLiaTypes.Controller);
            // Here "root" is the controller's programs container, not a tree root.
            var root = ProjectManagementTests.GetOrCreateProgramsItem(sysctrl);
            // FBD program inserted directly into that container.
            var program = root.ManagementService.InsertChild(SchemeTypes.ProgramFBD);
            var scheme = program.FindChildByRefName("Scheme");
            var paramItem = program.FindChildByRefName("Parameters");
            var in1 = paramItem.ManagementService.InsertChild(SchemeTypes.ProgramParam);
            // First input parameter of the program.
            in1.DisplayName = "Вход 1";

            // По умолчанию у параметров нет значений
            in1.GetService<ValueTypeService>().Value = 1;

            // in1 was given the value 1 just above through ValueTypeService. This value is the
            // operand added on every run of the program below.
            Assert.AreEqual(in1.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType), AccessTypes.Read);
            var out1 = paramItem.ManagementService.InsertChild(SchemeTypes.ProgramParam);
            out1.SetProperty(SchemeProperties.AccessType, AccessTypes.Write);
            // The output parameter, made writable on the line above.
            out1.DisplayName = "Выход";
            // Reading the AccessType back confirms it is Write.
            Assert.AreEqual(out1.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType), AccessTypes.Write);

            // Add algorithm to scheme
            var add = project.RootItem.FindChildByRefName("LibraryRoot").
                FindChildByRefName("MainLibrary").FindChildByRefName("Functions").FindChildByRefName("Математические функции").FindChildByRefName("ADD");
            // The ADD function is taken from the main library and dropped onto the scheme.
            var dropTargetService = scheme.GetService<DropTargetService>();
            var args = new DragEventArgs { Data = new[] { add } };
            dropTargetService.OnDragOver(null, args);
            // One command is offered for this drop.
            Assert.AreEqual(args.Commands.Count, 1);
            var dropCommand = args.Commands.FirstOrDefault();
            dropCommand.Processor.ExecuteCommand(dropCommand.Command.CommandName, dropCommand.Parameter);
            var schemeChilds = scheme.Childs;
            Assert.AreEqual(schemeChilds.Count, 1);
            // After the drop the scheme holds one POUUsage.
            Assert.AreEqual(schemeChilds[0].ItemType.Is(SchemeTypes.POUUsage), true);
            // Despite its name, this holds the pins of the ADD usage.
            var fbRsScheme = schemeChilds[0].FindChildByRefName("Parameters");
            dropTargetService = in1.GetService<DropTargetService>();
            // The "IN1" pin is dragged onto in1.
            args = new DragEventArgs { Data = new[] { fbRsScheme.Childs.Where(c => c.DisplayName == "IN1").FirstOrDefault() } };
            dropTargetService.OnDragOver(null, args);
            Assert.AreEqual(args.Commands.Count, 1);
            dropCommand = args.Commands.FirstOrDefault();
            dropCommand.Processor.ExecuteCommand(dropCommand.Command.CommandName, dropCommand.Parameter);
            // in1 now has one inbound InLink.
            Assert.AreEqual(in1.FollowLink(SchemeLinks.InLink, LinkDirection.Inbound).Count, 1);
            dropTargetService = out1.GetService<DropTargetService>();
            // The "IN2" pin is dragged onto out1, which connects the output parameter back into
            // the second input.
            args = new DragEventArgs { Data = new[] { fbRsScheme.Childs.Where(c => c.DisplayName == "IN2").FirstOrDefault() } };
            dropTargetService.OnDragOver(null, args);
            Assert.AreEqual(args.Commands.Count, 1);
            dropCommand = args.Commands.FirstOrDefault();
            dropCommand.Processor.ExecuteCommand(dropCommand.Command.CommandName, dropCommand.Parameter);
            // This connection is recorded as an inbound InLink on out1.
            Assert.AreEqual(out1.FollowLink(SchemeLinks.InLink, LinkDirection.Inbound).Count, 1);

            dropTargetService = out1.GetService<DropTargetService>();
            // The "Q" pin is dragged onto the same out1.
            args = new DragEventArgs { Data = new[] { fbRsScheme.Childs.Where(c => c.DisplayName == "Q").FirstOrDefault() } };
            dropTargetService.OnDragOver(null, args);
            Assert.AreEqual(args.Commands.Count, 1);
            dropCommand = args.Commands.FirstOrDefault();
            dropCommand.Processor.ExecuteCommand(dropCommand.Command.CommandName, dropCommand.Parameter);
            // out1 now also has an outbound OutLink, so it is both read into IN2 and written from
            // Q.
            Assert.AreEqual(out1.FollowLink(SchemeLinks.OutLink, LinkDirection.Outbound).Count, 1);

            // The program's cached form service.
            BaseCachedFormService formService = program.GetService<BaseCachedFormService>();
            // Compiles synchronously.
            formService.CompileSync(true);
            // The error list must be empty before the program is deployed.
            Assert.AreEqual(formService.Errors.Count, 0);

            // MainTask of the controller, which receives the program.
            var taskRoot = sysctrl.FindChildByRefName("Tasks").FindChildByRefName("MainTask");
            // The task is empty before the drag.
            Assert.AreEqual(taskRoot.Childs.Count, 0);
            dropTargetService = taskRoot.GetService<DropTargetService>();

            // The compiled program is dragged onto MainTask.
            args = new DragEventArgs { Data = new[] { program } };
            dropTargetService.OnDragOver(null, args);
            // Two commands are offered and the first is taken; the test depends on their order.
            Assert.AreEqual(2, args.Commands.Count); // не только программа. есть еще другая опция связан
            dropCommand = args.Commands.FirstOrDefault();
            dropCommand.Processor.ExecuteCommand(dropCommand.Command.CommandName, dropCommand.Parameter);
            // The task gains one child.
            Assert.AreEqual(taskRoot.Childs.Count, 1);
            // That child's inbound Reference link comes from the program.
            Assert.AreEqual(taskRoot.Childs[0].FollowLink(CommonLinks.Reference, LinkDirection.Inbound).FirstOrDefault(), program);

            // Opens an emulator session. It is disposed when the using block ends, which is after
            // the finally block has stopped the controller.
            using (var emulatorSession = TestUtils.CreateNewSession(true))
            {
                // The controller's manager service drives the runtime.
                var manager = sysctrl.GetService<ControllerManagerService>();

                try
                {
                    // Starts the driver for the controller against the project session and the
                    // emulator session.
                    manager.StartDriver(manager.ProjectManagerService.ProjectSession, false, true, emulatorSession, true, null);

                    // Waits up to TestUtils.Timeout for the configuration to load. A false result
                    // fails the test here, before any debug service is attached.
                    Assert.IsTrue(manager.WaitConfigLoaded(TestUtils.Timeout));

                    // Creates the runtime debug service for out1 by name; the cast expects an
                    // ItemDebugService.
                    var debugserv =
                        (ItemDebugService) UI.Services.Visual.ItemModeService.AddRTService("ItemDebugService", null, out1);
                    // Value stays null until the first runtime read arrives, so the test polls for
                    // it within the timeout.
                    Assert.IsTrue(Utils.WaitForCondition(()=>debugserv.Value!=null, TestUtils.Timeout));

                    // Baseline value of out1.
                    var firstTick = debugserv.Value;
                    // The first value read must not be 1.
                    Assert.AreNotEqual(firstTick, 1);

                    // Polls until the value differs from the baseline.
                    Assert.IsTrue(Utils.WaitForCondition(() => !object.Equals(debugserv.Value, firstTick), TestUtils.Timeout));

                    var secondTick = debugserv.Value;
                    // The new value differs from the baseline.
                    Assert.AreNotEqual(secondTick, firstTick);
                    // Both values are converted with Convert.ToInt32 and compared: a first value
                    // of 7 and a second of 9 passes, while a drop to 5 would fail. The rise comes
                    // from the loop wired above, where out1 is fed into ADD together with in1 = 1
                    // and the sum is written back.
                    Assert.IsTrue(System.Convert.ToInt32(secondTick) > System.Convert.ToInt32(firstTick));

                    // Blocking the debug service stops its Value from updating.
                    debugserv.IsBlocked = true;
                    // Fixed 3-second pause, not a poll.
                    Thread.Sleep(3000);
                    firstTick = debugserv.Value;
                    // A further fixed 5-second pause, so this section takes at least 8 seconds.
                    Thread.Sleep(5000);
                    // The value must equal the one read 5 seconds earlier, even though the program
                    // keeps running.
                    Assert.AreEqual(debugserv.Value, firstTick);
                    // Unblocks the service so that updates can resume.
                    debugserv.IsBlocked = false;

                    // Fixed 3-second pause before a new baseline is read.
                    Thread.Sleep(3000);
                    firstTick = debugserv.Value;

                    // Polls within the timeout until the value moves again.
                    Assert.IsTrue(Utils.WaitForCondition(() => !object.Equals(debugserv.Value, firstTick), TestUtils.Timeout));
                    
                    var forthTick = debugserv.Value;
                    // The value has changed since the new baseline.
                    Assert.AreNotEqual(forthTick, firstTick);
                    // The integer comparison again requires growth, not just a change.
                    Assert.IsTrue(System.Convert.ToInt32(forthTick) > System.Convert.ToInt32(firstTick));

                    // Second debug service, this time on the input in1.
                    var debugserv2 =
                        (ItemDebugService) UI.Services.Visual.ItemModeService.AddRTService("ItemDebugService", null, in1);

                    // As before, the test polls until the first value arrives.
                    Assert.IsTrue(Utils.WaitForCondition(() =>debugserv2.Value != null, TestUtils.Timeout));

                    // Writes 2 through the debug service.
                    debugserv2.Value = 2;
                    // Waits until the read-back equals 2.
                    Assert.IsTrue(Utils.WaitForCondition(() => System.Convert.ToInt32(debugserv2.Value) == 2, TestUtils.Timeout));
                    // A second write, of 4.
                    debugserv2.Value = 4;
                    // The read-back must follow to 4, which shows the write path works more than
                    // once.
                    Assert.IsTrue(Utils.WaitForCondition(() => System.Convert.ToInt32(debugserv2.Value) == 4, TestUtils.Timeout));
                }
                finally
                {
                    // Runs whether the assertions above passed or threw, so the controller is
                    // stopped before the emulator session is disposed.
                    manager.ExecuteCommand("StopController", null);
                }
            }

            // Releases the project.
            project.Dispose();
        }

        /// <summary>
        /// Добавить в
        ///A test for 3817
        ///</summary>
        public void TestCase3817()
        {

        }

        /// <summary>
        /// Добавить в
        ///A test for 3818
        ///</summary>
        public void TestCase3818()
        {

        }

        /// <summary>
        /// Добавить в
        ///A test for 3825
        ///</summary>
        public void TestCase3825()
        {

        }
        #endregion

        #region Справка
        /// <summary>
        /// 
        ///A test for 3793
        ///</summary>
        public void TestCase3793()
        {
        }
        #endregion

        #region Y file menu
        /// <summary>
        /// 
        ///A test for 3783
        ///</summary>
        public void TestCase3783()
        {
        }
        #endregion
        #region Y edit menu
        /// <summary>
        /// 
        ///A test for 3794
        ///</summary>
        public void TestCase3794()
        {
        }
        #endregion

        #region Y File Menu
        /// <summary>
        /// 
        ///A test for 3782
        ///</summary>
        public void TestCase3782()
        {
        }
        #endregion

        #region Y view menu
        /// <summary>
        /// 
        ///A test for 3795
        ///</summary>
        public void TestCase3795()
        {
        }
        #endregion

        #region Y debug menu
        /// <summary>
        /// 
        ///A test for 3787
        ///</summary>
        public void TestCase3787()
        {
        }
        #endregion

        #region properties
        /// <summary>
        ///A test for 3814
        ///</summary>
        [TestMethod()]
        public void TestCase3814()
        {
            // Same ADD wiring as TestCase3816, but on an object's program and without running it:
            // in1 to IN1, in2 to IN2, Q to out1, then a compile.
            var project = TestUtils.CreateProject(TestContext.TestDir, TestContext.TestName);
            // Inserts the object that owns the program.
            var obj = project.RootItem.FindChildByRefName("ObjectRoot").ManagementService.InsertChild(SelbeLiaTypes.Object);
            var programsItem = ProjectManagementTests.GetOrCreateProgramsItem(obj);
            // FBD program that receives the ADD block.
            var program = programsItem.ManagementService.InsertChild(SchemeTypes.ProgramFBD);
            var scheme = program.FindChildByRefName("Scheme");
            var paramItem = program.FindChildByRefName("Parameters");
            var in1 = paramItem.ManagementService.InsertChild(SchemeTypes.ProgramParam);
            in1.DisplayName = "Вход 1";
            // A new parameter defaults to Read.
            Assert.AreEqual(in1.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType), AccessTypes.Read);
            var in2 = paramItem.ManagementService.InsertChild(SchemeTypes.ProgramParam);
            in2.DisplayName = "Вход 2";
            Assert.AreEqual(in2.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType), AccessTypes.Read);
            var out1 = paramItem.ManagementService.InsertChild(SchemeTypes.ProgramParam);
            // The output is made writable explicitly.
            out1.SetProperty(SchemeProperties.AccessType, AccessTypes.Write);
            out1.DisplayName = "Выход";
            // The Write value is confirmed by reading it back.
            Assert.AreEqual(out1.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType), AccessTypes.Write);

            // Add algorithm to scheme
            var add = project.RootItem.FindChildByRefName("LibraryRoot").
                FindChildByRefName("MainLibrary").FindChildByRefName("Functions").FindChildByRefName("Математические функции").FindChildByRefName("ADD");
            // The library ADD function is dropped onto the scheme.
            var dropTargetService = scheme.GetService<DropTargetService>();
            var args = new DragEventArgs { Data = new[] { add } };
            dropTargetService.OnDragOver(null, args);
            // One command is offered.
            Assert.AreEqual(args.Commands.Count, 1);
            var dropCommand = args.Commands.FirstOrDefault();
            dropCommand.Processor.ExecuteCommand(dropCommand.Command.CommandName, dropCommand.Parameter);
            var schemeChilds = scheme.Childs;
            Assert.AreEqual(schemeChilds.Count, 1);
            // The scheme holds one POUUsage after the drop.
            Assert.AreEqual(schemeChilds[0].ItemType.Is(SchemeTypes.POUUsage), true);
            // Pins of the ADD usage.
            var addPins = schemeChilds[0].FindChildByRefName("Parameters");

            dropTargetService = in1.GetService<DropTargetService>();
            // The "IN1" pin is dragged onto in1.
            args = new DragEventArgs { Data = new[] { addPins.Childs.Where(c => c.DisplayName == "IN1").FirstOrDefault() } };
            dropTargetService.OnDragOver(null, args);
            Assert.AreEqual(args.Commands.Count, 1);
            dropCommand = args.Commands.FirstOrDefault();
            dropCommand.Processor.ExecuteCommand(dropCommand.Command.CommandName, dropCommand.Parameter);
            // in1 gets one inbound InLink.
            Assert.AreEqual(in1.FollowLink(SchemeLinks.InLink, LinkDirection.Inbound).Count, 1);

            dropTargetService = in2.GetService<DropTargetService>();
            // The "IN2" pin is dragged onto in2. Unlike TestCase3816, the second input comes from
            // a separate parameter rather than from the output.
            args = new DragEventArgs { Data = new[] { addPins.Childs.Where(c => c.DisplayName == "IN2").FirstOrDefault() } };
            dropTargetService.OnDragOver(null, args);
            Assert.AreEqual(args.Commands.Count, 1);
            dropCommand = args.Commands.FirstOrDefault();
            dropCommand.Processor.ExecuteCommand(dropCommand.Command.CommandName, dropCommand.Parameter);
            // in2 gets one inbound InLink.
            Assert.AreEqual(in2.FollowLink(SchemeLinks.InLink, LinkDirection.Inbound).Count, 1);

            dropTargetService = out1.GetService<DropTargetService>();
            // The "Q" pin is dragged onto out1.
            args = new DragEventArgs { Data = new[] { addPins.Childs.Where(c => c.DisplayName == "Q").FirstOrDefault() } };
            dropTargetService.OnDragOver(null, args);
            Assert.AreEqual(args.Commands.Count, 1);
            dropCommand = args.Commands.FirstOrDefault();
            dropCommand.Processor.ExecuteCommand(dropCommand.Command.CommandName, dropCommand.Parameter);
            // out1 gets one outbound OutLink.
            Assert.AreEqual(out1.FollowLink(SchemeLinks.OutLink, LinkDirection.Outbound).Count, 1);

            BaseCachedFormService formService = program.GetService<BaseCachedFormService>();
            // Compiles synchronously.
            formService.CompileSync(true);
            // The fully wired program must compile with no errors.
            Assert.AreEqual(formService.Errors.Count, 0);

            // Releases the project.
            project.Dispose();
        }
        #endregion

        #region Панель инструментов
        /// <summary>
        /// 
        ///A test for 3815
        ///</summary>
        public void TestCase3815()
        {
        }
        #endregion

        /// <summary>
        /// Перетащить в
        ///A test for 3820
        ///</summary>
        public void TestCase3820()
        {
        }

        /// <summary>
        ///Проверка создания FBD программы через перетаскивание
        ///A test for 3821
        ///</summary>
        [TestMethod()]
        public void TestCase3821()
        {
            // Wires the RS block through the program's declarations: RS is dropped onto
            // Declarations first, and the resulting declaration is then dropped onto the scheme.
            var project = TestUtils.CreateProject(TestContext.TestDir, TestContext.TestName);
            var obj =
                project.RootItem.FindChildByRefName("ObjectRoot").ManagementService.InsertChild(SelbeLiaTypes.Object);

            var programsItem = ProjectManagementTests.GetOrCreateProgramsItem(obj);
            // FBD program inserted into the object's programs container.
            var program = programsItem.ManagementService.InsertChild(SchemeTypes.ProgramFBD);

            var scheme = program.FindChildByRefName("Scheme");
            var paramItem =program.FindChildByRefName("Parameters");
            // Declarations child, the first drop target here.
            var declarItem =program.FindChildByRefName("Declarations");

            var in1 = paramItem.ManagementService.InsertChild(SchemeTypes.ProgramParam);
            in1.DisplayName = "Вход 1";
            // A new parameter defaults to Read.
            Assert.AreEqual(in1.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType), AccessTypes.Read);
            var in2 = paramItem.ManagementService.InsertChild(SchemeTypes.ProgramParam);
            in2.DisplayName = "Вход 2";
            Assert.AreEqual(in2.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType), AccessTypes.Read);
            var out1 = paramItem.ManagementService.InsertChild(SchemeTypes.ProgramParam);
            // The output is made writable explicitly.
            out1.SetProperty(SchemeProperties.AccessType, AccessTypes.Write);
            out1.DisplayName = "Выход";
            Assert.AreEqual(out1.GetPropertyValue<AccessTypes>(SchemeProperties.AccessType), AccessTypes.Write);

            // Add FB with RS algorithm to declaration
            var fbRs = project.RootItem.FindChildByRefName("LibraryRoot")
                .FindChildByRefName("MainLibrary")
                .FindChildByRefName("FunctionBlocks")
                .FindChildByRefName("Триггеры").FindChildByRefName("RS");

            // Drop target service of Declarations, not of the scheme.
            var dropTargetService = declarItem.GetService<DropTargetService>();
            var args = new DragEventArgs { Data = new[] { fbRs } };
            dropTargetService.OnDragOver(null, args);
            // One command is offered for the library block.
            Assert.AreEqual(args.Commands.Count, 1);
            var dropCommand = args.Commands.FirstOrDefault();
            dropCommand.Processor.ExecuteCommand(dropCommand.Command.CommandName, dropCommand.Parameter);

            var declarChilds = declarItem.Childs;
            // Declarations now holds one item.
            Assert.AreEqual(declarChilds.Count, 1);
            // That item is a POUDeclaration. The scheme count after the next drop is 1, so this
            // drop added nothing to the scheme.
            Assert.AreEqual(declarChilds[0].ItemType.Is(SchemeTypes.POUDeclaration), true);

            dropTargetService = scheme.GetService<DropTargetService>();
            // The declaration is dragged onto the scheme.
            args = new DragEventArgs { Data = new[] { declarChilds[0] } };
            dropTargetService.OnDragOver(null, args);
            // One command is offered.
            Assert.AreEqual(args.Commands.Count, 1);
            dropCommand = args.Commands.FirstOrDefault();
            dropCommand.Processor.ExecuteCommand(dropCommand.Command.CommandName, dropCommand.Parameter);

            var schemeChilds = scheme.Childs;

            // The scheme goes from 0 items to 1.
            Assert.AreEqual(schemeChilds.Count, 1);
            // The scheme item is a POUUsage.
            Assert.AreEqual(schemeChilds[0].ItemType.Is(SchemeTypes.POUUsage), true);

            // Pins of the RS usage.
            var fbRsScheme = schemeChilds[0].FindChildByRefName("Parameters");
            dropTargetService = in1.GetService<DropTargetService>();
            // The "S" pin is dragged onto in1.
            args = new DragEventArgs { Data = new[] { fbRsScheme.Childs.Where(c => c.DisplayName == "S").FirstOrDefault() } };
            dropTargetService.OnDragOver(null, args);
            Assert.AreEqual(args.Commands.Count, 1);
            dropCommand = args.Commands.FirstOrDefault();
            dropCommand.Processor.ExecuteCommand(dropCommand.Command.CommandName, dropCommand.Parameter);
            // in1 gets one inbound InLink.
            Assert.AreEqual(in1.FollowLink(SchemeLinks.InLink, LinkDirection.Inbound).Count, 1);
            dropTargetService = in2.GetService<DropTargetService>();
            // Here the "R1" pin is dragged onto in2, the reverse of TestCase3804.
            args = new DragEventArgs { Data = new[] { fbRsScheme.Childs.Where(c => c.DisplayName == "R1").FirstOrDefault() } };
            dropTargetService.OnDragOver(null, args);
            Assert.AreEqual(args.Commands.Count, 1);
            dropCommand = args.Commands.FirstOrDefault();
            dropCommand.Processor.ExecuteCommand(dropCommand.Command.CommandName, dropCommand.Parameter);
            // The result is the same: one inbound InLink on in2.
            Assert.AreEqual(in2.FollowLink(SchemeLinks.InLink, LinkDirection.Inbound).Count, 1);

            dropTargetService = out1.GetService<DropTargetService>();
            // The "Q1" pin is dragged onto out1.
            args = new DragEventArgs { Data = new[] { fbRsScheme.Childs.Where(c => c.DisplayName == "Q1").FirstOrDefault() } };
            dropTargetService.OnDragOver(null, args);
            Assert.AreEqual(args.Commands.Count, 1);
            dropCommand = args.Commands.FirstOrDefault();
            dropCommand.Processor.ExecuteCommand(dropCommand.Command.CommandName, dropCommand.Parameter);
            // out1 gets one outbound OutLink.
            Assert.AreEqual(out1.FollowLink(SchemeLinks.OutLink, LinkDirection.Outbound).Count, 1);

            BaseCachedFormService formService = program.GetService<BaseCachedFormService>();
            // Compiles synchronously.
            formService.CompileSync(true);
            // The program must compile with no errors.
            Assert.AreEqual(0, formService.Errors.Count);

            // Releases the project.
            project.Dispose();
        }

        /// <summary>
        ///A test for 3822
        ///</summary>
        public void TestCase3822()
        {
        }

        /// <summary>
        /// Проверка размещения параметров внутренних пинов слева от блока
        ///A test for 3824
        ///</summary>
        public void TestCase3824()
        {
        }

        /// <summary>
        ///Проверка добавления параметра через меню из-под активного блока
        ///A test for 3823
        ///</summary>
        public void TestCase3823()
        {
        }

        /// <summary>
        ///A test for 3826
        ///</summary>
        public void TestCase3826()
        {
        }

        /// <summary>
        ///Добавление пина параметра (+для связей)
        ///A test for 5295
        ///</summary>
        public void TestCase5295()
        {
            // Adds a controller through the menu after including a library, then drags object
            // attributes onto the controller's built-in channels. It checks how the attribute's
            // read/write access changes the commands offered and which way the resulting links
            // point.
            var project = TestUtils.CreateProject(TestContext.TestDir, TestContext.TestName);
            // Despite its name, this variable holds SystemRoot itself; the controller is the child
            // that the menu command adds to it.
            var sysctrl = project.RootItem.FindChildByRefName("SystemRoot");

            // Подлючаем библиотеку ВВ OWEN
            var includedLibServ = project.RootItem.FindChildByRefName("LibraryRoot").GetService<IIncludedLibrariesService>();
            // Includes a library by name into LibraryRoot as a LibraryProject. The "Узел PLC100"
            // menu entry used below is looked up after this.
            includedLibServ.InsertLibrary("OWEN", SelbeLiaTypes.LibraryProject);           

            // Выбираем элемент в хранилище
            var selectionService = project.GetService<SelectionService>();
            // SystemRoot is selected before the editor is created.
            selectionService.AddToSelection(sysctrl);

            AppStatic.DisableConfigChange = true;
            // Static settings for the tree editor.
            AppStatic.Args = new[] {"/s", "MasterPLCDebug"};

            // The editor is built over the project root.
            var editor = (VisualInstance) TypesManager.Instance.GetVisualType("AlvaVio.Tree.Editor").CreateInstance(null, project.RootItem);
            // The tree item is built over SystemRoot, with the editor as its parent.
            var treeItem = (VisualInstance) TypesManager.Instance.GetVisualType("AlvaVio.Tree.CommonTreeItem").CreateInstance(editor, sysctrl);
            // The tree item's visual is the command element.
            var visualTreeItem = treeItem.VisualCreator.VisualElement as FrameworkElement;
            // The element's DataContext is the tree item.
            visualTreeItem.DataContext = treeItem;
            // Top-level "Добавить" entry.
            var addItem =
                treeItem.FindService<ContextMenuService>().GetContextMenu(editor, MenuSource.TreeItem, MenuSource.TreeItem).OfType<MenuItem>().FirstOrDefault(
                    c => GetContextMenuHeader(c) == "Добавить");
            // The "Узел PLC100" entry under "Добавить".
            var addItemContext = addItem.Items.OfType<MenuItem>().FirstOrDefault(c => GetContextMenuHeader(c) == "Узел PLC100");

            // Добавляем контроллер
            EditorCommandsPresenterService.ExecSelectedCommand(visualTreeItem, addItemContext.CommandParameter, null);
            // SystemRoot goes from 0 children to 1.
            Assert.AreEqual(sysctrl.Childs.Count, 1);

            var ctrlr = sysctrl.Childs[0];
            // The added child has the Controller type.
            Assert.AreEqual(ctrlr.ItemType, SelbeLiaTypes.Controller);

            //  ВВ которые еще не включены в шасси (нет информации о типе)
            var inbuiltDODN = ctrlr.FindChildByRefName("Встроенные каналы").FindChildByRefName("DI").FindChildByRefName("1");
            // The channels are reached by the path "Встроенные каналы", then "DI" or "DO", then
            // "1".
            var inbuiltDONN = ctrlr.FindChildByRefName("Встроенные каналы").FindChildByRefName("DO").FindChildByRefName("1");

            // Добавляем объект (получим его параметры)
            var root2 = project.RootItem.FindChildByRefName("ObjectRoot");
            // Object that owns the two attributes.
            var obj = root2.ManagementService.InsertChild(SelbeLiaTypes.Object);
            // Attribute whose access is changed before the drops.
            var attrRW = obj.ManagementService.InsertChild(SchemeTypes.Attribute);
            // Attribute dragged with no access property set.
            var attrR = obj.ManagementService.InsertChild(SchemeTypes.Attribute);

            // Добавляем входную ссылку
            selectionService.ClearSelection();
            // The selection is cleared and then set to the target channel before the drag.
            selectionService.AddToSelection(inbuiltDODN);
            // Drop target service of the DI channel.
            var dropTargetService = inbuiltDODN.GetService<DropTargetService>();
            // Arguments for dragging attrRW.
            var args = new DragEventArgs { Data = new[] { attrRW } };
            // RWAccessType is set after args is built but before OnDragOver runs.
            attrRW.SetProperty(SchemeProperties.RWAccessType, RWAccessTypes.ReadOnly);

            // OnDragOver reads the attribute's state at the time of the call.
            dropTargetService.OnDragOver(null, args);
            // With ReadOnly access the DI channel offers 2 commands.
            Assert.AreEqual(2, args.Commands.Count);

            // The same attribute is switched to Write access.
            attrRW.SetProperty(SchemeProperties.RWAccessType, RWAccessTypes.Write);
            // A new DragEventArgs is used so that this count comes from a new Commands list.
            args = new DragEventArgs { Data = new[] { attrRW } };
            dropTargetService.OnDragOver(null, args);
            // With Write access the same target offers 3 commands.
            Assert.AreEqual(3, args.Commands.Count);

            // The command is chosen by processor type, not by index. First throws
            // InvalidOperationException if no LinksManagementService command is present.
            var dropCommand = args.Commands.First(c => c.Processor is LinksManagementService);
            dropCommand.Processor.ExecuteCommand(dropCommand.Command.CommandName, dropCommand.Parameter);
            // The attribute gets one inbound ReadValue link.
            Assert.AreEqual(attrRW.FollowLink(SchemeLinks.ReadValue, LinkDirection.Inbound).Count, 1);
            // That link's source is the DI channel.
            Assert.AreEqual(attrRW.FollowLink(SchemeLinks.ReadValue, LinkDirection.Inbound).FirstOrDefault(), inbuiltDODN); // Правильная ссылка

            // Добавляем выходную ссылку
            selectionService.ClearSelection();
            // The selection is moved to the DO channel before the second drag.
            selectionService.AddToSelection(inbuiltDONN);
            // Drop target service of the DO channel.
            dropTargetService = inbuiltDONN.GetService<DropTargetService>();
            // Dragging attrR, whose RWAccessType was never set.
            args = new DragEventArgs { Data = new[] { attrR } };
            dropTargetService.OnDragOver(null, args);
            // attrR is offered 3 commands, the same count as the Write case above.
            Assert.AreEqual(3, args.Commands.Count);
            // The LinksManagementService command is picked again.
            dropCommand = args.Commands.First(c => c.Processor is LinksManagementService);
            dropCommand.Processor.ExecuteCommand(dropCommand.Command.CommandName, dropCommand.Parameter);
            // The attribute gets one outbound ReadValue link.
            Assert.AreEqual(attrR.FollowLink(SchemeLinks.ReadValue, LinkDirection.Outbound).Count, 1); // Одна исходящая ссылка
            // The link ends at the DO channel. With DI the attribute was the destination; with DO
            // it is the source.
            Assert.AreEqual(attrR.FollowLink(SchemeLinks.ReadValue, LinkDirection.Outbound).FirstOrDefault(), inbuiltDONN); // Правильная ссылка

            // Releases the project.
            project.Dispose();
        }

        /// <summary>
        ///Редактирование ссылки пина параметра
        ///A test for 5296
        ///</summary>
        [TestMethod()]
        public void TestCase5296()
        {
            // Links attributes of two objects by dragging one attribute onto another, both times
            // choosing the command at index 2.
            var project = TestUtils.CreateProject(TestContext.TestDir, TestContext.TestName);

            // Добавляем объект (получим его параметры)
            var root2 = project.RootItem.FindChildByRefName("ObjectRoot");
            // First object, owning attr and attr1.
            var obj = root2.ManagementService.InsertChild(SelbeLiaTypes.Object);
            // attr is the drop target in the first drag.
            var attr = obj.ManagementService.InsertChild(SchemeTypes.Attribute);
            // attr1 is the dragged item in the second drag.
            var attr1 = obj.ManagementService.InsertChild(SchemeTypes.Attribute);

            // Second object, owning attr2 and attr3.
            var obj2 = root2.ManagementService.InsertChild(SelbeLiaTypes.Object);
            // attr2 is the dragged item in the first drag.
            var attr2 = obj2.ManagementService.InsertChild(SchemeTypes.Attribute);
            // attr3 is the drop target in the second drag.
            var attr3 = obj2.ManagementService.InsertChild(SchemeTypes.Attribute);

            // Добавляем входную ссылку
            var dropTargetService = attr.GetService<DropTargetService>();
            // attr2 is dragged onto attr.
            var args = new DragEventArgs { Data = new[] { attr2 } };
            dropTargetService.OnDragOver(null, args);
            // Four commands are offered.
            Assert.AreEqual(4, args.Commands.Count);
            // The command at index 2 is taken by position, so the test depends on the order of the
            // list.
            var dropCommand = args.Commands[2];
            dropCommand.Processor.ExecuteCommand(dropCommand.Command.CommandName, dropCommand.Parameter);

            // Привели к структуре ссылки attr2 -> attr
            Assert.AreEqual(attr.FollowLink(SchemeLinks.ReadValue, LinkDirection.Inbound).Count, 1);
            // attr has one inbound ReadValue link from attr2, so the dragged item became the link
            // source.
            Assert.AreEqual(attr.FollowLink(SchemeLinks.ReadValue, LinkDirection.Inbound).FirstOrDefault(), attr2); // Правильная ссылка

            // Добавляем выходную ссылку
            dropTargetService = attr3.GetService<DropTargetService>();
            // attr1 is dragged onto attr3, with the objects' roles swapped.
            var args2 = new DragEventArgs { Data = new[] { attr1 } };
            dropTargetService.OnDragOver(null, args2);
            // Again four commands are offered.
            Assert.AreEqual(4, args2.Commands.Count);
            
            // Index 2 is used again.
            var dropCommand2 = args2.Commands[2];
            dropCommand2.Processor.ExecuteCommand(dropCommand2.Command.CommandName, dropCommand2.Parameter);

            // attr1 has one outbound ReadValue link.
            Assert.AreEqual(attr1.FollowLink(SchemeLinks.ReadValue, LinkDirection.Outbound).Count, 1); // Одна исходящая ссылка
            // That link ends at attr3. In both drags the command at index 2 linked the dragged
            // item to the target: attr2 to attr, then attr1 to attr3.
            Assert.AreEqual(attr1.FollowLink(SchemeLinks.ReadValue, LinkDirection.Outbound).FirstOrDefault(), attr3); // Правильная ссылка

            // Releases the project.
            project.Dispose();
        }


        /// <summary>
        ///Добавление нескольких однотипных параметров - считать пока не нужным исправлением (добавил в список целей, 21.02-2013)
        ///A test for 5305
        ///</summary>
        public void TestCase5305()
        {
        }

        /// <summary>
        ///Редактирование ссылок в архив.
        ///A test for 5310
        ///</summary>
        public void TestCase5310()
        {
        }
    }
}
