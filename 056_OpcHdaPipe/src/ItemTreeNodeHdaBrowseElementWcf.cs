/*
 * Serializable tree node that carries a browsed OPC HDA item's path, name and display name, plus
 * an optional parent and its list of child nodes.
 */
using AlvaVio.Library;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace OpcHdaPipe
{
    [DataContract]
    public class ItemTreeNodeHdaBrowseElementWcf : ITreeViewElement
    {
        [DataMember]
        public ItemTreeNodeHdaBrowseElementWcf Parent { get; set; }

        public ItemTreeNodeHdaBrowseElementWcf(string itemPath, string itemName, string name, IEnumerable<ITreeViewElement> childNode = null, ItemTreeNodeHdaBrowseElementWcf parent = null)
        {
            Parent = parent;
            ItemPath = itemPath;
            ItemName = itemName;
            // Dots in the display name become underscores, so "Line.Pump" is stored as
            // "Line_Pump"; a null name stays null.
            Name = name?.Replace('.', '_');
            // The children are copied into a list here, so a lazy sequence passed in is enumerated
            // in full while this node is built; with none, Childs stays null rather than empty.
            if (childNode != null)
                Childs = childNode.ToList();
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string ItemPath { get; set; }

        [DataMember]
        public string ItemName { get; set; }

        [DataMember]
        public List<ITreeViewElement> Childs { get; set; }

        public object GetKey()
        {
            // The key is the hash of the changed name, so nodes whose names differ only by dot or
            // underscore share a key; a null Name throws here.
            return Name.GetHashCode();
        }
    }
}
