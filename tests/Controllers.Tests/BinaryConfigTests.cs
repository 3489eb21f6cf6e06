using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Controllers.Configuration;
using Controllers.ControllerTypes;
using Controllers.Ports;
using Controllers.RT;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SelbeLia.Hlp;
using SelbeLiaLib;

namespace Controllers.Tests
{
    /// <summary>
    /// ControllerConfig written to its binary form through BinaryConfig, as the drivers take it: the main and
    /// the reserve images of a redundant controller.
    /// </summary>
    [TestClass]
    public class BinaryConfigTests
    {
        private static ControllerConfig SmallConfig()
        {
            var config = new ControllerConfig { Instance = new WindowsControllerInstance("Windows") };
            config.AddTask(new RedundancyTask(config, new List<PortInstance>()));
            config.AddGlobalPin(new PinIDInItem(5, 0, PinTypes.PT_PIN, ItemPinType.Direct), typeof(int), false);
            config.AddGlobalPin(new PinIDInItem(6, 0, PinTypes.PT_POUT, ItemPinType.Direct), typeof(double), false);
            return config;
        }

        [TestMethod]
        public void MainAndReserveImagesShareTheVersionId()
        {
            var binary = new BinaryConfig(null, SmallConfig(), true);

            byte[] main = binary.MainConfig;
            byte[] reserve = binary.ReservConfig;

            Assert.AreEqual(main.Length, BitConverter.ToInt32(main, 0));
            Assert.AreEqual(2, BitConverter.ToUInt16(main, ControllerConfig.HeaderSize));
            CollectionAssert.AreEqual(main.Skip(ControllerConfig.VersionIDOffset).Take(16).ToArray(), binary.ConfigVersionID);
            CollectionAssert.AreEqual(binary.ConfigVersionID, reserve.Skip(ControllerConfig.VersionIDOffset).Take(16).ToArray());
            Assert.IsTrue(binary.ConfigVersionID.Any(b => b != 0));
            CollectionAssert.AreNotEqual(main, reserve);
            Assert.IsTrue(binary.Config.RedundancyTask.MainControllerConfigTask);
        }

        [TestMethod]
        public void EachImageNamesThePeerAddressesOfBothEthernetPorts()
        {
            var config = new ControllerConfig { Instance = new WindowsControllerInstance("Windows") };
            var ports = new List<PortInstance>
            {
                new EthernetInstance("Ethernet") { MainIPAddress = IPAddress.Parse("10.0.0.1"), RedundancyIPAddress = IPAddress.Parse("10.0.1.1") },
                new EthernetInstance("Ethernet") { MainIPAddress = IPAddress.Parse("10.0.0.2"), RedundancyIPAddress = IPAddress.Parse("10.0.1.2") },
            };
            config.AddTask(new RedundancyTask(config, ports));

            var binary = new BinaryConfig(null, config, true);

            // the main controller is given the reserve one's addresses, the reserve controller the main one's
            StringAssert.Contains(Encoding.ASCII.GetString(binary.MainConfig), "10.0.1.1,10.0.1.2");
            StringAssert.Contains(Encoding.ASCII.GetString(binary.ReservConfig), "10.0.0.1,10.0.0.2");
        }

        [TestMethod]
        public void VersionIdFollowsTheContent()
        {
            var first = new BinaryConfig(null, SmallConfig(), false);
            var same = new BinaryConfig(null, SmallConfig(), false);
            var changed = SmallConfig();
            changed.AddGlobalPin(new PinIDInItem(7, 0, PinTypes.PT_PIN, ItemPinType.Direct), typeof(bool), false);
            var other = new BinaryConfig(null, changed, false);

            first.StoreConfig(); same.StoreConfig(); other.StoreConfig();

            CollectionAssert.AreEqual(first.ConfigVersionID, same.ConfigVersionID);
            CollectionAssert.AreNotEqual(first.ConfigVersionID, other.ConfigVersionID);
        }
    }
}
