/*
 * Describes one node browsed from an OPC UA server: its node id, display name, node class and
 * child nodes. Items stays null unless a list is passed, so callers must check it before
 * iterating.
 */
using System;
using System.Collections.Generic;

namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Common.Data
{
    [Serializable]
    public class OpcUaServerItem
    {
        public OpcUaServerItem(string nodeId, string displayName, ServerNodeClass serverNodeClass, List<OpcUaServerItem> items = null)
        {
            NodeId = nodeId;
            DisplayName = displayName;
            ServerNodeClass = serverNodeClass;
            Items = items;
        }

        public string NodeId
        {
            get; set;
        }

        public ServerNodeClass ServerNodeClass
        {
            get;
            set;
        }

        public string DisplayName
        {
            get;
            set;
        }

        public List<OpcUaServerItem> Items
        {
            get;
            set;
        }
    }
}
