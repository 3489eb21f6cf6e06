using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Threading;
using Controllers.Configuration;
using Controllers.ControllerTypes;
using Controllers.Ports;
using Controllers.RT;
using ControllerStandIn;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Controllers.Tests
{
    /// <summary>
    /// ControllerDriver over UDP against the controller stand-in, as the runtime joins it: a ControllerProxyFB with
    /// its config and RT cycle, its RedundancyManager, and the driver's Update ticks.
    /// </summary>
    [TestClass]
    public class DriverTests
    {
        /// <summary>
        /// A Windows controller whose upper-level Ethernet port (from the project tree in the program) points at
        /// this machine.
        /// </summary>
        private class LoopbackControllerInstance : WindowsControllerInstance
        {
            public LoopbackControllerInstance() : base("Windows") { }

            public override List<PortInstance> GetPortForUpperScanDriver()
            {
                return new List<PortInstance> { new EthernetInstance("Ethernet") { MainIPAddress = IPAddress.Loopback } };
            }
        }

        [TestMethod]
        public void ConnectionIsCheckedAndTheProtectionAnswerRefusesTheStandIn()
        {
            using (var device = new StandInController(0))
            {
                var instance = new LoopbackControllerInstance { UDPRemotePort = device.Port, ReadTimeout = 100 };
                var config = new ControllerConfig { Instance = instance };
                var proxy = new ControllerProxyFB("PLC", instance, null, 50);
                proxy.Init(config);
                proxy.RtCycle = new SelbeLia.Cycles.RTCycle("PLC");
                var manager = new RedundancyManager(proxy);
                var driver = manager.MainDriver;

                var sw = Stopwatch.StartNew();
                // the check-connection reply (the first after a timeout under load) sets the protection state
                while (sw.ElapsedMilliseconds < 10000 && driver.State.ProtectionIsOK)
                {
                    driver.Update();
                    Thread.Sleep(10);
                }

                Assert.IsTrue(device.FramesReceived >= 1);
                Assert.IsTrue(driver.State.ConnectionAlive);
                Assert.IsFalse(driver.State.ProtectionIsOK);
                Assert.IsFalse(driver.State.StateIsOK);
                Assert.IsTrue(driver.State.ConfigDiffer);
                manager.Dispose();
            }
        }
    }
}
