using System.Windows.Forms;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Archive.UI.Controls;
using SelbeLia.Hlp;
using TestSupport;

namespace SelbeLia.Archive.Tests
{
    /// <summary>A pin's archive page (WinForms, under Xvfb) on a pin of the host's object.</summary>
    [TestClass]
    public class PinPageTests
    {
        [ClassInitialize]
        public static void StartDisplay(TestContext context)
        {
            XDisplay.Start(490);
        }

        [ClassCleanup]
        public static void StopDisplay()
        {
            XDisplay.Stop();
        }

        [TestMethod]
        public void APinFlaggedOnThePinPageArchives()
        {
            var pin = (ITreePinHlp)ITreeObjectHlp.CreateHlp(ArchiveHost.Object.AddPin("Давление", 5));
            Assert.IsFalse(pin.DoArchiving);
            using (var page = new PinArchiveParams())
            {
                page.Init(pin, false);
                ((CheckBox)page.Controls.Find("checkBox1", true)[0]).Checked = true;
                page.ApplyChanges();
            }
            Assert.IsTrue(pin.DoArchiving);
        }
    }
}
