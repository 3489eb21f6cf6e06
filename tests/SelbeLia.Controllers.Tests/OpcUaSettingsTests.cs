using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT.ViewModels;

namespace SelbeLia.Controllers.Tests
{
    /// <summary>
    /// OpcUaOtherSettingsValidate's three stages (empty, not a number, negative) as the settings view model runs them;
    /// the settings window's Apply (OpcUaSettingsControl's Close closes its window).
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

        [TestMethod]
        public void Apply_ClosesTheSettingsWindowOnceTheSettingsAreValid()
        {
            var settings = new OpcUaSettingsControlViewModel();
            settings.Init(null, null);
            var closed = 0;
            settings.Close += () => closed++;
            // a reserve server's row as the connection settings control adds it, with an address that isn't OPC UA's
            settings.ConnectionSettings.AddHost("Сервер 1", "localhost:55000");

            settings.ApplyCommand.Execute(null);
            Assert.AreEqual(0, closed);

            settings.ConnectionSettings.HostChanged("Сервер 1", "opc.tcp://localhost:55000");
            settings.ApplyCommand.Execute(null);
            Assert.AreEqual(1, closed);
        }
    }
}
