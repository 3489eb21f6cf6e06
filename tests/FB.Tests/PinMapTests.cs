using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlvaVio.Library.Interop.WinAPI;
using FB.Persist;
using FB.TreeStruct.Properties;
using FB.TreeStruct.Properties.View;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Hlp;
using SelbeLiaLib;
using RuntimeHost.StandIn;

namespace FB.Tests
{
    /// <summary>
    /// A block's pin map as the host builds it (IPersistStreamInit.InitNew, then Save and Load over
    /// the host's stream), from the class configuration in Config\DynamicFBConfig.
    /// </summary>
    [TestClass]
    public class PinMapTests
    {
        private static ConfiguredBlock CreateNew()
        {
            var fb = new ConfiguredBlock();
            ((IPersistStreamInit)fb).InitNew();
            return fb;
        }

        private static ConfiguredBlock SaveAndLoad(ConfiguredBlock fb)
        {
            var stream = new MemoryComStream();
            ((IPersistStreamInit)fb).Save(stream, true);
            stream.Stream.Position = 0;
            var loaded = new ConfiguredBlock();
            ((IPersistStreamInit)loaded).Load(stream);
            return loaded;
        }

        private static string Describe(FBDesignBase fb)
        {
            return string.Join("; ", fb.GetAllItems(true).Select(i =>
                i.LongName + "#" + i.ID + (i is PinDef ? ":" + ((PinDef)i).Type + ":" + i.ValueType + "=" + ((PinDef)i).DefaultValue : "")));
        }

        [TestMethod]
        public void PinMap_WithPinAddedInTheTree_IsSavedAndLoadedBack()
        {
            var project = new HostApplication().OpenProject("Проект", Path.Combine(Path.GetTempPath(), "FB.Tests"));
            var fb = new ConfiguredBlock { Limit = 12 };
            HostTreeItem item = project.ObjTree.Root.AddObject("Блок", fb);

            ((IFBContentControl)fb).CreateChild(item, "Доп");

            StringAssert.StartsWith(item.AppliedChanges.Last(), "Добавление Доп1");
            var loaded = SaveAndLoad(fb);
            Assert.AreEqual(Describe(fb), Describe(loaded));
            StringAssert.EndsWith(Describe(loaded), "; Доп1#1024:Pin:System.Int32=5");
            Assert.AreEqual(12, loaded.Limit);
            Assert.IsTrue(loaded.PinByID(1024).IsChanged);
            Assert.IsFalse(loaded.PinByID(1).IsChanged);
        }

        [TestMethod]
        public void PinMap_FromConfiguration()
        {
            var fb = CreateNew();

            Assert.AreEqual(
                "In#1:Pin:System.Double=1.5; Out#2:Pout:System.Double=; Inputs#3; Inputs.In1#196608:Pin:System.Boolean=; " +
                "Inputs.In2#196609:Pin:System.Boolean=; Inputs.In3#196610:Pin:System.Boolean=; Channels#4",
                Describe(fb));
            // pins are numbered by ID across groups
            Assert.AreEqual(0, fb.get_ItemGlobalIndex(1));
            Assert.AreEqual(2, fb.get_ItemGlobalIndex(ItemDef.CreateID(0, 3)));
            Assert.AreSame(fb.PinByID(ItemDef.CreateID(1, 3)), fb.GetItemByID(ItemDef.CreateID(1, 3)));
        }

        [TestMethod]
        public void Block_WithoutConfiguration_HasNoPinsEventsOrRights()
        {
            var fb = new UnconfiguredBlock();
            ((IPersistStreamInit)fb).InitNew();

            Assert.AreEqual(0, fb.GetAllPinsAndPouts().Length);
            Assert.IsNull(fb.GetEvents());
            Assert.AreEqual(0, fb.GetRights().Length);
            Assert.ThrowsException<ArgumentException>(() => fb.GetRawRightByID(Guid.NewGuid().ToString()));
        }

        [TestMethod]
        public void PinPropertyMarkedRefresh_IsAppliedToItsPin()
        {
            var type = new PropertyType { PropID = 30, Name = "Адрес", Type = "int", Scope = PropertyScope.Pin, Refresh = true };
            var property = (PinPropertyInstance)PropertyInstance.CreatePropertyInstance(type);
            var props = new ObjectWithPinProps(new[] { property }, 1);

            props.GetProperties(null)[0].SetValue(props, 16);
            props.ApplyChanges();

            Assert.AreEqual(16, property[1]);
        }

        [TestMethod]
        public void ChangedGroup_IsStoredWithoutDuplicatingItsPins()
        {
            var fb = CreateNew();
            var group = fb.Root.AddGroup(fb.GetNextID(), "Extra");
            group.AddPin(0, "A", PinType.Pout, typeof(string), "x");
            group.IsChanged = true;
            ((IFBControl)fb).RefreshTree();

            var loaded = SaveAndLoad(fb);

            Assert.AreEqual(Describe(fb), Describe(loaded));
            Assert.AreEqual(1, ((FBGroup)loaded["Extra"]).Items.Count);
        }
    }
}
