/*
 * Defines the serializable data types the service returns: a browse-tree node holding its path,
 * item name, display name and child nodes, and a per-item collection of property records whose
 * values travel as strings. The service builds tree nodes from browse results and property
 * collections from property reads. The data contract attributes make every listed property part of
 * the wire format.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using AlvaVio.Library;
using Opc.Da;

namespace OpcDaPipe.Data
{
    [DataContract]
    public class ItemTreeNodeDaBrowseElementWcf : ITreeViewElement
    {
        #region Constructors

        /// <summary>
        /// Copies the child sequence with ToList, so a lazily produced sequence is fully enumerated
        /// here. When childNode is null, Childs stays null rather than becoming an empty list.
        /// </summary>
        public ItemTreeNodeDaBrowseElementWcf(string itemPath, string itemName, string name, IEnumerable<ITreeViewElement> childNode = null, ItemTreeNodeDaBrowseElementWcf parent = null)
        {
            Parent = parent;
            ItemPath = itemPath;
            ItemName = itemName;
            Name = name;
            if (childNode != null) Childs = childNode.ToList();
        }

        #endregion Constructors

        #region Public Properties

        [DataMember]
        public ItemTreeNodeDaBrowseElementWcf Parent { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string ItemPath { get; set; }

        [DataMember]
        public string ItemName { get; set; }

        [DataMember]
        public List<ITreeViewElement> Childs { get; set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// The key is the hash of Name, so nodes with equal names share a key, and a null Name
        /// makes this throw.
        /// </summary>
        public object GetKey()
        {
            return Name.GetHashCode();
        }

        #endregion Public Methods

    }
    [DataContract]
    public class OpcDaPropertyCollection
    {
        public OpcDaPropertyCollection()
        {
            Properties = new List<OpcDaProperty>();
        }

        [DataMember]
        public string ItemName { get; set; }
        [DataMember]
        public string ItemPath { get; set; }
        [DataMember]
        public List<OpcDaProperty> Properties { get; set; }
    }

    [DataContract]
    public class OpcDaProperty
    {
        [DataMember]
        public string ItemName { get; set; }
        [DataMember]
        public string ItemPath { get; set; }
        [DataMember]
        public string DataType { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string DiagnosticInfo { get; set; }
        [DataMember]
        public string Id { get; set; }
        [DataMember]
        public string Value { get; set; }
    }
}
