using System;
using System.Linq;
using System.Reflection;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using AlvaVio.Framework.SelbeLia;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Library;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Types;
using TestSupport;

namespace AlvaVio.Framework.Tests
{
    /// <summary>
    /// The SelbeLia catalogue on the shipped type configuration (the core's Config\Types with 038's Scheme.xml and
    /// 017's SelbeLia.xml beside it), loaded as the IDE does at start, and SelbeLiaUtils' rules on a project in the
    /// XML store.
    /// </summary>
    [TestClass]
    public class SelbeLiaCatalogueTests
    {
        [AssemblyInitialize]
        public static void Init(TestContext context)
        {
            TypesEnvironment.Start(190);
        }

        [AssemblyCleanup]
        public static void Cleanup()
        {
            TypesEnvironment.Stop();
        }

        private static ProjectInstance CreateProject(ProjectTemplateType template = null)
        {
            string folder;
            return TypesEnvironment.CreateProject("selbelia-tests-", out folder, template);
        }

        private static ItemInstance Add(ItemInstance parent, ItemType type, string name)
        {
            return parent.ManagementService.InsertChild(type, name, name);
        }

        private static void Reference(ItemInstance owner, string path, ItemInstance target)
        {
            var node = owner;
            foreach (var part in path.Split('/'))
                node = node.FindChildByRefName(part) ?? Add(node, CommonItems.Item, part);
            target.GetService<LinksManagementService>().SetLink(CommonLinks.Reference, node, LinkDirection.Backward);
        }

        [TestMethod]
        public void EveryCatalogueTypeAndPropertyResolvesOnTheShippedConfiguration()
        {
            foreach (var catalogue in new[] { typeof(SelbeLiaTypes), typeof(SelbeLiaProperties) })
                foreach (var property in catalogue.GetProperties(BindingFlags.Public | BindingFlags.Static))
                    Assert.IsNotNull(property.GetValue(null), catalogue.Name + "." + property.Name);

            Assert.IsTrue(SelbeLiaTypes.Controller.Is(SelbeLiaTypes.ObjectOrTagBase));
            Assert.AreEqual(typeof(TimeSpan), SelbeLiaProperties.WDTTimeout.ValueType);
            Assert.AreEqual(SelbeLiaTypes.GeneralProject, SelbeLiaTypes.GeneralProjectTemplate.ProjectType);
            Assert.AreEqual(SelbeLiaTypes.GeneralProject, CreateProject(SelbeLiaTypes.GeneralProjectTemplate).ProjectType);
        }

        [TestMethod]
        public void AnUnloadDropsTheCachedTypes()
        {
            var before = SelbeLiaTypes.Controller;
            TypesManager.UnloadInstance();
            TypesManager.InitInstance(new[] { PathUtils.GetAssemblyDirectory(typeof(TypesManager)) });

            Assert.AreNotSame(before, SelbeLiaTypes.Controller);
            Assert.AreSame(TypesManager.Instance.GetItemType("SelbeLia.System.Controller"), SelbeLiaTypes.Controller);
        }

        [TestMethod]
        public void ObjectsRunInATaskOnlyWhereAControllerTakesThem()
        {
            var project = CreateProject();
            var systemRoot = Add(project.RootItem, CommonItems.Item, "SystemRoot");
            var objects = Add(project.RootItem, CommonItems.Item, "Objects");
            var obj = Add(objects, SelbeLiaTypes.Object, "Pump");
            var nested = Add(obj, SelbeLiaTypes.Object, "Valve");

            // no controller in the project: nothing runs
            Assert.IsNull(SelbeLiaUtils.GetMainController(project));
            Assert.IsFalse(SelbeLiaUtils.IsInTask(obj));

            var first = Add(systemRoot, SelbeLiaTypes.Controller, "PLC1");
            var second = Add(systemRoot, SelbeLiaTypes.Controller, "PLC2");
            Assert.AreSame(first, SelbeLiaUtils.GetMainController(project));
            CollectionAssert.AreEqual(new[] { first, second }, SelbeLiaUtils.GetProjectControllers(project).ToList());

            // without a reference an object falls back to the main controller, a nested one asks its parent
            Assert.IsTrue(SelbeLiaUtils.IsInTask(obj));
            Assert.IsTrue(SelbeLiaUtils.IsInTask(nested));
            Assert.IsTrue(SelbeLiaUtils.IsItemInTask(nested));

            Reference(obj, "Settings/ControllerRef", second);
            Assert.IsTrue(SelbeLiaUtils.IsInTask(obj));

            // disabled execution wins over the controller
            obj.SetProperty(SchemeProperties.ObjectDisableExecutionProperty, true);
            Assert.IsFalse(SelbeLiaUtils.IsInTask(obj));
            Assert.IsFalse(SelbeLiaUtils.IsItemInTask(nested));
            Assert.IsFalse(SelbeLiaUtils.IsItemInTask(null));
        }

        [TestMethod]
        public void ChannelSystemTagsUnderAProtocolStayOutOfTheTask()
        {
            var project = CreateProject();
            var protocol = Add(project.RootItem, SelbeLiaTypes.Protocol, "Modbus");
            var channel = Add(protocol, SelbeLiaTypes.Channel, "Channel1");
            var tag = Add(protocol, SchemeTypes.Var, "Level");

            Assert.IsTrue(SelbeLiaUtils.IsItemInTask(tag));
            // a tag that only carries a system name is no system tag: the channel did not create it
            var input = Add(channel, SchemeTypes.Var, "Input");
            Assert.IsFalse(SelbeLiaUtils.IsChannelInOrOutParam(input));
            Assert.IsFalse(SelbeLiaUtils.IsChannelSystemAttr(input));
            Assert.IsTrue(SelbeLiaUtils.IsItemInTask(input));
        }

        [TestMethod]
        public void TheArchiveIndexIsThePositionOfTheReferencedArchive()
        {
            var project = CreateProject();
            var archives = Add(project.RootItem, CommonItems.Item, "Archives");
            Add(archives, SelbeLiaTypes.Archive, "Minutes");
            var hours = Add(archives, SelbeLiaTypes.Archive, "Hours");
            Add(archives, SelbeLiaTypes.EventsArchive, "Journal");
            var alarms = Add(archives, SelbeLiaTypes.EventsArchive, "Alarms");
            var obj = Add(project.RootItem, SelbeLiaTypes.Object, "Pump");

            Assert.AreEqual(0, SelbeLiaUtils.GetObjectDataArchiveIndex(obj));
            Assert.AreEqual(0, SelbeLiaUtils.GetObjectEventsArchiveIndex(obj));

            Reference(obj, "Settings/DataArchiveRef", hours);
            Reference(obj, "Settings/EventsArchiveRef", alarms);
            Assert.AreEqual(1, SelbeLiaUtils.GetObjectDataArchiveIndex(obj));
            Assert.AreEqual(1, SelbeLiaUtils.GetObjectEventsArchiveIndex(obj));
        }
    }
}
