/*
 * Serializable tree-view element pairing a display name with a server node identifier and optional
 * children; the full constructor passes the name through ItemInstance.CorrectDisplayName, and
 * GetKey returns the name's hash.
 */
using System.Collections.Generic;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Library;

namespace SelbeLia.Controllers.Adapters.Protocols.OPC.Common.Data
{
    [System.Serializable]
    public class ItemTreeNodeReference : ITreeViewElement
    {
        public ItemTreeNodeReference(){}

        public ItemTreeNodeReference(string name, string nodeId, List<ITreeViewElement> childNode = null)
        {
            Name = ItemInstance.CorrectDisplayName(name);
            NodeId = nodeId;
            Childs = childNode;
        }

        public string NodeId { get; set; }

        public string Name { get; set; }

        public List<ITreeViewElement> Childs { get; set; }
        public object GetKey()
        {
            // Keys depend on Name alone, so same-named nodes with different NodeIds get equal
            // keys.
            return Name.GetHashCode();
        }
    }
}
