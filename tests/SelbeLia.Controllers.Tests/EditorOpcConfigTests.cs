using System;
using System.IO;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using OpcDaPipe;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Connection;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Connection.Autentication;

namespace SelbeLia.Controllers.Tests
{
    /// <summary>
    /// The editor's OPC editors run with its own ProjectEditor.exe.config (057's build folder), which names the stand-in
    /// servers' data files: here a domain with that config over this folder, which holds the same assemblies and data files
    /// (based in the editor's folder, the domain would load this assembly's references again from other paths, which
    /// Mono's shared images don't bear).
    /// </summary>
    [TestClass]
    public class EditorOpcConfigTests
    {
        [TestMethod]
        public void WithTheEditorsOwnConfig_TheOpcDaAndOpcUaStandInsAnswer()
        {
            // the editor's build folder, beside this one
            var output = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            var editor = Path.Combine(output.Parent.Parent.Parent.Parent.Parent.FullName, "057_AlvaVioFrameworkProjectEditor", "bin", output.Parent.Name, output.Name);
            var setup = AppDomain.CurrentDomain.SetupInformation;
            setup.ConfigurationFile = Path.Combine(editor, "ProjectEditor.exe.config");
            var domain = AppDomain.CreateDomain("ProjectEditor", null, setup);
            var editorProcess = (EditorProcess)domain.CreateInstanceAndUnwrap(typeof(EditorProcess).Assembly.FullName, typeof(EditorProcess).FullName);
            Assert.AreEqual("Boiler, Status", editorProcess.OpcDaRoots());
            Assert.AreEqual(bool.TrueString, editorProcess.OpcUaConnected());
        }

        /// <summary>
        /// What the OPC DA and OPC UA editors' ConnectToServer call, with the editor's config; a failure comes back as its
        /// message (the service's FaultException doesn't cross domains under Mono).
        /// </summary>
        private class EditorProcess : MarshalByRefObject
        {
            public string OpcDaRoots()
            {
                try
                {
                    var service = new OpcDaService();
                    service.Connect("opcda://localhost/SelbeLia.StandIn.1");
                    return string.Join(", ", service.GetServiceSpace().Select(n => n.Name));
                }
                catch (Exception e)
                {
                    return e.Message;
                }
            }

            public string OpcUaConnected()
            {
                try
                {
                    var connection = new OpcUaConnection(new OpcUaApplication("ProjectEditor"));
                    connection.SetAutenticationCredentials(new OpcUaAutenticationCredentials
                    {
                        EndPoint = "opc.tcp://localhost:4840/SelbeLia.StandIn",
                        MessageSecurityMode = OpcUaMessageSecurityMode.SignAndEncrypt,
                        UserName = "operator",
                        Password = "operator1"
                    });
                    connection.Open();
                    return connection.IsConnected.ToString();
                }
                catch (Exception e)
                {
                    return e.Message;
                }
            }
        }
    }
}
