using AlvaVio.Library.Persistence;
using Controllers.RT.ControllerFeatures;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Controllers.Tests
{
    /// <summary>
    /// The program's needs checked against the features a controller reports (the JSON of its
    /// features reply, read as ControllerDriver reads it), with the names from ControllerFeatures.xml.
    /// </summary>
    [TestClass]
    public class ControllerFeaturesTests
    {
        private static ControllerFeaturesData Reported(string json)
        {
            return JsonSerializerHlp.ReadFromString<ControllerFeaturesData>(json);
        }

        [TestMethod]
        public void OptionTheControllerLacksIsRefusedByName()
        {
            var manager = new ControllerFeaturesManager();
            manager.SetUseFeature(FeatureOptions.PLC_OPTION_RESERV);
            string error = "";

            bool ok = manager.CheckProgramFeatures(Reported("{\"availableFeatures\":64,\"parameters\":{}}"), ref error);

            Assert.IsFalse(ok);
            Assert.AreEqual("Недоступны опции : MSRT-Red", error);
        }

        [TestMethod]
        public void OptionTheControllerHasPasses()
        {
            var manager = new ControllerFeaturesManager();
            manager.SetUseFeature(FeatureOptions.PLC_OPTION_DB);
            string error = "unchanged";

            Assert.IsTrue(manager.CheckProgramFeatures(Reported("{\"availableFeatures\":64,\"parameters\":{}}"), ref error));
            Assert.AreEqual("unchanged", error);
        }

        [TestMethod]
        public void ParameterLimitsAreSummedAndCheckedAgainstTheController()
        {
            var manager = new ControllerFeaturesManager();
            manager.AddFeatureParameter(FeatureParameters.SessionsLimit, 2);
            manager.AddFeatureParameter(FeatureParameters.SessionsLimit, 3);
            manager.AddPLCFeautureBySubtype(null);
            manager.AddFeatureParameter(FeatureParameters.DriverMQTT, 1);
            string error = "";

            bool ok = manager.CheckProgramFeatures(Reported("{\"availableFeatures\":0,\"parameters\":{\"1\":4}}"), ref error);

            Assert.IsFalse(ok);
            Assert.AreEqual("Превышено ограничение для Кол-во сессий : Доступное - 4, Требуемое - 5; Недоступна поддержка : Драйвер MQTT; ", error);
            CollectionAssert.AreEqual(new[] { 0, 5, 0, 0, 0, 0 }, manager.UsedFeatureParamsArray.Take(6).ToArray());
        }
    }
}
