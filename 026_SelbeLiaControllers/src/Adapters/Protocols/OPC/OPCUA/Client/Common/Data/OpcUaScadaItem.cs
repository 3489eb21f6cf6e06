/*
 * Models a tree of SCADA-side OPC UA items. Each item carries a node id, an integer Id, pin and
 * data types, and deadband and array settings, plus a child list that every constructor creates
 * empty. Callers walk the tree to find the next free id, look items up by Id and remove them by
 * reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Opc.Ua;

namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Common.Data
{
    [Serializable]
    public class OpcUaScadaItem
    {
        public OpcUaScadaItem(string name,
            int id,
            string nodeId,
            PinType pinType,
            Type dataType,
            bool isHistorySupport = false,
            bool isArray = false,
            int arrayCount = 0,
            bool isChannel = true)
        {
            Name = name;
            Id = id;
            NodeId = nodeId;
            PinValueType = pinType;
            DataType = dataType;
            IsHistorySupport = isHistorySupport;
            IsArray = isArray;
            IsNode = isChannel;
            ArrayCount = arrayCount;
            Items = new List<OpcUaScadaItem>();
        }

        /// <summary>
        /// Leaves pin type, data type and the flags at their defaults, so IsNode is false here,
        /// while the full constructor defaults it to true.
        /// </summary>
        public OpcUaScadaItem(string name, int id, string nodeId)
        {
            Name = name;
            Id = id;
            NodeId = nodeId;
            Items = new List<OpcUaScadaItem>();
        }
        public OpcUaScadaItem()
        {
            Items = new List<OpcUaScadaItem>();
        }
        public DeadbandType DeadbandType
        {
            get;
            set;
        }
        public double DeadBandValue
        {
            get;
            set;
        }
        public bool IsNode { get; set; }
        public bool IsArray { get; set; }
        public PinType PinValueType { get; set; }
        public string NodeId { get; set; }
        public List<OpcUaScadaItem> Items { get; }

        /// <summary>
        /// Without children this returns the item's own Id. Otherwise it returns the largest Id
        /// among all descendants plus 2, and the item's own Id is not counted. Example: children 3
        /// and 5 with grandchild 7 give 9.
        /// </summary>
        public int NextId
        {
            get
            {
                if (Items.Count == 0)
                    return Id;
                return GetIdList(Items).Max(x => x) + 2;
            }
        }

        public int Id { get; set; }
        public Type DataType { get; set; }

        public string Name { get; set; }
        public int ArrayCount { get; set; }
        public bool IsHistorySupport { get; set; }


        /// <summary>
        /// Yields ids depth first, with each node's descendants before the node itself.
        /// </summary>
        private static IEnumerable<int> GetIdList(IEnumerable<OpcUaScadaItem> sacadaRootNode)
        {
            foreach (var node in sacadaRootNode)
            {
                foreach (var childId in GetIdList(node.Items).ToList())
                    yield return childId;
                yield return node.Id;
            }
        }

        /// <summary>
        /// Checks this item first, then each child subtree in order. FirstOrDefault stops at the
        /// first match; the result is null when no item in the subtree has the id.
        /// </summary>
        public OpcUaScadaItem FindOpcUaItemById(int opcUaItemId)
        {
            if (Id == opcUaItemId)
                return this;
            if (Items.Count > 0)
                return Items.Select(item => item.FindOpcUaItemById(opcUaItemId)).FirstOrDefault(found => found != null);
            return null;
        }

        /// <summary>
        /// Matches by reference. The search covers only descendants, so the item itself is never
        /// removed. The return after Remove keeps the foreach from advancing over the list it just
        /// changed.
        /// </summary>
        public void DeleteNode(OpcUaScadaItem deletingNode)
        {
            Action<OpcUaScadaItem, List<OpcUaScadaItem>> removeAction = null;
            removeAction = (deletingElement, collectionForSearch) =>
            {
                foreach (var element in collectionForSearch)
                {
                    if (element == deletingElement)
                    {
                        collectionForSearch.Remove(element);
                        return;
                    }
                    removeAction(deletingElement, element.Items);
                }
            };
            removeAction(deletingNode, Items);
        }
    }
}
