using System.Collections.Generic;
using AlvaVio.Library.Persistence;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Library.Tests
{
    /// <summary>
    /// Settings kept as XML the way the config store and the property helpers call the workers.
    /// </summary>
    [TestClass]
    public class PersistenceTests
    {
        public class PersistSample
        {
            [Persistent(Name = "Caption")]
            public string Title;

            [Persistent(SerializeDefaultValue = DefaultValuePersistence.Hide, DefaultValue = 5)]
            public int Count = 5;

            [Persistent(Name = "Items", XmlItemName = "Item")]
            public List<string> Values = new List<string>();
        }

        [TestMethod]
        public void XmlWorker_UsesPersistentNames_AndReadsTheElementBack()
        {
            var sample = new PersistSample { Title = "Насос", Values = { "a", "b" } };
            var element = new XmlPersistStreamWorker { SavingObject = sample }.SaveToXmlElement("PumpService");

            Assert.AreEqual("PumpService", element.Name);
            Assert.AreEqual("Насос", element["Caption"].InnerText);
            Assert.IsNull(element["Count"]);
            Assert.AreEqual(2, element["Items"].GetElementsByTagName("Item").Count);

            var loaded = (PersistSample) new XmlPersistStreamWorker { PersistClassType = typeof(PersistSample) }.Load(element);
            Assert.AreEqual("Насос", loaded.Title);
            Assert.AreEqual(5, loaded.Count);
            CollectionAssert.AreEqual(new[] { "a", "b" }, loaded.Values);
        }

        [TestMethod]
        public void WorkerForObject_LoadsPackedStringIntoTheSameObject()
        {
            var packed = PersistStreamWorker.GetWorkerForObject(new PersistSample { Title = "x", Count = 9 }).SaveToPackedString();
            var target = new PersistSample();

            var result = PersistStreamWorker.GetWorkerForObject(target).LoadFromPackedString(packed);

            Assert.AreSame(target, result);
            Assert.AreEqual("x", target.Title);
            Assert.AreEqual(9, target.Count);
        }

        [TestMethod]
        public void DynamicObject_RecreatesObjectOfStoredType()
        {
            var text = new DynamicObject(new PersistSample { Title = "y" }).SaveToString();

            var loaded = DynamicObject.LoadObjectFromString(text);

            Assert.IsInstanceOfType(loaded, typeof(PersistSample));
            Assert.AreEqual("y", ((PersistSample) loaded).Title);
        }
    }
}
