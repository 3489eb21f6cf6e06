/*
 * Holds the state for one OPC DA client connection: an endpoint string, a dictionary of item
 * property collections keyed by string, and a list of proxy property collections. Both collections
 * start out empty instead of null.
 */
using System.Collections.Generic;
using OpcDaPipe.Data;
using Opc.Da;
using ItemPropertyCollection = Opc.Da.ItemPropertyCollection;

namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCDA.Client.DT
{
    public class OpcDaClientInstance
    {
        #region Public fields

        public string EndPoint
        {
            get;
            set;
        }

        public Dictionary<string, ItemPropertyCollection> Properties
        {
            get => _properties;
            set => _properties = value;
        }
        Dictionary<string, ItemPropertyCollection> _properties = new Dictionary<string, ItemPropertyCollection>();

        public List<OpcDaPropertyCollection> ProxyProperties { get; set; } = new List<OpcDaPropertyCollection>();

        #endregion
    }
}
