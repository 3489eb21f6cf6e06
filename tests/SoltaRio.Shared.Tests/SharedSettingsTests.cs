using System;
using System.Collections.Generic;
using System.Configuration;
using System.Security.Cryptography;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SoltaRio.Shared.CommonSettings.Common;
using SoltaRio.Shared.CommonSettings.Specific;
using SoltaRio.Shared.WithWixSetupLibrary;

namespace SoltaRio.Shared.Tests
{
    [TestClass]
    public class SharedSettingsTests
    {
        private static NameValuesCollection Section(params string[] keys)
        {
            var section = new NameValuesCollection();
            foreach (var key in keys)
                section.Add(key, new List<string> { key + "-value" });
            return section;
        }

        [TestMethod]
        public void MissingRequiredGlobalSettingIsReportedWithItsKey()
        {
            var complete = new GlobalSettings("svc", "base", "data", Section("UserSettingsRelativePath", "Version", "Suffix"), "full", "roaming");
            Assert.AreEqual("Suffix-value", complete.Suffix);

            var error = Assert.ThrowsException<ConfigurationErrorsException>(() =>
                new GlobalSettings("svc", "base", "data", Section("UserSettingsRelativePath", "Version"), "full", "roaming"));
            StringAssert.Contains(error.Message, "\"Suffix\"");
        }

        [TestMethod]
        public void CryptxtTextIsReadBackOnlyWithTheSameKey()
        {
            var text = StringCipher.Encrypt(@"%ApplicationData%\AlvaVio\Данные", CryptoConsts.Key);
            Assert.AreNotEqual(StringCipher.Encrypt(@"%ApplicationData%\AlvaVio\Данные", CryptoConsts.Key), text);
            Assert.AreEqual(@"%ApplicationData%\AlvaVio\Данные", StringCipher.Decrypt(text + "\r\n", CryptoConsts.Key));
            string withOtherKey = null;
            try { withOtherKey = StringCipher.Decrypt(text, "other"); }
            catch (CryptographicException) { }
            Assert.AreNotEqual(@"%ApplicationData%\AlvaVio\Данные", withOtherKey);
        }
    }
}
