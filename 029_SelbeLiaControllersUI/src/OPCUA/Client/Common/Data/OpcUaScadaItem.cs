using System;
using System.Collections.Generic;
using System.Linq;
using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Common.Data;

namespace SelbeLia.Controllers.UI.OPCUA.Client.Common.Data
{
    /// <summary>
    /// Класс описывает элемент в SCADA.
    /// </summary>
    [Serializable]
    public class OpcUaScadaItem
    {
        #region Конструкторы

        /// <summary>
        /// Note that isChannel sets IsNode.
        /// </summary>
        public OpcUaScadaItem(string name, int id, string nodeId, PinType pinType, Type dataType, bool isHistorySupport = false, bool isArray = false, int arrayCount = 0, bool isChannel = true)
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
        /// This shorter constructor leaves the type, pin and array fields at their default values.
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

        #endregion
        /// <summary>
        /// Settings for the deadband filter applied to this item.
        /// </summary>
        public Opc.Ua.DeadbandType DeadbandType { get; set; }
        public double DeadBandValue { get; set; }
        #region Свойства
        /// <summary>
        /// Признак что данный узел является папкой. 
        /// </summary>
        public bool IsNode { get; set; }
        /// <summary>
        /// Признак что данный узел является массивом. 
        /// </summary>
        public bool IsArray { get; set; }
        /// <summary>
        /// Тип значения пина.
        /// </summary>
        public PinType PinValueType { get; set; }
        /// <summary>
        /// Идентификатор узла на сервере.
        /// </summary>
        public string NodeId { get; set; }
        /// <summary>
        /// Дочерние узлы.
        /// </summary>
        public List<OpcUaScadaItem> Items { get; }

        /// <summary>
        /// Следующий Id
        /// </summary>
        public int NextId
        {
            get
            {
                if (Items.Count == 0)
                    return Id;
                // Returns the largest Id among all descendants plus 2. For descendant Ids 3, 7 and
                // 5 the result is 9. The item's own Id is not included in this case.
                return GetIdList(Items).Max(x => x) + 2;
            }
        }

        /// <summary>
        /// Уникальный идентификатор канала.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Lists descendants depth-first, yielding each child's subtree before the child's own Id.
        /// </summary>
        private static IEnumerable<int> GetIdList(IEnumerable<OpcUaScadaItem> sacadaRootNode)
        {
            foreach (var node in sacadaRootNode)
            {
                foreach (var item in GetIdList(node.Items).ToList())
                {
                    yield return item;
                }
                yield return node.Id;
            }
        }

        /// <summary>
        /// Поиск узла рекурсивно
        /// </summary>
        public OpcUaScadaItem FindOpcUaItemById(int opcUaItemId)
        {
            if (this.Id == opcUaItemId)
                return this;

            if (Items.Count > 0)
            {
                // The search goes depth-first in list order and returns the first match; null
                // means no match was found.
                return Items.Select(item => item.FindOpcUaItemById(opcUaItemId))
                    .FirstOrDefault(found => found != null);
            }
            return null;
        }

        /// <summary>
        /// Ищет и удаляет рекурсивно
        /// </summary>
        /// <param name="deletingNode"></param>
        public void DeleteNode(OpcUaScadaItem deletingNode)
        {
            // The variable is declared first and assigned afterwards so the lambda can call
            // itself.
            Action<OpcUaScadaItem, List<OpcUaScadaItem>> removeAction = null;
            removeAction = (OpcUaScadaItem deletingElement, List<OpcUaScadaItem> collectionForSearch) =>
            {
                foreach (OpcUaScadaItem item in collectionForSearch)
                {
                    if (item == deletingElement)
                    {
                        // Returning straight after Remove keeps the foreach from going on over a
                        // list that has just been changed.
                        collectionForSearch.Remove(item);
                        return;
                    }
                    // The search only looks at descendants; this item itself is never removed.
                    removeAction(deletingElement, item.Items);
                }
            };

            removeAction(deletingNode, Items);
        }

        /// <summary>
        /// Тип данных объекта.
        /// </summary>
        public Type DataType { get; set; }

        /// <summary>
        /// Имя канала.
        /// </summary>
        /// <remarks>
        /// Перед вставкой в SCADA UI необходимо проверить имя на соответствие
        /// имени объекта в SCADA. Иначе возможно возникновение ошибок.
        /// </remarks>
        public string Name { get; set; }
        /// <summary>
        /// Размер массива.
        /// </summary>
        public int ArrayCount { get; set; } 
        /// <summary>
        /// Признак поддержки истории.
        /// </summary>
        public bool IsHistorySupport { get; set; }
        #endregion
    }
}
