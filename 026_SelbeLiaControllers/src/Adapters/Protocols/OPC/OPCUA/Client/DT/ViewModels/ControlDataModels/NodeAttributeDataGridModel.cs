/*
 * Holds one attribute row as a name and value, both kept as text.
 */
namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT.ViewModels.ControlDataModels
{
    public class NodeAttributeDataGridModel
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
