using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using AlvaVio.Library.Interop.WinAPI;
using Controllers.Ports;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Controllers.Tests
{
    /// <summary>
    /// A port's property page driven as the project tree's property frame drives it (IPropertyPage: objects,
    /// activate, edit, apply), shown in a WinForms window under Xvfb.
    /// </summary>
    [TestClass]
    public class PropertyPageTests
    {
        private static Process _xvfb;

        [ClassInitialize]
        public static void StartDisplay(TestContext context)
        {
            // WinForms under Mono needs an X display: without one a virtual display is started when Xvfb is installed.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")) && File.Exists("/usr/bin/Xvfb"))
            {
                var display = ":" + (90 + Process.GetCurrentProcess().Id % 100);
                _xvfb = Process.Start(new ProcessStartInfo("/usr/bin/Xvfb", display + " -nolisten tcp") { UseShellExecute = false });
                Environment.SetEnvironmentVariable("DISPLAY", display);
                for (var i = 0; i < 50 && !File.Exists("/tmp/.X11-unix/X" + display.Substring(1)); i++) Thread.Sleep(200);
            }
        }

        [ClassCleanup]
        public static void StopDisplay()
        {
            if (_xvfb != null && !_xvfb.HasExited)
                _xvfb.Kill();
        }

        [TestMethod]
        public void EthernetPageAppliesAValidAddressAndAnInvalidOneLeavesItClean()
        {
            var port = new EthernetInstance("Ethernet") { MainIPAddress = IPAddress.Loopback, ProtocolInstances = new ProtocolInstance[0] };
            var page = new EthernetPropPage();
            var frame = (IPropertyPage)page;
            using (var form = new Form())
            {
                frame.SetObjects(1, new object[] { new PortHostObject { Instance = port } });
                frame.Activate(IntPtr.Zero, new COMRECT { right = 400, bottom = 300 }, 0);
                form.Controls.Add(page);
                form.Show();
                var address = (TextBox)page.Controls.Find("ipAddressTextBox1", true)[0];
                Assert.AreEqual("127.0.0.1", address.Text);

                address.Text = "127.0.0.300";
                Assert.AreEqual(1, frame.IsPageDirty());

                address.Text = "127.0.0.5";
                Assert.AreEqual(0, frame.IsPageDirty());
                Assert.AreEqual(0, frame.Apply());
                Assert.AreEqual(IPAddress.Parse("127.0.0.5"), port.MainIPAddress);
                Assert.AreEqual(1, frame.IsPageDirty());
            }
        }
    }
}
