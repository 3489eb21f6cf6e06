using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Scheme.Helper;

namespace SelbeLia.Scheme.Tests
{
    [TestClass]
    public class SchemeTests : SchemeTestBase
    {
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
