using System;
using System.Net;
using System.Windows.Forms;
using AlvaVio.Library.Interop.WinAPI;
using Controllers.Ports;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TestSupport;

namespace Controllers.Tests
{
    /// <summary>
    /// A port's property page driven as the project tree's property frame drives it (IPropertyPage: objects,
    /// activate, edit, apply), shown in a WinForms window under Xvfb.
    /// </summary>
    [TestClass]
    public class PropertyPageTests
    {
        [ClassInitialize]
        public static void StartDisplay(TestContext context)
        {
            XDisplay.Start(90);
        }

        [ClassCleanup]
        public static void StopDisplay()
        {
            XDisplay.Stop();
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

        [TestMethod]
        public void EthernetPageLeavesAnEmptyPortClean()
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
                var portBox = (TextBox)page.Controls.Find("textBoxIPPort", true)[0];

                portBox.Text = "";
                Assert.AreEqual(1, frame.IsPageDirty());

                portBox.Text = "5001";
                Assert.AreEqual(0, frame.IsPageDirty());
                Assert.AreEqual(0, frame.Apply());
                Assert.AreEqual(5001, port.UDPRemotePort);
            }
        }
    }
}
