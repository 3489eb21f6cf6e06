#region

using System.Collections.Generic;
using System.Linq;
using IEDExplorer;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Library;

#endregion

namespace SelbeLia.Protocols.IEC61850.Client.Common.Data
{
    /// <summary>
    /// Browse tree element that wraps a model node and its functional constraint name.
    /// </summary>
    public class ItemTreeNodeNodeBaseElement : ITreeViewElement
    {


        #region Implementation of ITreeViewElement

        public ITreeViewElement Parent { get; set; }


        public string FcName { get; set; }

        #endregion

        public ItemTreeNodeNodeBaseElement()
        {
        }

        public NodeBase RootNode { get; set; }



        /// <summary>
        /// Instantiate an Item Tree Node
        /// </summary>
        /// <param name="rootNode">The root model node.</param>
        /// <param name="fcName">The name of the FC (functional component).</param>
        /// <param name="childNode">A collection of child tree view elements (optional).</param>
        /// <param name="parent">The parent tree view element (optional).</param>
        public ItemTreeNodeNodeBaseElement(NodeBase rootNode, string fcName, IEnumerable<ITreeViewElement> childNode = null, ITreeViewElement parent = null)
        {
            FcName = fcName;
            Parent = parent;
            // The display name is corrected the same way as project item names, so lookups by
            // display name can match.
            Name = ItemInstance.CorrectDisplayName(rootNode.Name);
            RootNode = rootNode;
            // Without child nodes Childs stays null, not empty.
            if (childNode != null)
            {
                Childs = childNode.ToList();
            }
        }

        #region Implementation of ITreeViewElement

        public string Name { get; private set; }

        public List<ITreeViewElement> Childs { get; set; }

        /// <summary>
        /// The key is the node's hash code, so elements wrapping the same node object share a key.
        /// </summary>
        public object GetKey()
        {
            return RootNode.GetHashCode();
        }

        #endregion
    }
}
