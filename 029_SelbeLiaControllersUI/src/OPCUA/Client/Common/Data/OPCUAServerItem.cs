using System;
using System.Collections.Generic;

namespace SelbeLia.Controllers.UI.OPCUA.Client.Common.Data
{
    /// <summary>
    /// Класс описывает элемент на сервере.
    /// </summary>
    [Serializable]
    public class OpcUaServerItem
    {
        public OpcUaServerItem(string nodeId, string displayName, ServerNodeClass serverNodeClass, List<OpcUaServerItem> items = null)
        {
            NodeId = nodeId;
            DisplayName = displayName;
            ServerNodeClass = serverNodeClass;
            // Items defaults to null instead of an empty list, so callers must check it for null
            // before iterating.
            Items = items;
        }

        #region Свойства
        /// <summary>
        /// Уникальный идентификатор канала.
        /// </summary>
        public string NodeId { get; set; }
        public ServerNodeClass ServerNodeClass { get; set; }

        /// <summary>
        /// Имя канала.
        /// </summary>
        /// <remarks>
        /// Перед вставкой в SCADA UI необходимо проверить имя на соответствие
        /// имени объекта в SCADA. Иначе возможно возникновение ошибок.
        /// </remarks>
        public string DisplayName { get; set; }
        public List<OpcUaServerItem> Items { get; set; }
        #endregion
    }
}
