using System.IO;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Framework.Core.Tests
{
    [TestClass]
    public class ProjectCheckTests : CoreTestBase
    {
        [TestMethod]
        public void CheckProjectReportsAndRemovesItemWithoutParent()
        {
            string folder;
            var project = CreateProject(out folder);
            var pump = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "Pump", "Pump");
            pump.ManagementService.InsertChild(CommonItems.Item, "Motor", "Motor");
            // an item whose own link to a parent is missing
            var orphan = project.ManagementService.CreateItem(CommonItems.Item);

            var errors = project.ManagementService.CheckProject(false);
            Assert.AreEqual(1, errors.Count);
            StringAssert.Contains(errors[0], "не имеет родителя");
            Assert.IsFalse(orphan.Disposed);

            project.ManagementService.CheckProject(true);
            Assert.IsTrue(orphan.Disposed || !project.GetAllItems().Contains(orphan));
            Assert.AreEqual(0, project.ManagementService.CheckProject(false).Count);

            project.Dispose();
            Directory.Delete(folder, true);
        }

        [TestMethod]
        public void ItemXPathFindsByNamesAxesAndConditions()
        {
            string folder;
            var project = CreateProject(out folder);
            var root = project.RootItem;
            var pump = root.ManagementService.InsertChild(CommonItems.Item, "Pump", "Pump");
            var motor = pump.ManagementService.InsertChild(CommonItems.Item, "Motor", "Motor");
            var valve = root.ManagementService.InsertChild(CommonItems.Item, "Valve", "Valve");

            Assert.AreSame(motor, ItemXPath.Parse("Pump/Motor").FindOne(root));
            Assert.AreSame(valve, ItemXPath.Parse("/Valve").FindOne(motor));
            Assert.AreSame(pump, ItemXPath.Parse("parent::").FindOne(motor));
            CollectionAssert.AreEqual(new[] { valve }, ItemXPath.Parse("*[RefName.StartsWith(\"V\")]").FindMultiple(root).ToArray());
            Assert.IsNull(ItemXPath.Parse("Pump/Nothing").FindOne(root));

            project.Dispose();
            Directory.Delete(folder, true);
        }

        [TestMethod]
        public void MatchingAndNotConditionRejectsItem()
        {
            string folder;
            var project = CreateProject(out folder);
            var pump = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "Pump", "Pump");
            var valve = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "Valve", "Valve");
            var condition = new MultiCondition();
            condition.Conditions.Add(new EqualsRefNameCondition { Value = "Pump", CompareLogic = CompareLogic.Equal, CombineLogic = CombineLogic.AndNot });

            Assert.AreEqual(false, condition.CheckItem(pump));
            Assert.AreEqual(true, condition.CheckItem(valve));

            project.Dispose();
            Directory.Delete(folder, true);
        }

        [TestMethod]
        public void AskingForComparesKeepsNotEqual()
        {
            string folder;
            var project = CreateProject(out folder);
            var pump = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "Pump", "Pump");
            var condition = new EqualsExpressionCondition { Value = "RefName == \"Pump\"", CompareLogic = CompareLogic.NotEqual };

            CollectionAssert.Contains(condition.AvailableCompares, CompareLogic.NotEqual);
            Assert.AreEqual(CompareLogic.NotEqual, condition.CompareLogic);
            Assert.AreEqual(false, condition.CheckItem(pump));

            project.Dispose();
            Directory.Delete(folder, true);
        }

        [TestMethod]
        public void FullRefNameOfARootChildNamesTheItem()
        {
            string folder;
            var project = CreateProject(out folder);
            var root = project.RootItem;
            var pump = root.ManagementService.InsertChild(CommonItems.Item, "Pump", "Pump");
            var motor = pump.ManagementService.InsertChild(CommonItems.Item, "Motor", "Motor");
            var valve = root.ManagementService.InsertChild(CommonItems.Item, "Valve", "Valve");

            Assert.AreEqual("/Valve", valve.FullRefName);
            Assert.AreEqual("/Pump/Motor", motor.FullRefName);
            Assert.AreSame(valve, ItemXPath.Parse(valve.FullRefName).FindOne(motor));

            project.Dispose();
            Directory.Delete(folder, true);
        }

        [TestMethod]
        public void PaveTheWayStopsAtARootStep()
        {
            string folder;
            var project = CreateProject(out folder);
            var root = project.RootItem;
            var pump = root.ManagementService.InsertChild(CommonItems.Item, "Pump", "Pump");

            ItemXPath.Parse("/Pump/Motor").PaveTheWay(pump);
            Assert.IsNull(pump.FindChildByRefName("Motor"));

            project.Dispose();
            Directory.Delete(folder, true);
        }

        [TestMethod]
        public void ChildListsNotRequestedBeforeTheyAreOrderedAreEmptyAndKeepNothing()
        {
            string folder;
            var project = CreateProject(out folder);
            var pump = project.RootItem.ManagementService.InsertChild(CommonItems.Item, "Pump", "Pump");
            var motor = pump.ManagementService.InsertChild(CommonItems.Item, "Motor", "Motor");

            // Pump's ordered list is not built yet: without requestChilds there is nothing to give
            Assert.AreEqual(0, pump.ManagementService.GetUngroupedChilds(false).Count);
            Assert.AreEqual(0, pump.ManagementService.GetLinearChilds(false).Count);
            // and the empty answer is not kept for the next request
            CollectionAssert.AreEqual(new[] { motor }, pump.UngroupedChilds.ToArray());

            project.Dispose();
            Directory.Delete(folder, true);
        }
    }
}
