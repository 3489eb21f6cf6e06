using System.Xml;
using AlvaVio.Library.Persistence;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Controllers.RT.Services.ControllerManager;

namespace SelbeLia.Controllers.RT.Tests
{
    /// <summary>
    /// The controller manager's settings as the type loader reads them: the platforms of the XML become the
    /// lookup by platform id that names a connected controller's modification.
    /// </summary>
    [TestClass]
    public class ServiceConfigTests
    {
        private static object Load(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml(xml);
            return PersistStreamWorker.GetWorker(typeof(ControllerManagerServiceConfig)).Load(doc.DocumentElement);
        }

        [TestMethod]
        public void PlatformsAreKeyedById()
        {
            var config = (ControllerManagerServiceConfig)Load(
                "<ControllerManagerService><Platforms>" +
                "<Platform Id=\"3\" Name=\"A\" DisplayName=\"Узел A\" /><Platform Id=\"7\" Name=\"B\" />" +
                "</Platforms></ControllerManagerService>");

            Assert.AreEqual(2, config.Platforms.Count);
            Assert.AreEqual("Узел A", config.Platforms[3].DisplayName);
            Assert.AreEqual("B", config.Platforms[7].Name);
            Assert.IsNull(config.Platforms[7].DisplayName);
        }
    }
}
