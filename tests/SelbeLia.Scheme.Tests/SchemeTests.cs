using System;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Library;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using SelbeLia.Types;

namespace SelbeLia.Scheme.Tests
{
    [TestClass]
    public class SchemeTests : SchemeTestBase
    {
        [TestMethod]
        public void SchemeTypesPropertiesAndLinksResolveFromTheShippedConfiguration()
        {
            Assert.IsNotNull(SchemeTypes.ProgramST);
            Assert.IsNotNull(SchemeTypes.ProgramFBD);
            Assert.IsNotNull(SchemeTypes.POUType);
            Assert.IsTrue(SchemeTypes.ProgramST.Is(CommonItemsItem()));
            Assert.AreEqual(typeof(AccessTypes), SchemeProperties.AccessType.ValueType);
            Assert.AreEqual(typeof(ModifierTypes), SchemeProperties.ModifierType.ValueType);
            Assert.IsNotNull(SchemeLinks.InLink);
            Assert.IsNotNull(SchemeLinks.OutLink);
        }

        private static ItemType CommonItemsItem()
        {
            return TypesManager.Instance.GetItemType("Item");
        }

        [TestMethod]
        public void DataTypesHelperMapsSTNamesAndNetTypesBothWays()
        {
            Assert.AreEqual(typeof(short), DataTypesHelper.STtoType("int"));
            Assert.AreEqual(typeof(TimeSpan), DataTypesHelper.STtoType("TIME"));
            Assert.AreEqual(typeof(string), DataTypesHelper.STtoType("STRING[80]"));
            Assert.AreEqual(typeof(double), DataTypesHelper.STtoType("LINT", true));
            Assert.AreEqual(typeof(long), DataTypesHelper.STtoType("LINT"));
            Assert.IsNull(DataTypesHelper.STtoType("NO_SUCH_TYPE"));

            Assert.AreEqual("DATE_AND_TIME", DataTypesHelper.TypeToST(typeof(DateTime)));
            Assert.AreEqual(typeof(ushort), DataTypesHelper.STtoType(DataTypesHelper.TypeToST(typeof(ushort))));
            Assert.AreEqual("[не найден]", DataTypesHelper.TypeToST(typeof(decimal)));
        }
    }
}
