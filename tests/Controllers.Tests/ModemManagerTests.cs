using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Controllers.Configuration;
using Controllers.ControllerTypes;
using Controllers.Modem;
using Controllers.Ports;
using Controllers.RT;
using Controllers.RT.Modem;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using RuntimeHost.StandIn;
using SelbeLia.Common;
using SelbeLia.Hlp;
using SelbeLia.RT;
using SelbeLiaLib;

namespace Controllers.Tests
{
    /// <summary>
    /// A controller on a modem line going to runtime in a project of the runtime stand-in (stubs/RuntimeHost): the
    /// runtime computer lists a modem (its modem settings), the controller's serial port polls through it.
    /// </summary>
    [TestClass]
    public class ModemManagerTests
    {
        private class ModemControllerInstance : ControllerInstance
        {
            public RSInstance Port;

            public ModemControllerInstance() : base("Windows") { }

            public override List<PortInstance> GetPortForUpperScanDriver()
            {
                return new List<PortInstance> { Port };
            }
        }

        [TestMethod]
        public void AControllerOnAModemLineReachesTheRuntimesModemManager()
        {
            var application = new HostApplication();
            if (!SelbeLiaHlp.HasInstance)
                SelbeLiaHlp.InitInstance(application);
            SelbeLiaCommonInitializer.Initialize();
            var project = application.OpenProject("Modem", Path.Combine(Path.GetTempPath(), "Controllers.Tests", Guid.NewGuid().ToString("N")));
            var computer = project.AddComputer("Компьютер1");
            ((IServicesHolder)project.ProjectHlp).InitServicesHolder(project);
            var modems = ModemsSettings.GetSettings(ITreeObjectHlp.CreateHlp(computer));
            modems.AddNewSetting();
            var modem = (ModemSettings)modems.Settings[0];

            // the controller's serial port under the computer, its protocol polling through that modem
            var modemProtocol = new Protocol { DriverID = 3 };
            var protocol = new ProtocolModemUpLevel(modemProtocol) { ProtocolsCollection = new ProtocolsCollection { Protocols = new[] { modemProtocol } } };
            var port = new RSInstance { CurrentProtocol = protocol };
            computer.AddObject("COM1", new PortHostObject { Instance = port }, TreeItemType.Object, EObjectType.otFolder);
            protocol.SetPort(port);
            protocol.Modem.SettingsIDs.Add(modem.ID);
            var instance = new ModemControllerInstance { Port = port, ReadTimeout = 100 };
            var proxy = new ControllerProxyFB("PLC", instance, (IProjectHlp)project.ProjectHlp, 50);
            proxy.Init(new ControllerConfig { Instance = instance });
            proxy.RtCycle = new SelbeLia.Cycles.RTCycle("PLC");

            var rtManager = (IRTManager)project.NewRTManager();
            rtManager.Init(project);
            try
            {
                proxy.ToRuntimeController();
                var connection = ((ModemDriver)proxy.Manager.MainDriver).ModemConnectionManager;
                Assert.AreSame(modem, connection.DialingModems.Single().Settings);
                Assert.IsNotNull(RTManager.Instance.GetService(typeof(ModemManager)));
                proxy.ToDesignController();
            }
            finally
            {
                rtManager.Done();
                Directory.Delete(project.Path, true);
            }
        }
    }
}
