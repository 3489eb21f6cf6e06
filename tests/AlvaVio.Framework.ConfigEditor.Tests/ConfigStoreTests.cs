using System;
using System.IO;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.DataModel.Types.Persist;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Library;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TestSupport;

namespace AlvaVio.Framework.ConfigEditor.Tests
{
    /// <summary>
    /// The config editor's store (XmlConfigStoreService, reached through the store type XmlConfigStore of 012's
    /// Config\Types): a configuration folder (Config\Types\*.xml) opened as a project, saved to another folder and
    /// created from the NewConfig template, on the shipped type configuration.
    /// </summary>
    [TestClass]
    public class ConfigStoreTests
    {
        private static string _folder;

        private const string Sample = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Types>
  <PropertyType Name=""Sample.Length"" DisplayName=""Длина"" ValueType=""System.Double"" Category=""Размеры"" />
  <PropertyType Name=""Sample.Period"" DisplayName=""Период"" ValueType=""System.TimeSpan"" />
  <LinkType Name=""Sample.Feeds"" DisplayName=""Питает"" SingleSource=""true"" />
  <ItemType Name=""Sample.Pipe"" DisplayName=""Труба"" BaseType=""Sample.Part"">
    <ItemPropertiesSetService>
      <Property TypeName=""Sample.Length"" Value=""2.5"" />
    </ItemPropertiesSetService>
    <ItemsManagementService>
      <ChildItems>
        <ChildItem TypeName=""Sample.Part"" RefName=""Valve"" MinCount=""1"" MaxCount=""1"" />
      </ChildItems>
    </ItemsManagementService>
  </ItemType>
  <ItemType Name=""Sample.Part"" DisplayName=""Деталь"" BaseType=""Item"" />
  <ItemType Name=""Sample.Pump"" DisplayName=""Насос"" BaseType=""Sample.Missing"" />
</Types>";

        [AssemblyInitialize]
        public static void Init(TestContext context)
        {
            TypesEnvironment.Start(290);
            _folder = TypesEnvironment.NewFolder("configeditor-tests-");
        }

        [AssemblyCleanup]
        public static void Cleanup()
        {
            TypesEnvironment.Stop();
            Directory.Delete(_folder, true);
        }

        private static StoreService Store(string name)
        {
            var store = TypesManager.Instance.GetStoreType("XmlConfigStore").CreateInstance().GetService<StoreService>();
            store.SetLocationByProjectName(_folder, name);
            return store;
        }

        private static StoreService SampleStore(string name)
        {
            var types = Path.Combine(_folder, name, "Config", "Types");
            Directory.CreateDirectory(types);
            File.WriteAllText(Path.Combine(types, "Sample.xml"), Sample);
            return Store(name);
        }

        private static ItemInstance Type(ProjectInstance project, string group, string name)
        {
            return project.RootItem.FindChildByRefName(group).FindChildByRefName(name);
        }

        private static PersistTypeBase Saved(string project, string name)
        {
            var file = XmlSerializerCache.Load<PersistTypesFile>(Path.Combine(_folder, project, "Config", "Types", "Sample.xml"));
            return file.Types.Single(type => type.Name == name);
        }

        [TestMethod]
        public void AConfigurationFolderOpensAsAProjectAndSavesToAnotherFolder()
        {
            var store = SampleStore("Plant");
            var project = store.OpenProject();

            // Pipe is read before its base type Part: the second pass still links them
            var pipe = Type(project, "Items", "Sample.Pipe");
            Assert.AreSame(Type(project, "Items", "Sample.Part"), pipe.FollowLink(TypesManager.Instance.GetLinkType("Config.BaseType")).Single());
            Assert.AreEqual("Valve", pipe.FindChildByRefName("ItemsManagement").OrderedChilds.Single().RefName);

            store.SaveProjectAs(_folder, "Copy");

            var savedPipe = (PersistItemType)Saved("Copy", "Sample.Pipe");
            Assert.AreEqual("Sample.Part", savedPipe.BaseType);
            CollectionAssert.AreEquivalent(new[] { "ItemPropertiesSet", "ItemsManagement" }, savedPipe.OtherElements.Select(e => e.Name).ToList());
            Assert.AreEqual("Item", Saved("Copy", "Sample.Part").BaseType);
            Assert.IsTrue(((PersistLinkType)Saved("Copy", "Sample.Feeds")).SingleSource);
            var length = (PersistPropertyType)Saved("Copy", "Sample.Length");
            Assert.AreEqual("System.Double", length.ValueType);
            Assert.AreEqual("Размеры", length.Category);
            Assert.IsFalse(File.Exists(Path.Combine(_folder, "Plant", "lock")));

            // the copy opens again with the services' settings it was saved with
            store.ProjectDisposed();
            var copy = Store("Copy").OpenProject();
            var copiedPipe = Type(copy, "Items", "Sample.Pipe");
            Assert.AreEqual("Valve", copiedPipe.FindChildByRefName("ItemsManagement").OrderedChilds.Single().RefName);
            Assert.AreEqual("2.5", copiedPipe.FindChildByRefName("ItemPropertiesSet").OrderedChilds.Single().GetPropertyValue<string>("Value"));
        }

        [TestMethod]
        public void ANewConfigurationIsFilledFromTheTemplateAndFoundByTheScan()
        {
            var store = Store("Fresh");
            var project = store.CreateProject(TypesManager.Instance.GetProjectType("ConfigEditor.ConfigProject"));

            Assert.IsNotNull(Type(project, "Items", "UserItem"));
            Assert.IsTrue(File.Exists(Path.Combine(_folder, "Fresh", "Config", "Types", "UserItems.xml")));
            var found = store.ScanExistingProjects(_folder, 1, int.MaxValue).Select(info => info.ProjectName).ToList();
            CollectionAssert.Contains(found, "Fresh");

            // a second store can't open the folder while the first holds its lock
            Assert.IsTrue(Store("Fresh").IsProjectLocked);
            Assert.ThrowsException<InvalidOperationException>(() => Store("Fresh").OpenProject());

            store.DeleteProject();
            Assert.IsFalse(Directory.Exists(Path.Combine(_folder, "Fresh")));
        }

        [TestMethod]
        public void OpeningAgainAddsNoSecondServiceDefsToTheProjectAndVisualMetaTypes()
        {
            SampleStore("Twice").OpenProject().Dispose();
            Store("Twice").OpenProject();

            foreach (var metaType in new[] { "Config.ProjectType", "Config.VisualType" })
            {
                var config = (ItemsManagementConfig)TypesManager.Instance.GetItemType(metaType).GetServiceDef(typeof(ItemsManagementService)).ServiceConfig;
                var refNames = config.ChildItems.ChildItems.Select(def => def.RefName).ToList();
                Assert.AreNotEqual(0, refNames.Count, metaType);
                CollectionAssert.AllItemsAreUnique(refNames, metaType);
            }
        }

        [TestMethod]
        public void UnknownNamesAndOtherValueTypesAreKept()
        {
            var store = SampleStore("Odd");
            var project = store.OpenProject();

            // a base type found nowhere gets a placeholder under InvalidTypes and is saved back under its name
            var missing = Type(project, "InvalidTypes", "Sample.Missing");
            Assert.AreSame(missing, Type(project, "Items", "Sample.Pump").FollowLink(TypesManager.Instance.GetLinkType("Config.BaseType")).Single());
            // a value type without a kind of its own is kept by name
            Assert.AreEqual("Другой", Type(project, "Properties", "Sample.Period").GetPropertyValue("ValueType").ToString());

            store.SaveProject();

            Assert.AreEqual("Sample.Missing", Saved("Odd", "Sample.Pump").BaseType);
            Assert.AreEqual("System.TimeSpan", ((PersistPropertyType)Saved("Odd", "Sample.Period")).ValueType);
        }
    }
}
