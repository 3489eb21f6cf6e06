using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using OpcHdaPipe;
using SelbeLia.Protocols.OpcHda.Client.Common;
using SelbeLia.Protocols.OpcHda.Client.DT.ViewModels;

namespace SelbeLia.Protocols.OpcHda.Tests
{
    /// <summary>
    /// The OPC HDA protocol item: server chosen through the selection view model, then browsed
    /// through OpcHdaPipe's service in-process against the stand-in OPC server (stubs/OpcNetApi/StandIn).
    /// The editor controls and CheckedTreeView are WPF and do not run under Mono.
    /// </summary>
    [TestClass]
    public class OpcHdaProtocolTests
    {
        private const string Url = "opchda://localhost/SelbeLia.StandIn.1";

        [TestMethod]
        public void SelectServer_ThenBrowse_GivesStandInTree()
        {
            var protocol = new Client.Common.OpcHda();
            var select = new SelectServerControlViewModel();
            var completed = false;
            select.SelectionOfCompleted += () => completed = true;
            select.Init(protocol);
            select.EndPoint = Url;

            select.SelectCommand.Execute(null);

            Assert.IsTrue(completed);
            Assert.AreEqual(Url, protocol.EndPoint);
            var roots = protocol.GetServerSpace().ToList();
            CollectionAssert.AreEqual(new[] { "Boiler", "Status" }, roots.Select(n => n.Name).ToArray());
            var speed = (ItemTreeNodeHdaBrowseElementWcf)roots[0].Childs[2].Childs[1];
            Assert.AreEqual("Boiler.Pump.Speed.Rpm", speed.ItemName);
        }
    }
}
