using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT.ViewModels;

namespace SelbeLia.Controllers.Tests
{
    /// <summary>
    /// OpcUaOtherSettingsValidate's three stages (empty, not a number, negative) as the settings view model runs them.
    /// </summary>
    [TestClass]
    public class OpcUaSettingsTests
    {
        [TestMethod]
        public void OtherSettings_EachFieldReportsOnlyItsFirstFailingStage()
        {
            var settings = new OpcUaOtherSettingsViewModel();
            settings.ReadPeriod = "";
            Assert.IsTrue(settings.HasErrors);
            Assert.AreEqual("1. * Поле ReadPeriod не может быть пустым", settings.ErrorsMessage.Trim());

            settings.ReadPeriod = "x";
            Assert.AreEqual("1. * Поле ReadPeriod должно иметь цифровое значение", settings.ErrorsMessage.Trim());

            settings.ReadPeriod = "-3";
            Assert.AreEqual("1. * Поле ReadPeriod должно быть положительным.", settings.ErrorsMessage.Trim());

            settings.ReadPeriod = "500";
            Assert.IsFalse(settings.HasErrors);
        }
    }
}
