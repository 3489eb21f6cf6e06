using System;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Microsoft.Win32;

namespace FB.Tests
{
    /// <summary>
    /// COM registration of a block class (StaticFBBase's ComRegisterFunction) into the registry
    /// (Mono's registry here).
    /// </summary>
    [TestClass]
    public class RegistrationTests
    {
        private static readonly string ClassKey = "CLSID\\" + typeof(ConfiguredBlock).GUID.ToString("B");

        [TestCleanup]
        public void RemoveClassKey()
        {
            Registry.ClassesRoot.DeleteSubKeyTree(ClassKey, false);
        }

        [TestMethod]
        public void Registering_WritesNameImagesAndCategories_UnregisteringRemovesImages()
        {
            // the CLSID key is written by the COM registration before it calls the register function
            Registry.ClassesRoot.CreateSubKey(ClassKey).Close();

            FBsRegistrator.Registering(typeof(ConfiguredBlock));

            using (var key = Registry.ClassesRoot.OpenSubKey(ClassKey))
            using (var images = key.OpenSubKey("Images"))
            {
                Assert.AreEqual("Тестовый блок", key.GetValue(null));
                Assert.AreEqual(@"Images\test.bmp", images.GetValue("ImageFile"));
                Assert.AreEqual("test.chm", images.GetValue("HelpFile"));
                Assert.AreEqual(42, images.GetValue("HelpID"));
                Assert.AreEqual(7, images.GetValue("ControllerCode"));
                Assert.IsNotNull(key.OpenSubKey("Implemented Categories\\{1f1ab72c-796d-42bf-89bd-a0f76a088274}"));
            }

            FBsRegistrator.Unregistering(typeof(ConfiguredBlock));

            using (var key = Registry.ClassesRoot.OpenSubKey(ClassKey))
                Assert.IsNull(key.OpenSubKey("Images"));
        }
    }
}
