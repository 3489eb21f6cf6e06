using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using Controllers.Configuration;
using Controllers.ControllerTypes;
using Controllers.Ports;
using Controllers.RT;
using Controllers.RT.Commands;
using ControllerStandIn;
using RuntimeHost.StandIn;
using AlvaVio.Library;
using SelbeLia.Common.Events;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Events;
using SelbeLiaLib;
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

        /// <summary>
        /// A redundant node: the main controller on 127.0.0.1, the reserve one on 127.0.0.2, the same UDP port.
        /// </summary>
        private class RedundantLoopbackInstance : ControllerInstance
        {
            public RedundantLoopbackInstance() : base("Windows") { UseRedundancy = true; }

            public override List<PortInstance> GetPortForUpperScanDriver()
            {
                return new List<PortInstance> { new EthernetInstance("Ethernet") { MainIPAddress = IPAddress.Loopback, RedundancyIPAddress = ReserveAddress } };
            }
        }

        private static readonly IPAddress ReserveAddress = IPAddress.Parse("127.0.0.2");

        private static RedundancyManager Join(ControllerInstance instance, ControllerConfig config)
        {
            var proxy = new ControllerProxyFB("PLC", instance, null, 50);
            proxy.Init(config);
            proxy.RtCycle = new SelbeLia.Cycles.RTCycle("PLC");
            return new RedundancyManager(proxy);
        }

        private static void Tick(int milliseconds, params ControllerDriver[] drivers)
        {
            Tick(milliseconds, () => true, drivers);
        }

        private static void Tick(int milliseconds, Func<bool> whileTrue, params ControllerDriver[] drivers)
        {
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < milliseconds && whileTrue())
            {
                foreach (var driver in drivers)
                    driver.Update();
                Thread.Sleep(10);
            }
        }

        [TestMethod]
        public void RedundancyKeepsTheMainWhenTheReserveIsRefusedByTheProtectionCheckAndSwitchesByHand()
        {
            using (var main = new StandInController(0))
            using (var reserve = new StandInController(ReserveAddress, main.Port))
            {
                var instance = new RedundantLoopbackInstance { UDPRemotePort = main.Port, ReadTimeout = 100 };
                var config = new ControllerConfig { Instance = instance };
                config.AddTask(new RedundancyTask(config, new List<PortInstance>()));
                var manager = Join(instance, config);
                int switches = 0;
                manager.CurrentDriverChanged += (sender, e) => switches++;
                var drivers = new[] { manager.MainDriver, manager.ReservDriver };

                Tick(10000, () => manager.MainDriver.State.ProtectionIsOK || manager.ReservDriver.State.ProtectionIsOK, drivers);
                Assert.IsTrue(main.FramesReceived >= 1 && reserve.FramesReceived >= 1);
                Assert.IsTrue(manager.ReservDriver.State.ConnectionAlive);
                Assert.IsFalse(manager.ReservDriver.DirectMasterState);

                // the main controller stops answering; the reserve one, refused by the protection check, is not taken
                main.Answering = false;
                manager.MainDriver.PutCheckConnectionCommandToCommandsQueue();
                Tick(10000, () => manager.MainDriver.State.ConnectionAlive, drivers);
                Assert.IsFalse(manager.MainDriver.State.ConnectionAlive);
                Assert.AreSame(manager.MainDriver, manager.CurrentDriver);
                Assert.AreEqual(0, switches);

                // chosen by hand
                manager.ChooseMode = RedundancyManager.ChooseCurrentMode.Reserv;
                Assert.AreSame(manager.ReservDriver, manager.CurrentDriver);
                manager.ChooseMode = RedundancyManager.ChooseCurrentMode.CurrentMaster;
                Assert.AreSame(manager.ReservDriver, manager.CurrentDriver);
                manager.ChooseMode = RedundancyManager.ChooseCurrentMode.Main;
                Assert.AreSame(manager.MainDriver, manager.CurrentDriver);
                Assert.AreEqual(2, switches);
                manager.Dispose();
            }
        }

        [TestMethod]
        public void AFileToLoadConnectsTheRefusedControllerAndItsTimeIsCheckedFirst()
        {
            using (var device = new StandInController(0) { ClockOffset = TimeSpan.FromHours(-1) })
            {
                var instance = new LoopbackControllerInstance { UDPRemotePort = device.Port, ReadTimeout = 100 };
                var manager = Join(instance, new ControllerConfig { Instance = instance });
                var driver = manager.MainDriver;
                // the device holds this configuration: its version id, where the controller reads it in the image
                device.ConfigId = manager.BinaryConfig.MainConfig.Skip(8).Take(16).ToArray();
                Tick(10000, () => driver.State.ProtectionIsOK, driver);
                Assert.IsTrue(driver.State.ConnectionAlive);
                Assert.IsFalse(driver.State.ConfigDiffer);

                // a file for the controller, as the node-management block's send-file input queues it
                manager.PutLoadFileCommandToCommandsQueue(new MemoryStream(new byte[] { 1, 2, 3 }), "user.txt", LoadFileCommand.Options.None, 0, ConfigLoadingStatus.UserLoading);
                Tick(10000, () => driver.CacheAndFlags.SysTimeDifference == TimeSpan.Zero, driver);

                Assert.AreEqual(-3600, driver.CacheAndFlags.SysTimeDifference.TotalSeconds, 1);
                Assert.AreEqual(TimeSpan.FromHours(-1), driver.CacheAndFlags.TimeDifference);
                // the Windows controller's sync method (none) only checks the time: the device clock stays
                Assert.AreEqual(TimeSpan.FromHours(-1), device.ClockOffset);
                Assert.IsFalse(driver.State.ProtectionIsOK);
                manager.Dispose();
            }
        }

        [TestMethod]
        public void ReadRequestOfAControllerWithoutParamIdsCarriesFourByteIndexes()
        {
            var instance = new LoopbackControllerInstance { ReadTimeout = 100, ForegroundReadTimeout = 0 };
            var config = new ControllerConfig { Instance = instance };
            config.AddGlobalPin(new PinIDInItem(5, 0, PinTypes.PT_PIN, ItemPinType.Direct), typeof(int), false);
            config.AddGlobalPin(new PinIDInItem(6, 0, PinTypes.PT_POUT, ItemPinType.Direct), typeof(double), false);
            var manager = Join(instance, config);
            var pins = manager.ProxyFB.GlobalGroup.Items.OfType<ControllerPin>().ToArray();

            // as ReadingManager builds it, addressed as the manager addresses the controller's parameters
            var command = new ReadDataExCommand(pins, manager.MainDriver, manager.CurrentPinAddressType);
            command.InitCommand();
            byte[] frame = command.RequestMessage;

            var expected = new byte[] { 0, 0x41, 25, 2, 0, 2, 0 }.Concat(BitConverter.GetBytes(manager.Ability.MaxContextSize))
                .Concat(BitConverter.GetBytes(0)).Concat(BitConverter.GetBytes(1)).ToArray();
            CollectionAssert.AreEqual(expected, frame.Take(frame.Length - 2).ToArray());
            Assert.IsTrue(CRC.CheckCrc(frame));
            manager.Dispose();
        }

        [TestMethod]
        public void ConnectionIsCheckedAndTheProtectionAnswerRefusesTheStandIn()
        {
            using (var device = new StandInController(0))
            {
                var instance = new LoopbackControllerInstance { UDPRemotePort = device.Port, ReadTimeout = 100 };
                var manager = Join(instance, new ControllerConfig { Instance = instance });
                var driver = manager.MainDriver;

                // the check-connection reply (the first after a timeout under load) sets the protection state
                Tick(10000, () => driver.State.ProtectionIsOK, driver);

                Assert.IsTrue(device.FramesReceived >= 1);
                Assert.IsTrue(driver.State.ConnectionAlive);
                Assert.IsFalse(driver.State.ProtectionIsOK);
                Assert.IsFalse(driver.State.StateIsOK);
                Assert.IsTrue(driver.State.ConfigDiffer);

                // refused: the driver sends nothing more (no features request, time sync or loading) until the next check
                int frames = device.FramesReceived;
                Tick(500, driver);
                Assert.AreEqual(frames, device.FramesReceived);
                Assert.AreEqual(TimeSpan.Zero, driver.CacheAndFlags.SysTimeDifference);
                manager.Dispose();
            }
        }

        [TestMethod]
        public void AHealthyControllerRaisesNoFaultCondition()
        {
            using (var device = new StandInController(0))
            {
                var instance = new LoopbackControllerInstance { UDPRemotePort = device.Port, ReadTimeout = 100 };
                var manager = Join(instance, new ControllerConfig { Instance = instance });
                var alarms = new HostAlarmManager();
                manager.AlarmManager = new AlarmManagerHlp(alarms);
                Func<List<short>> internalFault = () => alarms.SystemConditions
                    .Where(c => c.Condition == (int)ESysConditions.scInternalModuleFault).Select(c => c.Status).ToList();

                // the stand-in reports no fault flag in its check-connection reply
                Tick(10000, () => internalFault().Count == 0, manager.MainDriver);

                Assert.IsTrue(manager.MainDriver.State.ConnectionAlive);
                CollectionAssert.AreEqual(new[] { (short)EventStatus.EventOff }, internalFault().Distinct().ToArray());
                manager.Dispose();
            }
        }

        private static byte[] Reply(byte subCommand, params byte[] body)
        {
            var frame = new byte[] { 0, 0x41, subCommand }.Concat(body).ToArray();
            return frame.Concat(BitConverter.GetBytes(CRC.Calculate(frame))).ToArray();
        }

        [TestMethod]
        public void AnUploadedFileHoldsThePacketsPayload()
        {
            var instance = new LoopbackControllerInstance { ReadTimeout = 100 };
            var manager = Join(instance, new ControllerConfig { Instance = instance });
            Stream uploaded = null;
            var command = new UploadCommand(manager.MainDriver, "user.txt", stream => uploaded = stream);

            // open: the file is 3 bytes long
            command.InitCommand();
            var reply = Reply(0x37, new byte[] { 0 }.Concat(BitConverter.GetBytes(3)).ToArray());
            command.SetReply(reply, reply.Length);
            Assert.IsFalse(command.WorkUpCommand());

            // one packet, the last: result, last flag, its size, position 0, data size 3, the data
            command.InitCommand();
            reply = Reply(0x37, new byte[] { 0, 1 }.Concat(BitConverter.GetBytes((short)3)).Concat(BitConverter.GetBytes(0))
                .Concat(BitConverter.GetBytes(3)).Concat(new byte[] { 7, 8, 9 }).ToArray());
            command.SetReply(reply, reply.Length);
            Assert.IsFalse(command.WorkUpCommand());

            // close
            command.InitCommand();
            reply = Reply(0x37, 0);
            command.SetReply(reply, reply.Length);
            Assert.IsTrue(command.WorkUpCommand());

            CollectionAssert.AreEqual(new byte[] { 7, 8, 9 }, ((MemoryStream)uploaded).ToArray());
            manager.Dispose();
        }
    }
}
