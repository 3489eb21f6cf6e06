using System;
using System.Globalization;
using AlvaVio.Library.LanguageService;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace AlvaVio.Framework.Core.Tests
{
    [TestClass]
    public class TypesManagerTests : CoreTestBase
    {
        [TestMethod]
        public void ShippedConfigurationAnswersTypeLookups()
        {
            var manager = TypesManager.Instance;
            Assert.AreSame(CommonItems.Item, manager.GetItemType("Item"));
            Assert.IsTrue(manager.GetItemType("RootItem").Is(CommonItems.Item));
            Assert.AreSame(CommonStores.XMLFileStore, manager.GetStoreType("XmlFileStore"));
            Assert.AreEqual(typeof(string), manager.GetPropertyType("DisplayName").ValueType);
            Assert.AreEqual("BaseProject", manager.DefaultProjectType.TypeName);
            Assert.AreEqual(typeof(ItemsManagementService), manager.ResolveType("ItemsManagementService"));
            // the derived type carries its base type's services
            Assert.IsNotNull(manager.GetItemType("GroupItem").GetServiceDef(typeof(ItemsManagementService)));
        }

        [TestMethod]
        public void MissingTypeNameIsReported()
        {
            var error = Assert.ThrowsException<ArgumentException>(() => TypesManager.Instance.GetItemType("NoSuchItem"));
            StringAssert.Contains(error.Message, "NoSuchItem");
            Assert.IsNull(TypesManager.Instance.TryGetType(TypeKind.Item, "NoSuchItem"));
        }

        [TestMethod]
        public void TypeNamesAreLocalizedFromTheLocalizationFolder()
        {
            var manager = TypesManager.Instance;
            var language = LanguageService.CurrentLanguage;
            try
            {
                LanguageService.CurrentLanguage = new CultureInfo("en");
                Assert.AreEqual("Item", manager.GetLocalizedStringByValue(TypeKind.Item, "DisplayName", "Элемент"));
                Assert.AreEqual("XML file", manager.GetLocalizedStringByValue(TypeKind.Store, "DisplayName", "Файл XML"));
                // a string without a translation stays as written
                Assert.AreEqual("Корень проекта", manager.GetLocalizedStringByValue(TypeKind.Item, "DisplayName", "Корень проекта"));
                LanguageService.CurrentLanguage = LanguageService.NeutralCulture;
                Assert.AreEqual("Элемент", manager.GetLocalizedStringByValue(TypeKind.Item, "DisplayName", "Элемент"));
            }
            finally
            {
                LanguageService.CurrentLanguage = language;
            }
        }
    }
}
