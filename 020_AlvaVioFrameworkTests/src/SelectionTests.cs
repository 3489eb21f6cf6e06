/*
 * Unit tests check that a project's selection service and the items it selects agree about what is
 * selected and hovered. Class setup runs once, and each test gets a fresh project that is disposed
 * afterwards. Each test finds the children referenced as "ObjectRoot" and "LibraryRoot" under the
 * project's root item. It then changes state either through the item's own IsSelected or IsHovered
 * flag or through the service's methods and collections, and asserts that the other side followed.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;

using AlvaVio.Framework;
using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.TestBase;
using AlvaVio.Library;
using System;
using System.ComponentModel.Design;
using System.Linq;

namespace AlvaVio.Framework.Tests
{
    /// <summary>
    ///Это класс теста для SelectionTests, в котором должны
    ///находиться все модульные тесты SelectionTests
    ///</summary>
    [TestClass()]
    public class SelectionTests
    {

        /// <summary>
        /// Backing store for TestContext, which the test framework sets before each test so that
        /// the setup code can read TestDir and TestName.
        /// </summary>
        private TestContext testContextInstance;

        /// <summary>
        /// Project under test, rebuilt for every test in MyTestInitialize and disposed and nulled
        /// in MyTestCleanup, so no selection state carries from one test to the next.
        /// </summary>
        ProjectInstance _project;

        /// <summary>
        ///Получает или устанавливает контекст теста, который предоставляет
        ///информацию о текущем тестовом запуске и обеспечивает его функциональность.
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

        #region Additional test attributes
        //Используйте ClassInitialize для выполнения кода перед запуском первого теста в классе
        [ClassInitialize()]
        public static void MyClassInitialize(TestContext testContext)
        {
            // Runs once before any test in the class, ahead of every per-test project creation.
            TestUtils.InitTests();
        }

        //Используйте TestInitialize для выполнения кода перед запуском каждого теста 
        [TestInitialize()]
        public void MyTestInitialize()
        {
            TimedTrace.WriteTimed("Start test : " + TestContext.TestName);

            // The project is built from the current test's directory and name, so each test method
            // works on its own project instance.
            _project = TestUtils.CreateProject(TestContext.TestDir, TestContext.TestName);
        }

        //Используйте TestCleanup для выполнения кода после завершения каждого теста
        [TestCleanup()]
        public void MyTestCleanup()
        {
            // Disposing here also covers tests that fail midway; nulling the field keeps a later
            // test from reusing a disposed project by mistake.
            _project.Dispose();
            _project = null;
        }
        #endregion

        [TestMethod]
        public void TestIsSelected()
        {
            var ss = _project.GetService<SelectionService>();
            Assert.IsNotNull(ss);

            var asdaObjectTemplate = _project.RootItem.FindChildByRefName("ObjectRoot");
            // Starts empty so the assert below can show that setting the flag raised a
            // notification at all.
            string propName = "";
            // The handler keeps only the most recent property name, so the assert checks that
            // IsSelected was the last change notified after the setter ran.
            asdaObjectTemplate.PropertyChanged += (sender, args) => { propName = args.PropertyName; };
            Assert.AreEqual(asdaObjectTemplate.IsSelected, false);
            asdaObjectTemplate.IsSelected = true;
            Assert.AreEqual("IsSelected", propName);
            Assert.AreEqual(asdaObjectTemplate.IsSelected, true);

            // Setting the flag on the item is expected to register it with the service;
            // AreEquivalent compares contents without regard to order.
            CollectionAssert.AreEquivalent(new[] { asdaObjectTemplate }, ss.CurrentSelection);

            asdaObjectTemplate.IsSelected = false;
            Assert.AreEqual(asdaObjectTemplate.IsSelected, false);

            // Clearing the flag must remove the item from CurrentSelection again, leaving it
            // empty.
            CollectionAssert.AreEquivalent(new ItemInstance[0], ss.CurrentSelection);

        }


        [TestMethod]
        public void TestIsHoverable()
        {
            var ss = _project.GetService<SelectionService>();
            Assert.IsNotNull(ss);

            var asdaObjectTemplate = _project.RootItem.FindChildByRefName("ObjectRoot");
            string propName = "";
            // Same pattern as the selection test: the last raised property name is captured to
            // confirm that IsHovered was notified.
            asdaObjectTemplate.PropertyChanged += (sender, args) => { propName = args.PropertyName; };
            Assert.AreEqual(asdaObjectTemplate.IsHovered, false);
            asdaObjectTemplate.IsHovered = true;
            Assert.AreEqual("IsHovered", propName);
            Assert.AreEqual(asdaObjectTemplate.IsHovered, true);

            // Hovering is tracked separately in CurrentHover, which must hold exactly the hovered
            // item.
            CollectionAssert.AreEquivalent(new[] { asdaObjectTemplate }, ss.CurrentHover);

            asdaObjectTemplate.IsHovered = false;
            Assert.AreEqual(asdaObjectTemplate.IsHovered, false);

            CollectionAssert.AreEquivalent(new ItemInstance[0], ss.CurrentHover);
        }


        [TestMethod]
        public void TestSelectionService()
        {
            var ss = _project.GetService<SelectionService>();
            Assert.IsNotNull(ss);

            var asdaObjectTemplate = _project.RootItem.FindChildByRefName("ObjectRoot");
            var fbLibraryRoot = _project.RootItem.FindChildByRefName("LibraryRoot");

            // Starts from an empty selection so the counts asserted below are exact.
            ss.ClearSelection();

            ss.AddToSelection(asdaObjectTemplate);
            CollectionAssert.AreEquivalent(new[] { asdaObjectTemplate }, ss.CurrentSelection);

            ss.AddToSelection(fbLibraryRoot);
            CollectionAssert.AreEquivalent(new[] { asdaObjectTemplate, fbLibraryRoot }, ss.CurrentSelection);

            // Adding through the service must also set the flag on each item, the reverse
            // direction of TestIsSelected.
            Assert.IsTrue(asdaObjectTemplate.IsSelected);
            Assert.IsTrue(fbLibraryRoot.IsSelected);

            // CurrentSelection is also changed directly as a collection, and the items' IsSelected
            // flags are expected to follow those edits just as they follow the service methods.
            ss.CurrentSelection.Clear();
            ss.CurrentSelection.Add(asdaObjectTemplate);
            ss.CurrentSelection.Add(fbLibraryRoot);
            CollectionAssert.AreEquivalent(new[] { asdaObjectTemplate, fbLibraryRoot }, ss.CurrentSelection);
            Assert.IsTrue(asdaObjectTemplate.IsSelected);
            Assert.IsTrue(fbLibraryRoot.IsSelected);

            ss.RemoveFromSelection(asdaObjectTemplate);
            CollectionAssert.AreEquivalent(new[] { fbLibraryRoot }, ss.CurrentSelection);
            Assert.IsFalse(asdaObjectTemplate.IsSelected);
            Assert.IsTrue(fbLibraryRoot.IsSelected);

            ss.ClearSelection();
            Assert.AreEqual(ss.CurrentSelection.Count, 0);
            Assert.IsFalse(asdaObjectTemplate.IsSelected);
            Assert.IsFalse(fbLibraryRoot.IsSelected);

            ss.AddToSelection(asdaObjectTemplate);
            CollectionAssert.AreEquivalent(new[] { asdaObjectTemplate }, ss.CurrentSelection);

            // Only checks that SelectedProperties is available once something is selected; its
            // contents are not examined.
            Assert.IsNotNull(ss.SelectedProperties);

            // Adds an item that is already selected; afterwards GetComponentSelected must still
            // agree with Contains, and again after a single remove.
            ss.AddToSelection(asdaObjectTemplate);
            Assert.AreEqual(ss.GetComponentSelected(asdaObjectTemplate), ss.CurrentSelection.Contains(asdaObjectTemplate));
            ss.RemoveFromSelection(asdaObjectTemplate);
            Assert.AreEqual(ss.GetComponentSelected(asdaObjectTemplate), ss.CurrentSelection.Contains(asdaObjectTemplate));

            ss.AddToSelection(asdaObjectTemplate);
            ss.AddToSelection(fbLibraryRoot);
            // CurrentSelection exposes its own First member, which must equal LINQ's first element
            // while items are selected and be null once the selection is empty.
            Assert.AreEqual(ss.CurrentSelection.First, ss.CurrentSelection.First());
            ss.ClearSelection();
            Assert.IsNull(ss.CurrentSelection.First);

            ss.AddToSelection(asdaObjectTemplate);
            ss.AddToSelection(fbLibraryRoot);
            // Two distinct items added one after another give a count of 2, and clearing brings it
            // back to 0.
            Assert.AreEqual(ss.SelectionCount, 2);
            ss.ClearSelection();
            Assert.AreEqual(ss.SelectionCount, 0);

            // A null argument, or an object that is not an item such as a plain string, must
            // report not selected.
            Assert.IsFalse(ss.GetComponentSelected(null));
            Assert.IsFalse(ss.GetComponentSelected("asd"));
            
            // A null collection is passed with no type and with each selection type; the test only
            // requires that none of these calls throws.
            ss.SetSelectedComponents(null);
            ss.SetSelectedComponents(null, SelectionTypes.Add);
            ss.SetSelectedComponents(null, SelectionTypes.Auto);
            ss.SetSelectedComponents(null, SelectionTypes.Click);
            ss.SetSelectedComponents(null, SelectionTypes.Remove);
            ss.SetSelectedComponents(null, SelectionTypes.Replace);
            ss.SetSelectedComponents(null, SelectionTypes.Toggle);

            // With no selection type given, both items end up selected.
            ss.SetSelectedComponents(new[] { asdaObjectTemplate, fbLibraryRoot });
            Assert.IsTrue(ss.GetComponentSelected(asdaObjectTemplate));
            Assert.IsTrue(ss.GetComponentSelected(fbLibraryRoot));

            ss.SetSelectedComponents(new[] { asdaObjectTemplate, fbLibraryRoot }, SelectionTypes.Add);
            Assert.IsTrue(ss.GetComponentSelected(asdaObjectTemplate));
            Assert.IsTrue(ss.GetComponentSelected(fbLibraryRoot));

            // For Auto and Click the test asserts only on the first item passed.
            ss.SetSelectedComponents(new[] { asdaObjectTemplate, fbLibraryRoot }, SelectionTypes.Auto);
            Assert.IsTrue(ss.GetComponentSelected(asdaObjectTemplate));

            ss.SetSelectedComponents(new[] { asdaObjectTemplate, fbLibraryRoot }, SelectionTypes.Click);
            Assert.IsTrue(ss.GetComponentSelected(asdaObjectTemplate));

            ss.SetSelectedComponents(new[] { asdaObjectTemplate, fbLibraryRoot }, SelectionTypes.Replace);
            Assert.IsTrue(ss.GetComponentSelected(asdaObjectTemplate));
            Assert.IsTrue(ss.GetComponentSelected(fbLibraryRoot));

            // Toggle flips each item: both start selected after Replace, so one Toggle deselects
            // both and the second Toggle selects both again.
            ss.SetSelectedComponents(new[] { asdaObjectTemplate, fbLibraryRoot }, SelectionTypes.Toggle);
            Assert.IsFalse(ss.GetComponentSelected(asdaObjectTemplate));
            Assert.IsFalse(ss.GetComponentSelected(fbLibraryRoot));

            ss.SetSelectedComponents(new[] { asdaObjectTemplate, fbLibraryRoot }, SelectionTypes.Toggle);
            Assert.IsTrue(ss.GetComponentSelected(asdaObjectTemplate));
            Assert.IsTrue(ss.GetComponentSelected(fbLibraryRoot));

            // Remove deselects both items; the pairs below start from this empty state so that
            // each type is checked from nothing selected.
            ss.SetSelectedComponents(new[] { asdaObjectTemplate, fbLibraryRoot }, SelectionTypes.Remove);
            Assert.IsFalse(ss.GetComponentSelected(asdaObjectTemplate));
            Assert.IsFalse(ss.GetComponentSelected(fbLibraryRoot));

            ss.SetSelectedComponents(new[] { asdaObjectTemplate, fbLibraryRoot }, SelectionTypes.Add);
            Assert.IsTrue(ss.GetComponentSelected(asdaObjectTemplate));
            Assert.IsTrue(ss.GetComponentSelected(fbLibraryRoot));

            ss.SetSelectedComponents(new[] { asdaObjectTemplate, fbLibraryRoot }, SelectionTypes.Remove);
            // From an empty selection, Auto must select at least the first item.
            ss.SetSelectedComponents(new[] { asdaObjectTemplate, fbLibraryRoot }, SelectionTypes.Auto);
            Assert.IsTrue(ss.GetComponentSelected(asdaObjectTemplate));

            ss.SetSelectedComponents(new[] { asdaObjectTemplate, fbLibraryRoot }, SelectionTypes.Remove);
            ss.SetSelectedComponents(new[] { asdaObjectTemplate, fbLibraryRoot }, SelectionTypes.Click);
            Assert.IsTrue(ss.GetComponentSelected(asdaObjectTemplate));

            ss.SetSelectedComponents(new[] { asdaObjectTemplate, fbLibraryRoot }, SelectionTypes.Remove);
            // From an empty selection, Replace selects every item passed.
            ss.SetSelectedComponents(new[] { asdaObjectTemplate, fbLibraryRoot }, SelectionTypes.Replace);
            Assert.IsTrue(ss.GetComponentSelected(asdaObjectTemplate));
            Assert.IsTrue(ss.GetComponentSelected(fbLibraryRoot));

            ss.SetSelectedComponents(new[] { asdaObjectTemplate, fbLibraryRoot }, SelectionTypes.Remove);
            // From an empty selection, Toggle selects both items.
            ss.SetSelectedComponents(new[] { asdaObjectTemplate, fbLibraryRoot }, SelectionTypes.Toggle);
            Assert.IsTrue(ss.GetComponentSelected(asdaObjectTemplate));
            Assert.IsTrue(ss.GetComponentSelected(fbLibraryRoot));

            // Disposing the service must leave its selection count at zero; the project itself is
            // still disposed later in MyTestCleanup.
            ss.Dispose();
            Assert.AreEqual(ss.SelectionCount, 0);
        }
    }
}
