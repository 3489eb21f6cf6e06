using System.Web;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace InternetClient.Tests
{
    /// <summary>The settings cookie (serialized, packed, protected by the machine key).</summary>
    [TestClass]
    public class UserConfigTests
    {
        [TestMethod]
        public void SavedToTheCookie_LoadsBack()
        {
            var config = new UserConfig { UseDefaultLogin = true, DefaultUserName = "ivan", ShowTree = false };
            config.DocumentTypes.GetDocType(2).RefreshPeriod = "7";
            config.LastOpenDocumentInfo = new BusinessLogic.KeyAndObjectItemID(12, "Тренд 1");

            HttpCookie cookie = config.SaveToCookie();
            UserConfig loaded = UserConfig.TryLoadFromCookie(new HttpCookie(cookie.Name, cookie.Value));

            Assert.AreEqual(MyConsts.UserConfigCookieKey, cookie.Name);
            Assert.IsTrue(loaded.UseDefaultLogin);
            Assert.AreEqual("ivan", loaded.DefaultUserName);
            Assert.IsFalse(loaded.ShowTree);
            Assert.AreEqual("7", loaded.DocumentTypes.GetDocType(2).RefreshPeriod);
            Assert.AreEqual("Тренд 1", loaded.LastOpenDocumentInfo.Key);
        }

        [TestMethod]
        public void TamperedCookie_GivesTheDefaults()
        {
            var config = new UserConfig { UseDefaultLogin = true, DefaultUserName = "ivan" };
            string value = config.SaveToCookie().Value;
            char last = value[value.Length - 1];
            string tampered = value.Substring(0, value.Length - 1) + (last == 'A' ? 'B' : 'A');

            UserConfig loaded = UserConfig.TryLoadFromCookie(new HttpCookie(MyConsts.UserConfigCookieKey, tampered));

            Assert.IsFalse(loaded.UseDefaultLogin);
            Assert.IsNull(loaded.DefaultUserName);
        }
    }
}
