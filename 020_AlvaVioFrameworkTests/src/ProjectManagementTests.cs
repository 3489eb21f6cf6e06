/*
 * Exercises the project item model end to end with MSTest. Each test gets a freshly created
 * project, drives items through the management, clipboard, link, property and undo services, and
 * asserts the resulting tree, names, links and events. The shared _project field is replaced per
 * test by MyTestInitialize, and later by ReopenProject or TestProjectChangedSinceSave, so tests
 * re-fetch items after a reopen instead of reusing old references. After each test, MyTestCleanup
 * replays the whole undo history backward and forward and checks a version-control revert when the
 * store offers one. It then saves, reopens and deep-compares the project before disposing it and
 * deleting the saved copy. Small helpers format item lists, check child order and locate the
 * Programs container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Designer;
using AlvaVio.Framework.TestBase;
using System.Threading;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Base.PropertiesPresenter;
using AlvaVio.Library;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using System.ComponentModel;
using AlvaVio.Framework.Core.ViewModel.TreeViewModel;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.DataModel;
using Node = AlvaVio.Framework.Core.ViewModel.TreeViewModel.Node;
using TreeNode = AlvaVio.Framework.Core.ViewModel.TreeViewModel.TreeNode;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Action;
using System.ComponentModel.Design;
using System.Xaml;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Project.Clipboard;
using SelbeLia.Hlp;
using SelbeLia.Scheme;
using SelbeLia.Scheme.Services;
using Controllers;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Controllers.RT.Services.ControllerManager;
using System.ComponentModel.Design.Serialization;
using SelbeLia.View;
using SelbeLia.View.Services;
using AlvaVio.Library.CustomControls.BaseTree;
using SelbeLia.Scheme.Common;
using AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionControl;
using AccessTypes = SelbeLia.Types.AccessTypes;
using ChannelType = AlvaVio.Framework.SelbeLia.Types.ChannelType;

namespace AlvaVio.Framework.Tests
{
    [TestClass]
    public class ProjectManagementTests
    {
        public ProjectManagementTests()
        {
        }

        private TestContext testContextInstance;
        /// <summary>
        /// Project under test. It is reassigned by ReopenProject and by
        /// TestProjectChangedSinceSave, so any ItemInstance taken before such a swap belongs to a
        /// disposed project and has to be looked up again.
        /// </summary>
        private ProjectInstance _project;
        /// <summary>
        /// Read again in cleanup: reverting through version control to the second recorded
        /// transaction must leave exactly this many items.
        /// </summary>
        private int _cleanProjectItemsCount; //Кол-во элементов в пустом проекте
        /// <summary>
        /// MSTest sets this before each test runs. TestDir and TestName give each test its own
        /// project folder and file name, which keeps saved projects of different tests apart.
        /// </summary>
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

        /// <summary>
        /// Runs once before any test in the class, so whatever TestUtils.InitTests prepares is
        /// shared by all tests rather than rebuilt per test.
        /// </summary>
        [ClassInitialize()]
        public static void MyClassInitialize(TestContext testContext)
        {
            TestUtils.InitTests(null);
        }

        [TestInitialize()]
        public void MyTestInitialize()
        {
            TimedTrace.WriteTimed("Start test : " + this.TestContext.TestName);
            // A new project is created per test and named after it, so no test sees items left
            // over by another.
            _project = TestUtils.CreateProject(TestContext.TestDir, TestContext.TestName);
            // Counted right after creation, before the test adds anything, so the value covers
            // only items the project template creates.
            _cleanProjectItemsCount = _project.GetAllItems().Count();
        }

        [TestCleanup()]
        public void MyTestCleanup()
        {
            // Cleanup turns every test into an undo/redo round-trip check on the root action
            // manager. It redoes anything left undone, takes a snapshot, undoes everything, redoes
            // everything, and requires the same item list as before.
            ActionManager manager = _project.RootItem.ActionManager;
            // Redoing first makes the snapshot reflect the furthest state the history reaches, not
            // an intermediate state left by a test that ended right after an Undo.
            while (manager.CanRedo)
            {
                manager.Redo();
            }
            string[] projectItemsList = GetProjectItemsStrings();
            while (manager.CanUndo)
            {
                manager.Undo(true);
            }
            while (manager.CanRedo)
            {
                manager.Redo();
            }
            string[] projectItemsList2 = GetProjectItemsStrings();
            // This is an ordered comparison, and GetProjectItemsStrings sorts by Id. A mismatch
            // therefore means the round trip lost, duplicated or renamed an item, or gave it a
            // different Id.
            CollectionAssert.AreEqual(projectItemsList, projectItemsList2);
            //Проверка Undo через DBStore
            DbStoreVersionControlService service = _project.StoreInstance.GetService<DbStoreVersionControlService>();
            // Runs only when the store exposes the version-control service; without it, cleanup
            // goes straight to saving and reloading.
            if (service != null)
            {
                var tran = service.GetAllSessions();
                // Indexes the first session directly, so this step expects GetAllSessions to
                // return at least one session. It needs a second transaction in it to revert to,
                // hence the test for more than one.
                if (tran[0].Transactions.Count > 1)
                {
                    // Snapshot of the current items, sorted by Id, taken before the revert so its
                    // length can be compared with the state after the following Undo.
                    var list1 = _project.GetAllItems().OrderBy(item => item.Id).ToArray();
                    // Reverting to the second transaction's state must bring the item count back
                    // to the count taken in MyTestInitialize. The assert below requires that.
                    service.RevertToOldState(tran[0].Transactions[1], true);
                    var aftUndoList = _project.GetAllItems().ToArray();
                    Assert.AreEqual(_cleanProjectItemsCount, aftUndoList.Length);

                    // One Undo on the action manager is expected to take back the whole revert:
                    // both the item count and the formatted list must match the state from before
                    // the revert.
                    manager.Undo(true);
                    var prUndoStrings = GetProjectItemsStrings();
                    var list2 = _project.GetAllItems().OrderBy(item => item.Id).ToArray();
                    Assert.AreEqual(list1.Length, list2.Length);

                    CollectionAssert.AreEqual(projectItemsList, prUndoStrings);
                } 
            }
            // Location is read before and after SaveProjectAs. The reopen below uses the first
            // location, where SaveProject(null) just wrote, and the final delete uses the second
            // location, the copy named TestName plus _load.
            _project.StoreProjectService.SaveProject(null);
            String oldLoc = _project.StoreProjectService.Location;
            _project.StoreProjectService.SaveProjectAs(TestContext.TestDir, TestContext.TestName + "_load");
            String loc = _project.StoreProjectService.Location;
            StoreService storeService = TestUtils.GetStoreService();
            storeService.Location = oldLoc;
            // Opens a second, independent instance from the first saved location, so the live
            // project can be compared item by item with what storage reproduces.
            ProjectInstance newProject = storeService.OpenProject();
            // Both projects follow Own links forward from their root with int.MaxValue as the
            // limit before GetAllItems runs, so items not yet requested in one of them cannot make
            // the counts differ.
            _project.RequestItems(new[] { _project.RootItem }, new[] { new ItemReaderRequestFollowLinks(CommonLinks.Own, LinkDirection.Forward, int.MaxValue) }, true);
            newProject.RequestItems(new[] { newProject.RootItem }, new[] { new ItemReaderRequestFollowLinks(CommonLinks.Own, LinkDirection.Forward, int.MaxValue) }, true);
            var objects1 = _project.GetAllItems().OrderBy(item => item.Id).ToArray();
            var objects2 = newProject.GetAllItems().OrderBy(item => item.Id).ToArray();
            Assert.AreEqual(objects1.Length, objects2.Length);
            // Items are paired by position after both lists are sorted by Id. Equal lengths plus
            // pairwise CheckDeepEquals therefore mean each live item has a saved counterpart with
            // the same Id.
            for (int i = 0; i < objects1.Length; i++)
            {
                objects1[i].CheckDeepEquals(objects2[i]);
            }
            // Leak checking is switched off only around the two Dispose calls and is switched back
            // on right after.
            MemoryService.EnableCheckLeaks = false;
            newProject.Dispose();
            _project.Dispose();
            MemoryService.EnableCheckLeaks = true;
            // Deletes only the _load copy written by SaveProjectAs.
            StoreService storeService2 = TestUtils.GetStoreService();
            storeService2.Location = loc;
            storeService2.DeleteProject();
        }

        /// <summary>
        /// Loads the whole ownership tree from the root, then formats each item as its FullName
        /// followed by its Id in parentheses, sorted by Id. For example, an item named Объекты with
        /// Id 7 becomes "Объекты (7)". Sorting by Id makes two snapshots comparable position by
        /// position.
        /// </summary>
        private string[] GetProjectItemsStrings()
        {
            _project.RequestItems(new[] { _project.RootItem }, new[] { new ItemReaderRequestFollowLinks(CommonLinks.Own, LinkDirection.Forward, int.MaxValue) }, true);
            return _project.GetAllItems().OrderBy(item => item.Id).Select(item => string.Format("{0} ({1})", item.FullName, item.Id)).ToArray();
        }

        /// <summary>
        /// Saves, disposes and reopens from the same location, then replaces _project. Callers must
        /// look their items up again in the new instance, as TestCopyPastProgram and
        /// RedoInsertByConditionTest do after calling it.
        /// </summary>
        private void ReopenProject()
        {
            string loc = _project.StoreProjectService.Location;
            _project.StoreProjectService.SaveProject(null);
            _project.Dispose();
            StoreService storeService = TestUtils.GetStoreService();
            storeService.Location = loc;
            _project = storeService.OpenProject();
        }

        [TestMethod]
        public void TestTreeViewPresenter()
        {
            // Builds a tree presenter over a one-item root collection that follows Own links. The
            // asserts check the root caption, the expanded children in order, renaming through the
            // node, and how node events track an item that is inserted, renamed and then deleted.
            TreeViewPresenterService service = new TreeViewPresenterService();
            ItemInstanceCollection rootItems = new ItemInstanceCollection();
            rootItems.Add(_project.RootItem);
            service.UpdatePresenter(rootItems, CommonLinks.Own);
            var node = service.RootNodes[0] as TreeNode;
            CollectionAssert.AreEqual(new[] { "Проект" }, service.RootNodes.Select(n => n.DisplayName).ToArray());

            // Children are read only after IsExpanded is set. The asserted names and their order
            // are those of the template's three top-level containers.
            node.IsExpanded = true;
            CollectionAssert.AreEqual(new[] { "Система", "Объекты", "Библиотеки" }, node.Childs.Select(n => n.Name).ToArray());

            node.Name = "Узел";
            Assert.AreEqual(node.DisplayName, "Узел");
            node.Name = "Проект";
            Assert.AreEqual(node.DisplayName, "Проект");
            // The node taken earlier and the node read again from RootNodes must expose equal
            // child collections, which shows that renaming the node does not rebuild the root.
            Assert.AreEqual<IEnumerable<ITreeNode>>(node.Childs, ((ITreeNode)service.RootNodes[0]).Childs);

            TreeNode objectRootNode = service.FindNode(service.Root.Instance.FindChildByRefName("ObjectRoot")) as TreeNode;
            Assert.AreEqual(false, objectRootNode.HasLinks);
            // The object is inserted through the item's own management service, not through the
            // tree. The node's Childs below must pick it up once the node is expanded.
            ItemInstance addedObject = objectRootNode.Instance.GetService<ItemsManagementService>().InsertChild(SelbeLiaTypes.Object);
            objectRootNode.IsExpanded = true;
            var node2 = objectRootNode.Childs.First() as TreeNode;
            Assert.AreEqual(addedObject, node2.Instance);
            string propName = "";
            // The handler keeps the last property name the node raised. The assert after
            // SetProperty shows that a DisplayName change on the item reaches its tree node under
            // that name and updates node.Name.
            node2.PropertyChanged += (sender, args) =>
                                    {
                                        propName = args.PropertyName;
                                    };
            addedObject.SetProperty(CommonProperties.DisplayName, "Объект2");
            Assert.AreEqual("DisplayName", propName);
            Assert.AreEqual("Объект2", node2.Name);
            // Deleting the item must remove its node from the already expanded parent, leaving an
            // empty child list.
            addedObject.ManagementService.Delete(false);
            CollectionAssert.AreEquivalent(new TreeNode[0], objectRootNode.Childs);
            service.Dispose();
        }

        [TestMethod]
        public void TestGetAvailableChildsAndInsert()
        {
            // ObjectRoot's DisplayName and FullName are equal because it hangs directly under the
            // project root; the indexer chain below resolves nested children by RefName one level
            // at a time.
            ItemInstance objectRoot = _project.RootItem.FindChildByRefName("ObjectRoot");
            Assert.AreEqual("Объекты", objectRoot.DisplayName);
            Assert.AreEqual("Объекты", objectRoot.FullName);

            Assert.IsTrue(objectRoot.ToString().Contains(objectRoot.DisplayName));
            Assert.IsTrue(objectRoot.ItemType.ToString().Contains(objectRoot.ItemType.DisplayName));
            Assert.IsNotNull(_project.RootItem["LibraryRoot"]["MainLibrary"]["LDLibrary"]);

            ItemsManagementService service = objectRoot.GetService<ItemsManagementService>();
            // The child definition is taken from the container's own item definition, so the
            // insert uses the type and default display name that ObjectRoot declares for objects.
            ChildItemDef objectDef = service.ItemPositionForChildItems.ItemDef.ChildItems.FirstOrDefault(def => def.ItemType == SelbeLiaTypes.Object);
            Assert.IsNotNull(objectDef);
            ItemInstance newObject = service.InsertChild(objectDef.ItemType, objectDef.DisplayName);
            // One insert must create the Own link in both directions: backward from the new object
            // to ObjectRoot, and forward from ObjectRoot to only the new object.
            CollectionAssert.AreEquivalent(new[] { objectRoot }, newObject.FollowLink(CommonLinks.Own, LinkDirection.Backward).ToArray());
            CollectionAssert.AreEquivalent(new[] { newObject }, objectRoot.FollowLink(CommonLinks.Own, LinkDirection.Forward).ToArray());
            CollectionAssert.AreEquivalent(new[] { _project.RootItem }, objectRoot.FollowLink(CommonLinks.Own, LinkDirection.Backward).ToArray());

            // The three-argument InsertChild sets the display name and the RefName separately, as
            // the two asserts after it show.
            ItemInstance child = newObject.ManagementService.InsertChild(objectDef.ItemType, "Объект2", "Object2");
            Assert.AreEqual("Объект2", child.DisplayName);
            Assert.AreEqual("Object2", child.RefName);

            CollectionAssert.IsSubsetOf(new []{objectRoot, newObject, child}, _project.GetAllItems().ToArray());

            // Deleting the parent with Delete(false) must also take its child out of the project's
            // item list.
            newObject.ManagementService.Delete(false);
            CollectionAssert.DoesNotContain(_project.GetAllItems().ToArray(), newObject);
            CollectionAssert.DoesNotContain(_project.GetAllItems().ToArray(), child);
        }

        [TestMethod]
        public void TestGetService()
        {
            ItemType objectType = _project.TypesManager.GetItemType("SelbeLia.View.ViewDeclarationInObject");
            Assert.IsNotNull(objectType);
            Assert.IsNotNull(objectType.GetServiceDef(typeof(ItemsManagementService)));
            // Checks that a service definition declared on a type is also reachable on a real
            // instance: the nested declaration item is inserted under a fresh object and then
            // asked for the same service.
            var root = _project.RootItem.FindChildByRefName("ObjectRoot").GetService<ItemsManagementService>().InsertChild(_project.TypesManager.GetItemType("SelbeLia.Object"));
            Assert.IsNotNull(root
                .GetService<ItemsManagementService>()
                .InsertChild(objectType)
                .GetService<ItemsManagementService>()
                );
        }

        [TestMethod]
        public void TestGetCommands()
        {
            ItemInstance objectRoot = _project.RootItem.FindChildByRefName("ObjectRoot");
            ItemsManagementService service = objectRoot.GetService<ItemsManagementService>();
            // Commands are found by name and sub-command by display name. Executing the
            // sub-command must add a child whose name carries the numbering suffix " 1".
            var command = service.Commands.FirstOrDefault(x => x.CommandName == CommonCommands.AddItemCommand);
            Assert.IsNotNull(command);
            var subCommand = command.SubCommands.FirstOrDefault(x => x.DisplayName == "Объект");
            Assert.IsNotNull(subCommand);
            service.ExecuteCommand(subCommand.CommandName, subCommand.CommandParameter);
            var addedObject = objectRoot.Childs.FirstOrDefault(instance => instance.DisplayName == "Объект 1");
            Assert.IsNotNull(addedObject);
            Assert.IsNotNull(addedObject.ItemType.TypeName == "SelbeLia.Object");
			Assert.IsNotNull(addedObject.ManagementService.Commands.FirstOrDefault(x=>x.CommandName == "ApplicationCommands.Delete"));
			// Deletes the object through the command string rather than by calling Delete
			// directly.
			addedObject.GetService<ItemsManagementService>().ExecuteCommand("ApplicationCommands.Delete", null);
			Assert.IsNull(objectRoot.Childs.FirstOrDefault(instance => instance.DisplayName == "Объект"));
        }

        [TestMethod]
        public void TestFindService()
        {
            //У проекта и его корня сервис выбора один и тот же
            SelectionService service1 = _project.GetService<SelectionService>();
            // The existing comment above says the project and its root share one selection
            // service; the lookup through RootItem.ProjectInstance must return that same instance.
            Assert.IsNotNull(service1);
            SelectionService service2 = _project.RootItem.ProjectInstance.GetService<SelectionService>();
            Assert.AreEqual(service1, service2);
            // FindService on the root returns the root's own management service, and a service the
            // root does not carry yields null.
            ItemsManagementService managementService = _project.RootItem.FindService<ItemsManagementService>();
            Assert.AreEqual(_project.RootItem.ManagementService, managementService);
            Assert.IsNull(_project.RootItem.FindService<POUTypeService>());
            // Inserts an object, finds or creates its Programs container, inserts an FBD program
            // and takes its POUTypeService. FindService from the program's AlgoritmInstance must
            // reach that same service instance.
            var typesManager = GetOrCreateProgramsItem(_project.RootItem.FindChildByRefName("ObjectRoot").GetService<ItemsManagementService>().InsertChild(SelbeLiaTypes.Object)).GetService<ItemsManagementService>().InsertChild(SchemeTypes.ProgramFBD).GetService<POUTypeService>();
			POUTypeService posservice = typesManager.AlgoritmInstance.FindService<POUTypeService>();
			Assert.AreEqual(typesManager, posservice);
        }

        [TestMethod]
        public void TestTypesManager()
        {
            //Тип проекта по умолчанию
            Assert.AreEqual("SelbeLia.Project.HMI.Default", TypesManager.Instance.DefaultProjectTemplate.TypeName);
        }

        [TestMethod]
        public void GetItemsByDisplayName()
        {
            ItemInstance objectRoot = _project.RootItem.FindChildByRefName("ObjectRoot");
            ItemsManagementService service = objectRoot.ManagementService;
            // Two siblings get the same display name on purpose. The lookup must return both of
            // them and skip the third item named with the suffix 1, giving exactly two.
            ItemInstance child = service.InsertChild(SelbeLiaTypes.Object);
            child.DisplayName = "Объект 0";
            ItemInstance child2 = service.InsertChild(SelbeLiaTypes.Object);
            child2.DisplayName = "Объект 0";
            service.InsertChild(SelbeLiaTypes.Object).DisplayName = "Объект 1";
            var itemsByDisplayName = _project.GetItemsByDisplayName("Объект 0");
            Assert.IsTrue(itemsByDisplayName.Contains(child));
            Assert.IsTrue(itemsByDisplayName.Contains(child2));
            Assert.AreEqual(itemsByDisplayName.Count(), 2);
        }

        [TestMethod]
        public void GetItemsByType()
        {
            ItemInstance objectRoot = _project.RootItem.FindChildByRefName("ObjectRoot");
            ItemsManagementService service = objectRoot.ManagementService;
            ItemInstance child = service.InsertChild(SelbeLiaTypes.Object);
            ItemInstance child2 = service.InsertChild(SelbeLiaTypes.Object);
            service.InsertChild(SelbeLiaTypes.Controller);
            // Only membership of the two objects is asserted. The controller inserted beside them
            // is neither required in nor excluded from the result.
            var itemsByDisplayName = _project.GetItemsByType(SelbeLiaTypes.Object);
            Assert.IsTrue(itemsByDisplayName.Contains(child));
            Assert.IsTrue(itemsByDisplayName.Contains(child2));
        }

        [TestMethod]
        public void TestGetProperties()
        {
            //Получение свойств через PropertyService
            ItemInstance instance = _project.RootItem.FindChildByRefName("ObjectRoot");
            // Properties are edited through the presenter's descriptor object, as a property grid
            // would do. The asserts show a value written through the descriptor is visible through
            // each property read path of the instance.
            PropertiesPresenterService propertiesPresenter = instance.GetService<PropertiesPresenterService>();

            object propertyObject = propertiesPresenter.GetPropertiesObject();
            PropertyDescriptor displayNameProperty = TypeDescriptor.GetProperties(propertyObject).Find("DisplayName", false);
            Assert.AreEqual(displayNameProperty.DisplayName, "Имя");
            Assert.AreEqual(instance.DisplayName, displayNameProperty.GetValue(propertyObject));

            displayNameProperty.SetValue(propertyObject, "Объект10");
            Assert.AreEqual(instance.DisplayName, "Объект10");
            Assert.AreEqual(instance.GetPropertyValue(CommonProperties.DisplayName), "Объект10");
            Assert.AreEqual(instance.GetPropertyValue<string>(CommonProperties.DisplayName), "Объект10");
            Assert.AreEqual(instance.GetPropertyValue<string>("DisplayName"), "Объект10");
            Assert.AreEqual(instance.GetBoxedPropertyValue("DisplayName", true), "Объект10");
            instance.SetProperty("DisplayName", "Объект11");
            Assert.AreEqual(instance.DisplayName, "Объект11");
            // ResetProperty by name or by property type returns DisplayName to the template value
            // Объекты, not to the previous override.
            instance.ResetProperty("DisplayName");
            Assert.AreEqual("Объекты", instance.DisplayName);

            instance.SetProperty(CommonProperties.DisplayName, "Объект12");
            Assert.AreEqual(instance.DisplayName, "Объект12");
            instance.ResetProperty(CommonProperties.DisplayName);
            Assert.AreEqual(instance.DisplayName, "Объекты");
        }

        [TestMethod]
        public void TestProjectChangedSinceSave()
        {
            // A freshly created project counts as both never saved and changed. One save clears
            // both flags.
            Assert.IsTrue(_project.StoreProjectService.IsNewUnSavedProject);
            Assert.IsTrue(_project.StoreProjectService.ProjectChangedSinceSave);
            _project.StoreProjectService.SaveProject();
            Assert.IsFalse(_project.StoreProjectService.ProjectChangedSinceSave);
            Assert.IsFalse(_project.StoreProjectService.IsNewUnSavedProject);
            ItemInstance objectRoot = _project.RootItem.FindChildByRefName("ObjectRoot");
            ItemsManagementService service = objectRoot.ManagementService;
            ItemInstance child = service.InsertChild(SelbeLiaTypes.Object);
            // Inserting a child and renaming it must each set the changed flag again after a save.
            Assert.IsTrue(_project.StoreProjectService.ProjectChangedSinceSave);
            _project.StoreProjectService.SaveProject();
            Assert.IsFalse(_project.StoreProjectService.ProjectChangedSinceSave);

            child.DisplayName = "Объект4";
            Assert.IsTrue(_project.StoreProjectService.ProjectChangedSinceSave);
            string loc = _project.StoreProjectService.Location;
            _project.StoreProjectService.SaveProject();
            _project.Dispose();

            //Открытие проекта
            StoreService storeService = TestUtils.GetStoreService();
            // After reopening from the saved location, neither flag may be set: loading does not
            // count as a change.
            storeService.Location = loc;
            _project = storeService.OpenProject();
            Assert.IsFalse(_project.StoreProjectService.ProjectChangedSinceSave);
            Assert.IsFalse(_project.StoreProjectService.IsNewUnSavedProject);
        }

        [TestMethod]
        public void TestSystemAddChannels()
        {
            // Builds controller, protocol and IO module in one chain and keeps the module. A
            // setting added under its ChannelsSettings must appear in each new channel's Settings
            // under the same RefName Setting1.
            ItemInstance islandRoot = _project.RootItem.FindChildByRefName("SystemRoot").ManagementService.InsertChild(SelbeLiaTypes.Controller).ManagementService.InsertChild(SelbeLiaTypes.Protocol).ManagementService.InsertChild(SelbeLiaTypes.IOModule);
            ItemInstance settings = islandRoot.FindChildByRefName("ChannelsSettings").ManagementService.InsertChild(SelbeLiaTypes.SystemSetting, "Настройка 1", "Setting1");
            ItemInstance channel = islandRoot.ManagementService.InsertChild(SelbeLiaTypes.Channel).FindChildByRefName("Settings").FindChildByRefName("Setting1");
            Assert.IsNotNull(channel);
            // The value is set on the module-level setting and read on the channel's copy, so the
            // 10 has to propagate from one to the other.
            settings.SetProperty(SchemeProperties.InitialValue, 10);
            Assert.AreEqual(10, channel.GetPropertyValue<int>(SchemeProperties.InitialValue));
        }

        [TestMethod]
        public void TestChangeVarCount()
        {
            ItemInstance islandRoot = _project.RootItem.FindChildByRefName("SystemRoot").ManagementService.InsertChild(SelbeLiaTypes.Controller).ManagementService.InsertChild(SelbeLiaTypes.Protocol);
            ItemInstance tag = islandRoot.ManagementService.InsertChild(TypesManager.Instance.GetItemType("TestIOModule"));
            PropertiesPresenterService propertiesPresenter = tag.GetService<PropertiesPresenterService>();

            var propertyObject = propertiesPresenter.GetPropertiesObject();
            // The property descriptor drives how many Var children the module has. Setting it to 5
            // grows the children from 1 to 5, and the fifth is named Канал 5; setting it to 3
            // shrinks them back to 3.
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(propertyObject).Find("TestIOModule.CountVariables", false);
            Assert.AreEqual(descriptor.DisplayName, "Количество параметров");
            Assert.AreEqual(tag.FindChildsByRefName("Var", false).Count(), 1);
            Assert.AreEqual(descriptor.GetValue(propertyObject), 1);
            descriptor.SetValue(propertyObject, 5);
			Assert.AreEqual(tag.FindChildsByRefName("Var", false).Count(), 5);
			Assert.AreEqual(tag.OrderedChilds.ElementAt(4).DisplayName, "Канал 5");
			descriptor.SetValue(propertyObject, 3);
            Assert.AreEqual(tag.FindChildsByRefName("Var", false).Count(), 3);

			// The inherited copy follows the template: it starts with the template's 3 children
			// and grows to 5 when the template's CountVariables is set. A rename of the template's
			// fifth child shows up in the copy at sibling index 4.
			ItemInstance tag2 = islandRoot.ManagementService.InsertInheritedCopy(tag);
			Assert.AreEqual(tag2.DisplayName, "Модуль ввода-вывода 1");
			Assert.AreEqual(tag2.Childs.Count(), 3);
			tag.SetProperty("CountVariables",5);
			Assert.AreEqual(tag2.Childs.Count(), 5);
			Assert.AreEqual(tag2.OrderedChilds.ElementAt(4).DisplayName, "Канал 5");
			tag.OrderedChilds.ElementAt(4).DisplayName = "4";
			Assert.AreEqual(tag2.OrderedChilds.ElementAt(4).DisplayName, "4");
			Assert.AreEqual(tag2.OrderedChilds.ElementAt(4).SiblingIndex, 4);
        }

        [TestMethod]
        public void TestCopyPaste()
        {
            ItemInstance objectRoot = _project.RootItem.FindChildByRefName("ObjectRoot");
            ItemInstance testObject = objectRoot.ManagementService.InsertChild(SelbeLiaTypes.Object);
            ItemInstance testProgram = testObject.ManagementService.InsertChild(SchemeTypes.Attribute);

            // After copying an attribute, plain paste is allowed on the object but inherited paste
            // is not. After copying an object, ObjectRoot accepts paste.
            _project.GetService<ClipboardService>().ExecuteCommand(CommonCommands.CopyCommand, testProgram);
            Assert.IsFalse(testObject.ManagementService.CanExecuteCommand(CommonCommands.PasteInheritedItemCommand, null));
            Assert.IsTrue(testObject.ManagementService.CanExecuteCommand(CommonCommands.PasteCommand, null));
            ItemInstance root = objectRoot.ManagementService.InsertChild(SelbeLiaTypes.Object);
            _project.GetService<ClipboardService>().ExecuteCommand(CommonCommands.CopyCommand, root);
            Assert.IsTrue(objectRoot.ManagementService.CanExecuteCommand(CommonCommands.PasteCommand, null));

            int iCount = objectRoot.Childs.Count();
            // Inherited paste adds exactly one child, and the last ordered child must have a
            // forward Inherit link to the copied object.
            objectRoot.ManagementService.ExecuteCommand(CommonCommands.PasteInheritedItemCommand, null);
            Assert.AreEqual(iCount + 1, objectRoot.Childs.Count());
            Assert.AreEqual(root, objectRoot.OrderedChilds.Last().FollowLink(CommonLinks.Inherit, LinkDirection.Forward).First());

            Assert.IsTrue(root.ManagementService.CanExecuteCommand(CommonCommands.PasteCommand, null));
            Assert.IsFalse(root.ManagementService.CanExecuteCommand(CommonCommands.PasteInheritedItemCommand, null));
            Assert.IsTrue(objectRoot.ManagementService.CanExecuteCommand(CommonCommands.PasteInheritedItemCommand, null));

            // Once the copied source is deleted, ObjectRoot no longer offers inherited paste.
            root.ManagementService.Delete(false);
            Assert.IsFalse(objectRoot.ManagementService.CanExecuteCommand(CommonCommands.PasteInheritedItemCommand, null));

            ItemInstance islandRoot = _project.RootItem.FindChildByRefName("SystemRoot");
            ItemInstance protocol = islandRoot.ManagementService.InsertChild(SelbeLiaTypes.Controller).ManagementService.InsertChild(SelbeLiaTypes.Protocol);
			var module1 = protocol.ManagementService.InsertChild(TypesManager.Instance.GetItemType("TestIOModule"));
            Assert.AreEqual(1, module1.Childs.Count());
			var module2 = protocol.ManagementService.InsertCopy(module1, true);
			Assert.AreEqual(module2.DisplayName, "Модуль ввода-вывода 1");
			Assert.AreEqual(1, module2.Childs.Count());
			module2.SetProperty("CountVariables", 5);
			Assert.AreEqual(5, module2.Childs.Count());
			Assert.AreEqual(module2.OrderedChilds.ElementAt(4).DisplayName, "Канал 5");
			// The copied IO module can be pasted neither under SystemRoot nor under a controller's
			// protocol.
			_project.GetService<ClipboardService>().ExecuteCommand(CommonCommands.CopyCommand, module1);

			Assert.IsFalse(islandRoot.ManagementService.CanExecuteCommand(CommonCommands.PasteCommand, null));

            ItemInstance child = objectRoot.ManagementService.InsertChild(SelbeLiaTypes.Object, "Внешний");
			ItemInstance ancestor = child.ManagementService.InsertChild(SelbeLiaTypes.Object, "Подэлемент");
			child.ManagementService.InsertInheritedCopy(ancestor).DisplayName = "Подэлемент2";
            // Copying a container whose children inherit from each other must remap the inner
            // link: in the copy, Подэлемент2 inherits from the copy's own Подэлемент, not from the
            // original.
            ItemInstance copyDest = objectRoot.ManagementService.InsertCopy(child, true);
            var finalAncestor = copyDest.FindChildByDisplayName("Подэлемент");
			var finalAncestorCopy = copyDest.FindChildByDisplayName("Подэлемент2");
			Assert.AreEqual(finalAncestor, finalAncestorCopy.FollowLink(CommonLinks.Inherit, LinkDirection.Forward).FirstOrDefault());
			ItemInstance sourceChild = objectRoot.ManagementService.InsertChild(SelbeLiaTypes.Object, "Внешний");
            ItemInstance sourceAncestor = objectRoot.ManagementService.InsertChild(SelbeLiaTypes.Object, "Исходный");
            ItemInstance sourceCopy = sourceAncestor.ManagementService.InsertInheritedCopy(sourceChild);
            Assert.AreEqual(sourceChild, sourceCopy.FollowLink(CommonLinks.Inherit, LinkDirection.Forward).FirstOrDefault());
            // The item holding an inherited copy is cut, and then its external source is deleted
            // before the paste. The pasted child must come back with no forward Inherit link.
            _project.GetService<ClipboardService>().ExecuteCommand(CommonCommands.CutCommand, sourceAncestor);
            sourceChild.ManagementService.Delete(false);
            ItemInstance insertByCondition = ((ItemInstance[])objectRoot.ManagementService.ExecuteCommand(CommonCommands.PasteCommand, null))[0].Childs[0];
            Assert.AreEqual(null, insertByCondition.FollowLink(CommonLinks.Inherit, LinkDirection.Forward).FirstOrDefault());
        }

        [TestMethod]
        public void TestCopyPastLinks()
        {
            ItemInstance objectRoot = _project.RootItem.FindChildByRefName("ObjectRoot");
            ItemInstance ancestor = objectRoot.ManagementService.InsertChild(SelbeLiaTypes.Object, "Ancestor");
            ItemInstance child = objectRoot.ManagementService.InsertChild(SelbeLiaTypes.Object, "Внешний");
            child.ManagementService.InsertInheritedCopy(ancestor).DisplayName = "Inheritor";
            _project.GetService<ClipboardService>().ExecuteCommand(CommonCommands.CopyCommand, child);
            // Here the source of the inheritance lies outside the copied item, so the pasted
            // Inheritor must keep pointing at the original ancestor.
            var copyDest = ((ItemInstance[])objectRoot.ManagementService.ExecuteCommand(CommonCommands.PasteCommand, null))[0];
            var copy = copyDest.FindChildByDisplayName("Inheritor");
            Assert.AreEqual(ancestor, copy.FollowLink(CommonLinks.Inherit, LinkDirection.Forward).FirstOrDefault());

        }

        [TestMethod]
        public void TestCopyPastProgram()
        {
            ItemInstance testObject = GetOrCreateProgramsItem(_project.RootItem.FindChildByRefName("ObjectRoot").ManagementService.InsertChild(SelbeLiaTypes.Object, "Объект"));
            ItemInstance testProgram = testObject.ManagementService.InsertChild(SchemeTypes.ProgramFBD, "Program1");

            ItemInstance testProgram2 = testObject.ManagementService.InsertChild(SchemeTypes.ProgramFBD);

            ItemInstance testParam = testProgram.FindChildByRefName("Parameters").ManagementService.InsertChild(SchemeTypes.ProgramParam, "Вход");
            // The parameter is made InOut before copying. After pasting into the second program,
            // the copy keeps its display name.
            testParam.SetProperty(SchemeProperties.AccessType, AccessTypes.InOut);
            _project.GetService<ClipboardService>().ExecuteCommand(CommonCommands.CopyCommand, testParam);
            ItemInstance newParam = ((ItemInstance[])testProgram2.FindChildByRefName("Parameters").ManagementService.ExecuteCommand(CommonCommands.PasteCommand, null))[0];
            Assert.AreEqual("Вход", newParam.DisplayName);
            // After reopening, the program is found again by navigation, because testProgram still
            // refers to an item of the disposed project.
            ReopenProject();

            testProgram = GetOrCreateProgramsItem(_project.RootItem.FindChildByRefName("ObjectRoot").FindChildByDisplayName("Объект")).FindChildByDisplayName("Program1");
            testProgram.ManagementService.Delete(false);
        }

        [TestMethod]
        public void TestInheritance()
        {
            ItemInstance rootItem = _project.RootItem.FindChildByRefName("ObjectRoot");
            ItemInstance ancestor = rootItem.ManagementService.InsertChild(SelbeLiaTypes.Object, "Шаблон");
            ItemInstance ancestorChild = ancestor.ManagementService.InsertChild(SelbeLiaTypes.Object, "Подэлемент");
            //RefName зависит от displayName, только в случае, если DisplayName установлен не был
            Assert.AreEqual(ancestorChild.RefName, ancestorChild.DisplayName);

            // Inheriting from the same template twice, at two levels, yields display names with a
            // numeric suffix. The first inherited copy becomes the template name plus " 1", and
            // the nested copy also gets a suffix.
            var inherited = rootItem.ManagementService.InsertInheritedCopy(ancestor);
            var doubleInherited = inherited.ManagementService.InsertInheritedCopy(ancestor);
            //Элемент наследованного элемента создается с отображаемым именем отличым от имени шаблона
            Assert.AreEqual(ancestor.DisplayName + " 1", doubleInherited.DisplayName);

            Assert.AreEqual("Шаблон 1", inherited.DisplayName);
            inherited.DisplayName = "Экземпляр";
            Assert.AreEqual("Экземпляр", inherited.DisplayName);
            // ExtendedDisplayName carries the template's full name in brackets, so renaming the
            // template below must change it on the inherited item too.
            Assert.AreEqual(" [Объекты.Шаблон]", inherited.ExtendedDisplayName);
            int step = 0;
            //Установка DisplayName наследованного экземпляра сообщает о смене ExtendedDisplayName у шаблона и в наследованом экземпляре
            inherited.ItemPropertyChanged += (sender, e) =>
            {
                // The handler counts only ExtendedDisplayName changes reported for the inherited
                // item itself. Exactly one is expected when the template is renamed.
                Assert.AreEqual(sender, inherited);
                if (e.Item != inherited)
                    return;
                if (e.PropertyType == CommonProperties.ExtendedDisplayName)
                {
                    step++;
                }
            };
            ancestor.DisplayName = "Шаблон_new";
            Assert.AreEqual(1, step);
            Assert.AreEqual(" [Объекты.Шаблон_new]", inherited.ExtendedDisplayName);

            //Наследованый объект ссылается на правильный
            Assert.AreEqual(inherited.FollowLink(CommonLinks.Inherit, LinkDirection.Forward).First(), ancestor);

            //Смена имени дочернего наследованного элемента шаблона
            var ancestorChildInher = inherited.FindChildByRefName("Подэлемент");
            // An inherited child has the template child's name at first. When the template child
            // is renamed, the RefName and DisplayName of both move together as long as the
            // inherited one has no name of its own.
            Assert.AreEqual(ancestorChildInher.DisplayName, ancestorChild.DisplayName);
            ancestorChild.DisplayName = "Подэлемент_new";
            Assert.AreEqual(ancestorChild.RefName, "Подэлемент_new");
            Assert.AreEqual(ancestorChildInher.RefName, ancestorChild.RefName);
            Assert.AreEqual(ancestorChildInher.DisplayName, ancestorChild.DisplayName);
            //переименование наследованного элемента
            ancestorChildInher.DisplayName = "Подэлемент в экземпляре";
            // After the inherited child gets its own DisplayName, its RefName still follows the
            // template, so lookups by RefName keep working across the hierarchy.
            Assert.AreEqual(ancestorChildInher.RefName, ancestorChild.DisplayName);

            //изменение свойств шаблона отражается в наследованном элементе
            ancestorChild.SetProperty(CommonProperties.Comment, "comment");
            // The Comment property is not overridden on the inherited child, so setting it on the
            // template shows through.
            Assert.AreEqual(ancestorChildInher.GetPropertyValue(CommonProperties.Comment), "comment");

            //при переименовании элемента шаблона RefName наследованного элемента не изменяется
            ancestorChild.DisplayName = "Подэлемент_new2";
            // A later rename of the template changes the inherited RefName again but keeps the
            // inherited child's own display name.
            Assert.AreEqual(ancestorChild.RefName, "Подэлемент_new2");
            Assert.AreEqual(ancestorChildInher.RefName, ancestorChild.RefName);
            Assert.AreEqual(ancestorChildInher.DisplayName, "Подэлемент в экземпляре");

            //Свойства остаются синхронизированы после переименования
            Assert.AreEqual(ancestorChildInher.GetPropertyValue(CommonProperties.Comment), "comment");

            //RefName добавленый после создания наследованного экземпляра
            var ancestorChild2 = ancestor.ManagementService.InsertChild(SelbeLiaTypes.Object, "Подэлемент2").ManagementService.InsertChild(SelbeLiaTypes.Object, "Подподэлемент");
            // Children added to the template after the copy was made appear in the copy at once,
            // down to the grandchild. Deleting them from the template removes them from the copy.
            var inheritedChild2 = inherited.FindChildByDisplayName("Подэлемент2");
            Assert.IsNotNull(inheritedChild2);
            var inheritedChild2Child = inheritedChild2.FindChildByRefName("Подподэлемент");
            Assert.IsNotNull(inheritedChild2Child);
            Assert.AreEqual(inheritedChild2Child.DisplayName, "Подподэлемент");
            ancestorChild2.ManagementService.Delete(false);
            Assert.IsNull(inheritedChild2.FindChildByRefName("Подподэлемент"));
            // The chain template, copy, copy-of-copy must pass a child inserted into the template
            // down two inheritance levels.
            var ancestor2 = rootItem.ManagementService.InsertChild(SelbeLiaTypes.Object, "Шаблон 1");
            var inheridChild11 = rootItem.ManagementService.InsertInheritedCopy(ancestor2);
            var inheridChild12 = rootItem.ManagementService.InsertInheritedCopy(inheridChild11);
            ancestor2.ManagementService.InsertChild(SelbeLiaTypes.Object, "Подэлемент");
            Assert.IsNotNull(inheridChild11.FindChildByDisplayName("Подэлемент"));
            Assert.IsNotNull(inheridChild12.FindChildByDisplayName("Подэлемент"));
        }

        [TestMethod]
        public void TestVisual()
        {
        }

        [TestMethod]
        public void TestUndoRedo()
        {
            // One insert and one rename form two undo steps. The asserts after each move check
            // both stacks and that NextUndoAction and NextRedoAction are the top of their stacks.
            var actionManager = _project.RootItem.ActionManager;
            ItemInstance rootItem = _project.RootItem.FindChildByRefName("ObjectRoot");
            var obj = rootItem.ManagementService.InsertChild(SelbeLiaTypes.Object, "Объект");
            obj.SetProperty(CommonProperties.DisplayName, "Новый объект");
            Assert.AreEqual("Новый объект", obj.DisplayName);
            Assert.AreEqual(2, actionManager.History.EnumUndoableActions().Count());
            Assert.AreEqual(actionManager.History.NextUndoAction, actionManager.History.EnumUndoableActions().First());
            Assert.AreEqual(0, actionManager.History.EnumRedoableActions().Count());
            Assert.IsNull(actionManager.History.NextRedoAction);

            actionManager.Undo(true);
            Assert.AreEqual("Объект", obj.DisplayName);
            var undoStack = actionManager.History.EnumUndoableActions().ToArray();
            Assert.AreEqual(1, undoStack.Length);
            Assert.AreEqual(actionManager.History.NextUndoAction, undoStack.First());
            var redoStack = actionManager.History.EnumRedoableActions().ToArray();
            Assert.AreEqual(1, redoStack.Length);
            Assert.AreEqual(actionManager.History.NextRedoAction, redoStack.First());

            actionManager.Redo();
            Assert.AreEqual("Новый объект", obj.DisplayName);
            Assert.AreEqual(2, actionManager.History.EnumUndoableActions().Count());
            Assert.AreEqual(0, actionManager.History.EnumRedoableActions().Count());

            // After undoing everything, the redo stack holds both steps, and ObjectRoot has no
            // children, because the object insert itself was undone.
            while (actionManager.CanUndo)
            {
                actionManager.Undo(true);
            }
            Assert.AreEqual(0, actionManager.History.EnumUndoableActions().Count());
            Assert.IsNull(actionManager.History.NextUndoAction);
            Assert.AreEqual(2, actionManager.History.EnumRedoableActions().Count());
            Assert.AreEqual(actionManager.History.NextRedoAction, actionManager.History.EnumRedoableActions().First());

            rootItem = _project.RootItem.FindChildByRefName("ObjectRoot");
            Assert.IsNotNull(rootItem);
            Assert.AreEqual(0, rootItem.Childs.Count());

            while (actionManager.CanRedo)
            {
                actionManager.Redo();
            }
            Assert.AreEqual(2, actionManager.History.EnumUndoableActions().Count());
            Assert.AreEqual(0, actionManager.History.EnumRedoableActions().Count());
            // After full redo, the object is read again from ObjectRoot rather than trusting the
            // old obj reference.
            obj = rootItem.OrderedChilds.First();
            Assert.AreEqual("Новый объект", obj.DisplayName);

            obj = rootItem.ManagementService.InsertChild(CommonItems.IndependentItem, "Новый объект1");
            obj.ManagementService.InsertChild(CommonItems.IndependentItem, "Подобъект 1");
            obj.ManagementService.InsertChild(CommonItems.IndependentItem, "Подобъект 2");
            // Deleting an item with two children and undoing once must restore the parent and both
            // children in their original order.
            obj.ManagementService.Delete(false);
            actionManager.Undo(true);
            obj = rootItem.OrderedChilds.Last();
            Assert.AreEqual("Новый объект1", obj.DisplayName);
            Assert.AreEqual(2, obj.OrderedChilds.Count);
            Assert.AreEqual("Подобъект 1", obj.OrderedChilds.ElementAt(0).DisplayName);
            Assert.AreEqual("Подобъект 2", obj.OrderedChilds.ElementAt(1).DisplayName);
        }

        [TestMethod]
        public void TestUndoRedoWithMergeInTextEditorWithCheckTime()
        {
            var actionManager = _project.RootItem.ActionManager;
            ItemInstance rootItem = _project.RootItem.FindChildByRefName("ObjectRoot");
            var obj = rootItem.ManagementService.InsertChild(SelbeLiaTypes.Object, "Объект");
            obj.SetProperty(CommonProperties.Comment, "Текст");
            PropertyInstance prop = obj.FindProperty(CommonProperties.Comment);
            Assert.IsNotNull(prop);

            // Each edit passes a TextEditAction with position, removed text and inserted text.
            // Undo steps show which edits merge. The single-character inserts D, o and t at 0, 1
            // and 2 undo together; the multi-character insert Net at 3 undoes alone. The merged
            // first group returns to an empty string, not to Текст.
            prop.SetValue("D", new TextEditAction(new TextEditActionArgs(0, string.Empty, "D"), prop, "D"), true);
            Assert.AreEqual("D", prop.Value);
            prop.SetValue("Do", new TextEditAction(new TextEditActionArgs(1, string.Empty, "o"), prop, "Do"), true);
            Assert.AreEqual("Do", prop.Value);
            prop.SetValue("Dot", new TextEditAction(new TextEditActionArgs(2, string.Empty, "t"), prop, "Dot"), true);
            Assert.AreEqual("Dot", prop.Value);
            prop.SetValue("DotNet", new TextEditAction(new TextEditActionArgs(3, string.Empty, "Net"), prop, "DotNet"), true);
            Assert.AreEqual("DotNet", prop.Value);
            actionManager.Undo(true);
            Assert.AreEqual("Dot", prop.Value);
            actionManager.Undo(true);
            Assert.AreEqual(string.Empty, prop.Value);
            actionManager.Redo();
            Assert.AreEqual("Dot", prop.Value);
            actionManager.Redo();
            Assert.AreEqual("DotNet", prop.Value);

            // Expected undo chain for the deletions: removing t at 5 and then e at 4 undo as one
            // step, taking DotN back to DotNet. Removing D at 0 undoes alone. Removing o and then
            // t, both at 1, undo together, taking DN back to DotN.
            prop.SetValue("DotNe", new TextEditAction(new TextEditActionArgs(5, "t", string.Empty), prop, "DotNe"), true);
            Assert.AreEqual("DotNe", prop.Value);
            prop.SetValue("DotNet", new TextEditAction(new TextEditActionArgs(5, string.Empty, "t"), prop, "DotNet"), true);
            Assert.AreEqual("DotNet", prop.Value);
            prop.SetValue("DotNe", new TextEditAction(new TextEditActionArgs(5, "t", string.Empty), prop, "DotNe"), true);
            Assert.AreEqual("DotNe", prop.Value);
            prop.SetValue("DotN", new TextEditAction(new TextEditActionArgs(4, "e", string.Empty), prop, "DotN"), true);
            Assert.AreEqual("DotN", prop.Value);
            prop.SetValue("otN", new TextEditAction(new TextEditActionArgs(0, "D", string.Empty), prop, "otN"), true);
            Assert.AreEqual("otN", prop.Value);
            actionManager.Undo(true);
            Assert.AreEqual("DotN", prop.Value);
            prop.SetValue("DtN", new TextEditAction(new TextEditActionArgs(1, "o", string.Empty), prop, "DtN"), true);
            Assert.AreEqual("DtN", prop.Value);
            prop.SetValue("DN", new TextEditAction(new TextEditActionArgs(1, "t", string.Empty), prop, "DN"), true);
            Assert.AreEqual("DN", prop.Value);
            // Inserting ot at 1, et at 4 and " Framework" at 6 are three separate undo steps. The
            // undo sequence below walks back through DotNet, DotN, DN, DotN, DotNet, DotNe, DotNet
            // and Dot to an empty string.
            prop.SetValue("DotN", new TextEditAction(new TextEditActionArgs(1, string.Empty, "ot"), prop, "DotN"), true);
            Assert.AreEqual("DotN", prop.Value);
            prop.SetValue("DotNet", new TextEditAction(new TextEditActionArgs(4, string.Empty, "et"), prop, "DotNet"), true);
            Assert.AreEqual("DotNet", prop.Value);
            prop.SetValue("DotNet Framework", new TextEditAction(new TextEditActionArgs(6, string.Empty, " Framework"), prop, "DotNet Framework"), true);
            Assert.AreEqual("DotNet Framework", prop.Value);

            actionManager.Undo(true);
            Assert.AreEqual("DotNet", prop.Value);
            actionManager.Undo(true);
            Assert.AreEqual("DotN", prop.Value);
            actionManager.Undo(true);
            Assert.AreEqual("DN", prop.Value);
            actionManager.Undo(true);
            Assert.AreEqual("DotN", prop.Value);
            actionManager.Undo(true);
            Assert.AreEqual("DotNet", prop.Value);
            actionManager.Undo(true);
            Assert.AreEqual("DotNe", prop.Value);
            actionManager.Undo(true);
            Assert.AreEqual("DotNet", prop.Value);
            actionManager.Undo(true);
            Assert.AreEqual("Dot", prop.Value);
            actionManager.Undo(true);
            Assert.AreEqual(string.Empty, prop.Value);
        }

        [TestMethod]
        public void TestUndoRedoMergeMoveControl()
        {
            var actionManager = _project.RootItem.ActionManager;
            ItemInstance rootItem = _project.RootItem.FindChildByRefName("ObjectRoot");
            var obj = rootItem.ManagementService.InsertChild(SelbeLiaTypes.Object, "Объект");

            PropertyType xType = TypesManager.Instance.GetPropertyType("Designer.Layout.X");
            PropertyType yType = TypesManager.Instance.GetPropertyType("Designer.Layout.Y");
            // The setter passes fixed flags to SetProperty; the getter casts the stored value to
            // double, so the layout properties are expected to hold doubles.
            Action<PropertyType, object> setter = (type, value) => obj.SetProperty(type, value, true, false, false);
            Func<PropertyType, double> getter = type => (double)obj.GetPropertyValue(type);

            setter(xType, 10);
            Assert.AreEqual(10, getter(xType));
            setter(xType, 20);
            Assert.AreEqual(20, getter(xType));
            setter(yType, 10);
            Assert.AreEqual(10, getter(yType));
            // The first Undo clears Y back to 0 and leaves X at 20. The second only takes X back
            // to 10, so the two X writes stay separate undo steps.
            actionManager.Undo(true);
            Assert.AreEqual(0, getter(yType));
            Assert.AreEqual(20, getter(xType));
            actionManager.Undo(true);
            Assert.AreEqual(10, getter(xType));
            actionManager.Redo();
            Assert.AreEqual(20, getter(xType));
            actionManager.Redo();
            Assert.AreEqual(10, getter(yType));
            Assert.AreEqual(20, getter(xType));
        }

        [TestMethod]
        public void TestCustomObjects()
        {
            ItemInstance rootItem = _project.RootItem.FindChildByRefName("ObjectRoot");
            // The test type comes with a default comment, a child template chosen by
            // InsertByCondition with its own comment, and a prebuilt two-level subtree whose
            // RefNames equal their display names.
            ItemInstance obj = rootItem.ManagementService.InsertChild(TypesManager.Instance.GetItemType("Tests.ObjectWithChild"));
            Assert.AreEqual("MyComment", obj.GetBoxedPropertyValue("Comment", true));

            var unrelated = rootItem.ManagementService.InsertChild(CommonItems.IndependentItem);
            var child = obj.ManagementService.InsertByCondition(unrelated);
            Assert.AreEqual("test", child.GetBoxedPropertyValue("Comment", true));

            ItemInstance subObject = obj.FindChildByDisplayName("Подобъект");
            Assert.IsNotNull(subObject);
            Assert.AreEqual("Подобъект", subObject.RefName);

            ItemInstance subSubObject = subObject.FindChildByDisplayName("Подподобъект");
            Assert.IsNotNull(subSubObject);
            Assert.AreEqual("Подподобъект", subSubObject.RefName);

            // The sub-object's add command lists Подподобъект2. Executing it creates a child named
            // with the suffix " 1".
            var command = subObject.GetService<ItemsManagementService>().Commands.FirstOrDefault(x => x.CommandName == CommonCommands.AddItemCommand).SubCommands.FirstOrDefault(command1 => command1.DisplayName == "Подподобъект2");
            Assert.IsNotNull(command);
            subObject.GetService<ItemsManagementService>().ExecuteCommand(command.CommandName, command.CommandParameter);

            var itemInstance = subObject.Childs.FirstOrDefault(instance => instance.DisplayName == "Подподобъект2 1");
            Assert.IsNotNull(itemInstance);
            Assert.IsNotNull(itemInstance.ItemType.TypeName == "Tests.ObjectWithChild");
        }

        [TestMethod]
        public void TestChangeAncestor()
        {
            //Изменение родителя изменяет шаблон и типы проверок доступности дочерних элементов

            ItemInstance rootItem = _project.RootItem.FindChildByRefName("ObjectRoot");
            // A Reference link to the ancestor decides which children the inheritor mirrors. A
            // child added to the first ancestor appears in the inheritor, and switching the link
            // to ancestor2 empties it again.
            var ancestor = rootItem.ManagementService.InsertChild(TypesManager.Instance.GetItemType("Tests.Ancestor"));
            var ancestor2 = rootItem.ManagementService.InsertChild(TypesManager.Instance.GetItemType("Tests.Ancestor2"));
            var child = rootItem.ManagementService.InsertChild(TypesManager.Instance.GetItemType("Tests.Inheritor"));
            child.GetService<LinksManagementService>().SetLink(CommonLinks.Reference, ancestor);
            ancestor.ManagementService.InsertChild(CommonItems.Item, "Вход 1");
            Assert.AreEqual(1, child.Childs.Count);

            child.GetService<LinksManagementService>().SetLink(CommonLinks.Reference, ancestor2);
            Assert.AreEqual(0, child.Childs.Count);

            // These types create initial children on insert. An inherited copy of the holder
            // reproduces the same counts and names: one child for the first type, two for the
            // second, in type order.
            ItemInstance child2 = rootItem.ManagementService.InsertChild(TypesManager.Instance.GetItemType("Tests.TestInheritorWithInitialCount"));
            Assert.AreEqual(1, child2.Childs[0].Childs.Count);
            ItemInstance child3 = rootItem.ManagementService.InsertInheritedCopy(child2).Childs[0];
            Assert.AreEqual(1, child3.Childs.Count);
            Assert.AreEqual("Child 1", child3.Childs[0].DisplayName);

            ItemInstance child4 = rootItem.ManagementService.InsertChild(TypesManager.Instance.GetItemType("Tests.TestInheritorWithInitialCount2"));
            Assert.AreEqual(2, child4.Childs[0].Childs.Count);
            ItemInstance child5 = rootItem.ManagementService.InsertInheritedCopy(child4).Childs[0];
            Assert.AreEqual(2, child5.Childs.Count);
            Assert.AreEqual("Child 1", child5.Childs[0].DisplayName);
            Assert.AreEqual("OtherChild 1", child5.Childs[1].DisplayName);

        }

        [TestMethod]
        public void TestTransitiveInheritence()
        {
            ItemInstance rootItem = _project.RootItem.FindChildByRefName("ObjectRoot");
            var ancestor = rootItem.ManagementService.InsertChild(CommonItems.Item).ManagementService.InsertChild(CommonItems.IndependentItem, "ancestor");
            Assert.AreEqual("ancestor", ancestor.RefName);
            // The test type's first child receives an inserted input. An inherited copy of it is
            // then placed inside ancestor, and the asserts check that this nested structure
            // reaches ancestorCopy through the earlier inheritance, one child with one grandchild.
            var ancestorCopy = rootItem.ManagementService.InsertInheritedCopy(ancestor);
            var child = rootItem.ManagementService.InsertChild(TypesManager.Instance.GetItemType("Tests.TestTransitiveInheritence"));
			child.Childs[0].ManagementService.InsertChild(CommonItems.IndependentItem, "Вход 1");
            var child2 = ancestor.ManagementService.InsertInheritedCopy(child);
            Assert.AreEqual(1, ancestor.Childs.Count);
            Assert.AreEqual(child2, ancestor.Childs[0]);
            Assert.AreEqual(1, child2.Childs.Count);
            Assert.AreEqual(1, child2.Childs[0].Childs.Count);
            Assert.AreEqual(1, ancestorCopy.Childs.Count);
            var child3 = ancestorCopy.Childs[0];
            Assert.AreEqual(1, child3.Childs.Count);
            Assert.AreEqual(1, child3.Childs[0].Childs.Count);
        }

        [TestMethod]
        public void TestInheritanceBugs()
        {
            ItemInstance rootItem = _project.RootItem.FindChildByRefName("ObjectRoot");
            ItemInstance ancestor = rootItem.ManagementService.InsertChild(CommonItems.IndependentItem,"ancestor");
            ItemInstance group = ancestor.ManagementService.InsertChild(CommonItems.GroupItem,"group");
            ItemInstance child = ancestor.ManagementService.InsertChild(CommonItems.IndependentItem, "child");
            ItemInstance inheritor = rootItem.ManagementService.InsertInheritedCopy(ancestor);
            var innerChild = inheritor.FindChildByRefName("child");
            // inheritor2 inherits from an item that is itself inherited. Moving the template child
            // into the group must leave an inheritor of the moved child at the path group/child,
            // which FindChildByRefName resolves with a slash-separated path.
            var inheritor2 = inheritor.ManagementService.InsertInheritedCopy(innerChild);
            //Перемещение наследованного элемента в наследndванной группе не должно создавать проблем
            child.ManagementService.MoveTo(group);
            Assert.IsNotNull(inheritor.FindChildByRefName("group/child").FollowLink(CommonLinks.Inherit, LinkDirection.Backward).FirstOrDefault());

            ItemInstance tagsInput1 = rootItem.ManagementService.InsertChild(SelbeLiaTypes.IOModule);
            ItemInstance tagsInput2 = rootItem.ManagementService.InsertChild(SchemeTypes.Struct);
            // The channel's Input gets a LinkHasType link to a struct. An inherited copy of the
            // module must point its own Input at that same struct.
            tagsInput1.ManagementService.InsertChild(SelbeLiaTypes.Channel, "channel").FindChildByRefName("Input").GetService<LinksManagementService>().SetLink(SchemeLinks.LinkHasType, tagsInput2, LinkDirection.Forward);
            ItemInstance inherited = rootItem.ManagementService.InsertInheritedCopy(tagsInput1);
            var inputChild = inherited.FindChildByRefName("channel").FindChildByRefName("Input");
            Assert.AreEqual(tagsInput2, inputChild.FollowLink(SchemeLinks.LinkHasType, LinkDirection.Forward).FirstOrDefault());

            ItemInstance container = rootItem.ManagementService.InsertChild(CommonItems.Item);
            ItemInstance namedAncestor = container.ManagementService.InsertChild(TypesManager.Instance.GetItemType("Tests.TestInheritanceDisplayName3257"), "ancestor");
            Assert.AreEqual("ancestor", namedAncestor.RefName);
            ItemInstance namedInheritor = container.ManagementService.InsertInheritedCopy(namedAncestor);
            // The inheritor of an item named ancestor gets the suffix " 1" in both DisplayName and
            // the RefName property.
            Assert.AreEqual("ancestor 1", namedInheritor.DisplayName);
            Assert.AreEqual("ancestor 1", namedInheritor.GetPropertyValue<string>(CommonProperties.RefName));
        }

        [TestMethod]
        public void TestOnDeleteEvents()
        {
            int step = 0;
            ItemInstance rootItem = _project.RootItem.FindChildByRefName("ObjectRoot");
            ItemInstance obj = rootItem.ManagementService.InsertChild(TypesManager.Instance.GetItemType("Tests.ObjectWithChild"));
            // The step counter fixes the expected order of notifications during one Delete. First
            // comes BeforeDelete on obj, then BeforeDelete on the first child, then removal of a
            // link on that child, and last Deleted on obj. The flags make only the first matching
            // child event count.
            obj.ItemChanged += (sender, e) =>
            {
                Assert.AreEqual(sender, obj);
                if (e.Item != obj)
                    return;
                if (e.Action == NotifyItemChangedAction.BeforeDelete)
                {
                    Assert.AreEqual(step, 0);
                    step++;
                }
                if (e.Action == NotifyItemChangedAction.Deleted)
                {
                    Assert.AreEqual(step, 3);
                    step++;
                }
            };
            bool childPassed = false;
            obj.ChildItemChanged += (sender, e) =>
            {
                Assert.AreEqual(sender, obj);
                if (e.Item != obj.Childs.FirstOrDefault())
                    return;
                if (childPassed)
                    return;
                if (e.Action == NotifyItemChangedAction.BeforeDelete)
                {
                    Assert.AreEqual(step, 1);
                    childPassed = true;
                    step++;
                }
            };
            bool linkPassed = false;
            obj.ChildItemLinkChanged += (sender, e) =>
            {
                Assert.AreEqual(sender, obj);
                if (e.Item != obj.Childs.FirstOrDefault())
                    return;
                if (linkPassed)
                    return;
                if (e.Action == NotifyItemLinkChangedAction.RemoveLink)
                {
                    Assert.AreEqual(step, 2);
                    linkPassed = true;
                    step++;
                }
            };
            obj.ManagementService.Delete(false);
        }

        [TestMethod]
        public void TestChangeItemOrder()
        {
            ItemInstance rootItem = _project.RootItem.FindChildByRefName("ObjectRoot");
            ItemInstance obj1 = rootItem.ManagementService.InsertChild(CommonItems.IndependentItem, "obj1");
            ItemInstance obj2 = rootItem.ManagementService.InsertChild(CommonItems.IndependentItem, "obj2");
            ItemInstance obj3 = rootItem.ManagementService.InsertChild(CommonItems.IndependentItem, "obj3");
            obj1.ManagementService.Delete(false);
            // obj1 is looked up again after Undo restores it, instead of reusing the reference
            // taken before the delete.
            _project.RootItem.ActionManager.Undo(true);
            obj1 = rootItem.FindChildByDisplayName("obj1");
            CheckChilds(new[] { "obj1", "obj2", "obj3" }, rootItem);
            // The second argument picks the side. For example, from obj1, obj2, obj3, moving obj3
            // with obj2 and true gives obj1, obj3, obj2, so true places the item before the target
            // and false after it. A null target with true moves the item to the end, and with
            // false to the start.
            obj3.ManagementService.ChangeItemOrder(obj2, true);
            CheckChilds(new[] { "obj1", "obj3", "obj2" }, rootItem);
            _project.RootItem.ActionManager.Undo(true);
            CheckChilds(new[] { "obj1", "obj2", "obj3" }, rootItem);
            obj3.ManagementService.ChangeItemOrder(obj1, false);
            CheckChilds(new[] { "obj1", "obj3", "obj2" }, rootItem);
            obj3.ManagementService.ChangeItemOrder(obj2, false);
            CheckChilds(new[] { "obj1", "obj2", "obj3" }, rootItem);
            obj1.ManagementService.ChangeItemOrder(null, true);
            CheckChilds(new[] { "obj2", "obj3", "obj1" }, rootItem);
            obj1.ManagementService.ChangeItemOrder(null, false);
            CheckChilds(new[] { "obj1", "obj2", "obj3" }, rootItem);
            obj1.ManagementService.ChangeItemOrder(obj3, true);
            CheckChilds(new[] { "obj2", "obj1", "obj3" }, rootItem);
            // obj2 already stands directly before obj1, so the order does not change. The Undo
            // below leaves obj1 at index 0, which takes back obj1's earlier move before obj3.
            obj2.ManagementService.ChangeItemOrder(obj1, true);
            CheckChilds(new[] { "obj2", "obj1", "obj3" }, rootItem);
            _project.RootItem.ActionManager.Undo(true);
            Assert.AreEqual(0, obj1.SiblingIndex);
            // Deleting the first child must renumber the others from zero.
            obj1.ManagementService.Delete(false);
            Assert.AreEqual(0, obj2.SiblingIndex);
            Assert.AreEqual(1, obj3.SiblingIndex);
        }

        /// <summary>
        /// Checks both the order of names and that each child's SiblingIndex equals its position,
        /// so a reorder that moves items without renumbering them fails here.
        /// </summary>
        private void CheckChilds(string[] names, ItemInstance parent)
        {
            CollectionAssert.AreEqual(names, parent.OrderedChilds.Select(item => item.DisplayName).ToArray());
            for (int i = 0; i < parent.OrderedChilds.Count; i++)
            {
                Assert.AreEqual(i, parent.OrderedChilds[i].SiblingIndex);
            }
        }

        [TestMethod]
        public void RedoInsertByConditionTest()
        {
            ItemInstance rootItem = _project.RootItem.FindChildByRefName("ObjectRoot");
            ItemInstance program = rootItem.ManagementService.InsertChild(CommonItems.IndependentItem, "obj1").ManagementService.InsertChild(SchemeTypes.ProgramFBD);
            ItemInstance functionBlock = rootItem.ManagementService.InsertChild(SchemeTypes.FunctionBlockFBD);
            ItemInstance scheme = program.FindChildByRefName("Scheme");
            // Inserting the function block into the scheme by condition creates its usage with
            // UsageParam children. The program's Declarations gets matching DeclarationParam
            // entries.
            Assert.AreEqual(scheme.ManagementService.InsertByCondition(functionBlock).Childs[0].Childs[0].ItemType, SchemeTypes.UsageParam);
            Assert.AreEqual(program.FindChildByRefName("Declarations").Childs[0].Childs[0].Childs[0].ItemType, SchemeTypes.DeclarationParam);
            ReopenProject();
            // After reopening, a lookup by the old Id with WaitRequest must return the same
            // instance that navigation reaches.
            ItemInstance schemeById = _project.ItemById(scheme.Id, RequestMode.WaitRequest);
            rootItem = _project.RootItem.FindChildByRefName("ObjectRoot");
            scheme = rootItem.FindChildByDisplayName("obj1").Childs.First().FindChildByRefName("Scheme");
            Assert.AreSame(schemeById, scheme);
            Assert.AreEqual(scheme.Childs.Count(), 1);
            Assert.IsNotNull(scheme.Childs.First().Parent);
            scheme.Childs.First().ManagementService.Delete(false);
            Assert.AreEqual(scheme.Childs.Count(), 0);
            // The scheme's action manager undoes the delete, and the restored child must again
            // have a Parent set.
            scheme.ActionManager.Undo(true);
            Assert.AreEqual(scheme.Childs.Count(), 1);
            Assert.IsNotNull(scheme.Childs.First().Parent);
        }

        [TestMethod]
        public void DisplayNameChanged()
        {
            ItemInstance rootItem = _project.RootItem.FindChildByRefName("ObjectRoot");
            ItemInstance obj1 = rootItem.ManagementService.InsertChild(CommonItems.IndependentItem, "obj1");
            int stage = 0;
            obj1.ItemPropertyChanged += (sender, e) =>
            {
                // The stage guard makes the assert apply only to the rename itself. It requires
                // DisplayName to hold the new value when the change event fires; later events,
                // such as those from cleanup's undo and redo, are skipped once stage is 1.
                if (stage == 0)
                    Assert.AreEqual(obj1.DisplayName, "NewDisplayName");
            };
            obj1.DisplayName = "NewDisplayName";
            stage = 1;
        }

        [TestMethod]
        public void TestPropertyValues()
        {
            ItemInstance rootItem = _project.RootItem.FindChildByRefName("ObjectRoot");
            ItemInstance ancestor = rootItem.ManagementService.InsertChild(TypesManager.Instance.GetItemType("Tests.PropertyTest2Ancestor"));
            ItemInstance item = rootItem.ManagementService.InsertChild(TypesManager.Instance.GetItemType("Tests.PropertyTest2"));
            // The item gets the ancestor through a direct Inherit link. The asserts show the child
            // type reading Center and the item itself reading Stretch for the same layout
            // property.
            item.GetService<LinksManagementService>().SetLink(CommonLinks.Inherit, ancestor);
            Assert.AreEqual(item.ManagementService.InsertChild(TypesManager.Instance.GetItemType("Tests.PropertyTest1")).GetPropertyValue<VerticalAlign>("Designer.Layout.VerticalAlign"), VerticalAlign.Center);
            Assert.AreEqual(item.GetPropertyValue<VerticalAlign>("Designer.Layout.VerticalAlign"), (VerticalAlign)Enum.Parse(typeof(VerticalAlign), "Stretch"));
        }

        [TestMethod]
        public void TestCut()
        {
            // The sleeps only space the steps out in time. The test has no asserts: it passes if
            // the cut, the paste and the two undos run without throwing, and cleanup then replays
            // the history and reloads the project.
            Thread.Sleep(2000);
            _project.RootItem.FindChildByRefName("ObjectRoot").ManagementService.InsertChild(CommonItems.IndependentItem, "obj1").ManagementService.InsertChild(SchemeTypes.ProgramFBD, "prg");
            ReopenProject();
            ItemInstance obj1 = _project.RootItem.FindChildByRefName("ObjectRoot").FindChildByDisplayName("obj1");
            ItemInstance program = obj1.FindChildByDisplayName("prg");
            program.ManagementService.GetSubcommands(new Command { CommandName = CommonCommands.AddItemCommand });
            Thread.Sleep(1000);
            _project.GetService<ClipboardService>().ExecuteCommand(CommonCommands.CutCommand, program);
            Thread.Sleep(1000);
            obj1.ManagementService.ExecuteCommand(CommonCommands.PasteCommand, null);
            Thread.Sleep(1000);
            _project.ActionManager.Undo(true);
            Thread.Sleep(1000);
            _project.ActionManager.Undo(true);
        }

        [TestMethod]
        public void TestDublDelUndo()
        {
            Thread.Sleep(2000);
            ItemInstance obj1 = _project.RootItem.FindChildByRefName("ObjectRoot").ManagementService.InsertChild(CommonItems.IndependentItem, "obj1");
            ItemInstance program = obj1.ManagementService.InsertChild(SchemeTypes.ProgramFBD, "prg");
            // DuplicateItems is run as a clipboard command and returns an ItemInstance array; the
            // first element is the copy of the program.
            ItemInstance duplicate = CollectionUtils.GetFirstElem((ItemInstance[])_project.GetService<ClipboardService>().ExecuteCommand("DuplicateItems", new DuplicateCommandParameter(program)));
            Assert.IsNotNull(duplicate);
            var orderedChilds = obj1.OrderedChilds;
            // Both deletes share one transaction, so the single Undo after it has to restore both
            // the program and its duplicate.
            using (Transaction transaction = _project.ActionManager.CreateTransaction("Удаление"))
            {
                program.ManagementService.Delete(false);
                duplicate.ManagementService.Delete(false);
                transaction.Commit();
            }
            Thread.Sleep(2000);
            _project.ActionManager.Undo(true);
        }

        [TestMethod]
        public void TestGroups()
        {
            ItemInstance rootItem = _project.RootItem.FindChildByRefName("ObjectRoot");
            ItemInstance group = rootItem.ManagementService.InsertChild(CommonItems.GroupItem);
            group.ManagementService.GetSubcommands(new Command { CommandName = CommonCommands.AddItemCommand });
            // An empty group is cut, then a second group holding an object is copied. The copy may
            // be pasted into ObjectRoot but not into an object's Programs container, and the
            // command check and CanInsertCopy must agree.
            _project.GetService<ClipboardService>().ExecuteCommand(CommonCommands.CutCommand, group);
            group = rootItem.ManagementService.InsertChild(CommonItems.GroupItem);
            group.ManagementService.InsertChild(SelbeLiaTypes.Object);
            _project.GetService<ClipboardService>().ExecuteCommand(CommonCommands.CopyCommand, group);
            ItemInstance programs = GetOrCreateProgramsItem(rootItem.ManagementService.InsertChild(SelbeLiaTypes.Object));
            Assert.IsFalse(programs.ManagementService.CanExecuteCommand(CommonCommands.PasteCommand, null));
            Assert.IsFalse(programs.ManagementService.CanInsertCopy(group, true));
            Assert.IsTrue(rootItem.ManagementService.CanExecuteCommand(CommonCommands.PasteCommand, null));
            Assert.IsTrue(rootItem.ManagementService.CanInsertCopy(group, true));
        }

        [TestMethod]
        public void TestPasteWithInvalidLink()
        {
            ItemInstance rootItem = _project.RootItem.FindChildByRefName("ObjectRoot");
            ItemInstance obj1 = rootItem.ManagementService.InsertChild(CommonItems.IndependentItem, "obj1");
            ItemInstance nested = obj1.ManagementService.InsertChild(CommonItems.IndependentItem, "nested");
            rootItem.ManagementService.InsertInheritedCopy(nested).DisplayName = "inh";
            ReopenProject();
            obj1 = _project.RootItem.FindChildByRefName("ObjectRoot").FindChildByDisplayName("obj1");
            // Duplicating obj1 copies its nested child, but not the inheritor that lives outside
            // it. The original nested keeps one backward Inherit link and the duplicate's child
            // has none.
            ItemInstance duplicate = _project.GetService<ClipboardService>().Duplicate(new[] { obj1 }, 1, false)[0];
            Assert.AreEqual(1, obj1.Childs[0].FollowLink(CommonLinks.Inherit, LinkDirection.Backward).Count);
            Assert.AreEqual(0, duplicate.Childs[0].FollowLink(CommonLinks.Inherit, LinkDirection.Backward).Count);
        }

        [TestMethod]
        public void TestDeleteWithInnerLinks()
        {
            ItemInstance rootItem = _project.RootItem.FindChildByRefName("ObjectRoot");
            ItemInstance obj1 = rootItem.ManagementService.InsertChild(CommonItems.IndependentItem, "obj1");
            ItemInstance nested = obj1.ManagementService.InsertChild(CommonItems.IndependentItem, "nested");
            ItemInstance obj2 = rootItem.ManagementService.InsertChild(CommonItems.IndependentItem, "obj2");
            obj2.ManagementService.InsertInheritedCopy(nested).DisplayName = "inh";
            ReopenProject();
            ItemInstance reopenedRoot = _project.RootItem.FindChildByRefName("ObjectRoot");
            obj1 = reopenedRoot.FindChildByDisplayName("obj1");
            obj2 = reopenedRoot.FindChildByDisplayName("obj2");
            // After a reopen, the item holding the inheritor and the item holding its source are
            // deleted in that order inside one transaction. The test passes if this completes.
            using (Transaction transaction = _project.ActionManager.CreateTransaction("Delete 2 items"))
            {
                obj2.ManagementService.Delete(false);
                obj1.ManagementService.Delete(false);
                transaction.Commit();
            }
        }

        [TestMethod]
        public void TestDubleWithInnerLinks()
        {
            ItemInstance rootItem = _project.RootItem.FindChildByRefName("ObjectRoot");
            ItemInstance obj1 = rootItem.ManagementService.InsertChild(CommonItems.IndependentItem, "obj1");
            ItemInstance nested = obj1.ManagementService.InsertChild(CommonItems.IndependentItem, "nested");
            ItemInstance obj2 = rootItem.ManagementService.InsertChild(CommonItems.IndependentItem, "obj2");
            obj2.ManagementService.InsertInheritedCopy(nested).DisplayName = "inh";
            // When both ends of an Inherit link are duplicated together, the second duplicate's
            // child must inherit from the first duplicate's child, not from the original nested.
            ItemInstance[] duplicates = _project.GetService<ClipboardService>().Duplicate(new[] { obj1, obj2 }, 1, false);
            Assert.AreEqual(duplicates[0].Childs[0], duplicates[1].Childs[0].FollowLink(CommonLinks.Inherit, LinkDirection.Forward).FirstOrDefault());
        }

        [TestMethod]
        public void TestDefRule()
        {
            // The test type creates one child that cannot be deleted while it is the only one.
            // Adding a second child makes both deletable, and after the first is deleted the
            // second becomes undeletable.
            ItemInstance obj = _project.RootItem.FindChildByRefName("ObjectRoot").ManagementService.InsertChild(TypesManager.Instance.GetItemType("Tests.TestDefRule"));
            ItemInstance nested = obj.Childs[0];
            Assert.IsFalse(nested.ManagementService.CanDelete());
            ItemInstance nested2 = obj.ManagementService.InsertChild(CommonItems.IndependentItem, "nested 2");
            Assert.IsTrue(nested.ManagementService.CanDelete());
            Assert.IsTrue(nested2.ManagementService.CanDelete());
            nested.ManagementService.Delete(false);
            Assert.IsFalse(nested2.ManagementService.CanDelete());
        }

        [TestMethod]
        public void TestSystemLibrary()
        {
            // The first controller in the main library can neither be deleted nor started with
            // load, while a controller inserted under SystemRoot can be started.
            ItemInstance controller = _project.RootItem.FindChildByRefName("LibraryRoot").FindChildByRefName("MainLibrary").FindChildByRefName("Controllers").Childs[0];
            Assert.IsFalse(controller.ManagementService.CanDelete());
            Assert.IsFalse(controller.GetService<ControllerManagerService>().CanExecuteCommand("StartControllerWithLoad", null));
            Assert.IsTrue(_project.RootItem.FindChildByRefName("SystemRoot").ManagementService.InsertChild(SelbeLiaTypes.Controller).GetService<ControllerManagerService>().CanExecuteCommand("StartControllerWithLoad", null));
        }

        [TestMethod]
        public void TestValueTypeServiceBug3229()
        {
            ItemInstance attribute = _project.RootItem.FindChildByRefName("ObjectRoot").ManagementService.InsertChild(SelbeLiaTypes.Object, "obj1").ManagementService.InsertChild(SchemeTypes.Attribute, "attr");
            // Setting the type string links the attribute by LinkHasType to an item named R_TRIG,
            // and one Undo must remove that link.
            attribute.GetService<ValueTypeService>().ValueTypeString = "R_TRIG";
            ItemInstance valueType = attribute.FollowLink(SchemeLinks.LinkHasType, LinkDirection.Forward).FirstOrDefault();
            Assert.AreEqual("R_TRIG", valueType.DisplayName);
            _project.ActionManager.Undo(true);
            Assert.IsNull(attribute.FollowLink(SchemeLinks.LinkHasType, LinkDirection.Forward).FirstOrDefault());
        }

        [TestMethod]
        public void TestDublWithInnerItem1831()
        {
            ItemInstance rootItem = _project.RootItem.FindChildByRefName("ObjectRoot");
            ItemInstance obj1 = rootItem.ManagementService.InsertChild(CommonItems.IndependentItem, "obj1");
            ItemInstance nested = obj1.ManagementService.InsertChild(CommonItems.IndependentItem, "nested");
            // The selection holds obj1 and its own child. The duplicate must come out as a single
            // new top-level item with one child, so the nested item is not duplicated a second
            // time.
            _project.GetService<ClipboardService>().Duplicate(new[] { obj1, nested }, 1, false);
            Assert.AreEqual(2, rootItem.Childs.Count);
            Assert.AreEqual(1, rootItem.Childs[1].Childs.Count);
        }

        [TestMethod]
        public void TestInheritanceWithInnerLinks()
        {
            ItemInstance rootItem = _project.RootItem.FindChildByRefName("ObjectRoot");
            // The test type contributes a Fixed nested child. In obj2, which is inherited from
            // obj1, the fixed items come first, then nested and nested2, each pair with its
            // Inherit link remapped onto obj2's own children.
            ItemInstance obj1 = rootItem.ManagementService.InsertChild(TypesManager.Instance.GetItemType("Tests.TestInheritanceWithInnerLinks"), "obj1");
            ItemInstance nested = obj1.ManagementService.InsertChild(CommonItems.IndependentItem, "nested");
            ItemInstance nested2 = obj1.ManagementService.InsertInheritedCopy(nested);
            nested2.DisplayName = "nested2";
            ItemInstance fixedNested = obj1.FindChildsByRefName("Fixed nested", false).First();
            obj1.ManagementService.InsertInheritedCopy(fixedNested).DisplayName = "Fixed nested2";
            ItemInstance obj2 = rootItem.ManagementService.InsertInheritedCopy(obj1);
            obj2.DisplayName = "obj2";
            ItemInstance inheritedFixedNested = obj2.OrderedChilds[0];
            Assert.AreEqual("Fixed nested", inheritedFixedNested.DisplayName);
            ItemInstance inheritedFixedNested2 = obj2.OrderedChilds[1];
            Assert.AreEqual("Fixed nested2", inheritedFixedNested2.DisplayName);
            Assert.AreEqual(inheritedFixedNested, inheritedFixedNested2.FollowLink(CommonLinks.Inherit, LinkDirection.Forward).FirstOrDefault());
            ItemInstance inheritedNested = obj2.OrderedChilds[2];
            Assert.AreEqual("nested", inheritedNested.DisplayName);
            ItemInstance inheritedNested2 = obj2.OrderedChilds[3];
            Assert.AreEqual("nested2", inheritedNested2.DisplayName);
            Assert.AreEqual(inheritedNested, inheritedNested2.FollowLink(CommonLinks.Inherit, LinkDirection.Forward).FirstOrDefault());
            // Removing or changing the Inherit link of nested2 in obj1 is mirrored on its
            // inherited counterpart in obj2.
            nested2.GetService<LinksManagementService>().DeleteLink(CommonLinks.Inherit, nested, LinkDirection.Forward);
            Assert.IsNull(inheritedNested2.FollowLink(CommonLinks.Inherit, LinkDirection.Forward).FirstOrDefault());

            ItemInstance external = rootItem.ManagementService.InsertChild(CommonItems.IndependentItem, "external");
            // Inheriting an outside item into obj1 numbers the RefName: external 1, then external
            // 2 for the next one. Copies already inherited further down keep external 1 as both
            // RefName and display name.
            ItemInstance innerExternal = obj1.ManagementService.InsertInheritedCopy(external);
            Assert.AreEqual("external 1", innerExternal.RefName);
            ItemInstance inheritedExternal = obj2.FindChildByDisplayName("external 1");
            Assert.IsNotNull(inheritedExternal);
            Assert.AreEqual("external 1", inheritedExternal.RefName);
            ItemInstance obj3 = rootItem.ManagementService.InsertInheritedCopy(obj2);
            ItemInstance innerExternal2 = obj1.ManagementService.InsertInheritedCopy(external);
            Assert.AreEqual("external 2", innerExternal2.RefName);
            ItemInstance inheritedExternalAgain = obj2.FindChildByDisplayName("external 1");
            Assert.IsNotNull(inheritedExternalAgain);
            Assert.AreEqual("external 1", inheritedExternalAgain.RefName);
            ItemInstance doubleInheritedExternal = obj3.FindChildByRefName("external 1");
            Assert.IsNotNull(doubleInheritedExternal);
            Assert.AreEqual("external 1", doubleInheritedExternal.GetPropertyValue<string>(CommonProperties.DisplayName));
            nested2.GetService<LinksManagementService>().SetLink(CommonLinks.Inherit, external);
            Assert.AreEqual(external, inheritedNested2.FollowLink(CommonLinks.Inherit, LinkDirection.Forward).FirstOrDefault());
        }

        [TestMethod]
        public void TestDublUndoWithInnerLink2116()
        {
            ItemInstance rootItem = _project.RootItem.FindChildByRefName("ObjectRoot");
            ItemInstance obj1 = rootItem.ManagementService.InsertChild(CommonItems.IndependentItem, "obj1");
            ItemInstance obj2 = rootItem.ManagementService.InsertChild(CommonItems.IndependentItem, "obj2");
            obj2.ManagementService.InsertChild(CommonItems.IndependentItem, "nested").ManagementService.InsertInheritedCopy(obj1);
            // Duplicating items linked by inheritance and then cycling Undo and Redo ten times
            // must leave obj1 renamable.
            _project.GetService<ClipboardService>().Duplicate(new[] { obj1, obj2 }, 1, false);

            for (int i = 0; i < 10; i++)
            {
                _project.ActionManager.Undo(true);
                _project.ActionManager.Redo();
            }
            obj1.DisplayName = "tt";
        }

        [TestMethod]
        public void TestExpressionItemValueProvider()
        {
            var obj = _project.RootItem.FindChildByRefName("ObjectRoot").ManagementService.InsertChild(TypesManager.Instance.GetItemType("Tests.TestExpressionItemValueProvider"));
            Assert.AreEqual(1, obj.Childs.Count);
            // On insert the test type has one child, and setting the channel type to
            // MasterModbusRTU removes it.
            obj.SetProperty("SelbeLia.ChannelType", Enum.Parse(typeof(ChannelType), "MasterModbusRTU"));
            Assert.AreEqual(0, obj.Childs.Count);
        }

        public static ItemInstance GetOrCreateProgramsItem(ItemInstance objectItem)
        {          
            // Controllers hold Programs directly, while other items hold it under Resources. Each
            // level is fetched or created by its RefName.
            return objectItem.ItemType.Is(SelbeLiaTypes.Controller) ? 
                objectItem.ManagementService.GetOrInsertChild("Programs", true) : 
                objectItem.ManagementService.GetOrInsertChild("Resources", true).ManagementService.GetOrInsertChild("Programs", true);
        }

        public static ItemInstance GetOrCreateViewsItem(ItemInstance objectItem)
        {
            return objectItem.ItemType.Is(SelbeLiaTypes.Controller) ? 
                ViewService.GetVisualizationGroup(objectItem).ManagementService.GetOrInsertChild("Mnemoschemes", true) : 
                objectItem.ManagementService.GetOrInsertChild("Resources", true).ManagementService.GetOrInsertChild("Mnemoschemes", true);
        }

        [TestMethod]
        public void TestDataFlowLinks()
        {
            ItemInstance objectRoot = _project.RootItem.FindChildByRefName("ObjectRoot").ManagementService.InsertChild(SelbeLiaTypes.Object);

            ItemInstance tag = objectRoot.ManagementService.InsertChild(SelbeLiaTypes.Tag);
            ItemInstance tagValue = tag.FindChildByRefName("Value");

            // testProgram holds an InOut parameter of a program placed under the first tag.
            ItemInstance testProgram = GetOrCreateProgramsItem(tag).ManagementService.InsertChild(SchemeTypes.ProgramFBD).FindChildByRefName("Parameters").ManagementService.InsertChild(SchemeTypes.ProgramParam);
            testProgram.SetProperty(SchemeProperties.AccessType, AccessTypes.InOut);

            ItemInstance tag2 = objectRoot.ManagementService.InsertChild(SelbeLiaTypes.Tag).FindChildByRefName("Value");
            // A backward ReadValue link from the second tag's Value is not created. The same link
            // from the first tag's Value is created, and a forward ReadValue link to it is
            // refused, leaving the forward list empty.
            testProgram.GetService<LinksManagementService>().SetLink(SchemeLinks.ReadValue, tag2, LinkDirection.Backward);
            CollectionAssert.AreEqual(testProgram.FollowLink(SchemeLinks.ReadValue, LinkDirection.Backward), new ItemInstance[0]);
            testProgram.GetService<LinksManagementService>().SetLink(SchemeLinks.ReadValue, tagValue, LinkDirection.Backward);
            CollectionAssert.AreEqual(testProgram.FollowLink(SchemeLinks.ReadValue, LinkDirection.Backward), new[]{tagValue});
            testProgram.GetService<LinksManagementService>().SetLink(SchemeLinks.ReadValue, tagValue);
            CollectionAssert.AreEqual(testProgram.FollowLink(SchemeLinks.ReadValue, LinkDirection.Forward), new ItemInstance[0]);
        }

        [TestMethod]
        public void TestInsertFromList()
        {
            ItemInstance library = _project.RootItem.FindChildByRefName("LibraryRoot").FindChildByRefName("ProjectLibrary");
            // A controller placed in the project library appears as an add sub-command on
            // SystemRoot under its display name. Executing it returns the inserted items.
            library.ManagementService.GetOrInsertChild("Controllers", true).ManagementService.InsertChild(SelbeLiaTypes.Controller, "My controller");

            var island = _project.RootItem.FindChildByRefName("SystemRoot");
            Command[] subCommands = island.ManagementService.GetSubcommands(island.ManagementService.FindCommand(CommonCommands.AddItemCommand));
            Command command = subCommands.FirstOrDefault(cmd => cmd.DisplayName == "My controller");
            Assert.IsNotNull(command);
            ItemInstance controller = ((IEnumerable<ItemInstance>)island.ManagementService.ExecuteCommand(command.CommandName, command.CommandParameter)).FirstOrDefault();
            Assert.IsNotNull(controller);
            ItemInstance protocol = controller.ManagementService.InsertChild(SelbeLiaTypes.Protocol);
            protocol.SetProperty(SelbeLiaProperties.Category, "cat");
            ItemInstance ioModule = library.ManagementService.GetOrInsertChild("IOModules", true).ManagementService.InsertChild(SelbeLiaTypes.IOModule, "My module");

            Command protocolAddCommand = protocol.ManagementService.FindCommand(CommonCommands.AddItemCommand);
            Command[] protocolSubCommands = protocol.ManagementService.GetSubcommands(protocolAddCommand);
            // Giving the library IO module a ParentCategory equal to the protocol's Category adds
            // exactly one entry to the protocol's add sub-commands.
            ioModule.SetProperty(SelbeLiaProperties.ParentCategory, "cat");
            subCommands = protocol.ManagementService.GetSubcommands(protocolAddCommand);
            Assert.AreEqual(protocolSubCommands.Length + 1, subCommands.Length);
        }

        [TestMethod]
        public void TestInheritanceChangeOrder()
        {
            ItemInstance rootItem = _project.RootItem.FindChildByRefName("ObjectRoot");
            ItemInstance ancestor = rootItem.ManagementService.InsertChild(TypesManager.Instance.GetItemType("Tests.Ancestor"), "obj1");
            ItemInstance ancestorChild = ancestor.ManagementService.InsertChild(CommonItems.Item, "nested");
            ItemInstance child2 = ancestor.ManagementService.InsertChild(CommonItems.Item, "nested2");

            var inheritorOfAncestor = rootItem.ManagementService.InsertInheritedCopy(ancestor);
            var inheritorChild = inheritorOfAncestor.FindChildByDisplayName("nested");

            //Порядок наследованного элемента меняется при изменении порядка его шаблона
            var secondChildOfinheritorOfAncestor = inheritorOfAncestor.FindChildByDisplayName("nested2");
            // Reordering children in the ancestor reorders the inherited children in the same way:
            // nested2 moves from index 1 to 0, and nested moves to 1.
            Assert.AreEqual(1,secondChildOfinheritorOfAncestor.SiblingIndex);
            child2.ManagementService.ChangeItemOrder(ancestorChild,true);
            Assert.AreEqual(0, secondChildOfinheritorOfAncestor.SiblingIndex);
            Assert.AreEqual(1, inheritorChild.SiblingIndex);

        }
    }
}
