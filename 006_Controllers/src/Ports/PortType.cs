/*
 * The item type for a communication port. It finds its protocols by asking ConfigManager for every
 * Protocol-kind item type and keeping those that accept this port type as a parent, sorted by
 * Order and then by DriverID. The sorted list is cached in a ProtocolsCollection on first access,
 * and EthernetInstance passes that collection to its protocol instances after loading.
 * CreateHostObject wraps a new instance in a PortHostObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FB.TreeStruct;
using System.Xml.Serialization;
using AlvaVio.Library;
using Controllers.ControllerTypes;

namespace Controllers.Ports
{
    /// <summary>
    /// Тип элемента, представляющий порт связи оборудования
    /// </summary>
    public class PortType : ItemType
    {
        public override ItemKind Kind
        {
            get { return ItemKind.Port; }
        }

        /// <summary>
        /// Коллекция протоколов
        /// </summary>
        [XmlIgnore]
        public ProtocolsCollection ProtocolsCollection
        {
            get
            {
                // The collection is built on the first read and reused afterwards, so protocol
                // types added to the configuration later do not appear in it.
                if (_protocolsCollection == null)
                {
                    List<Protocol> protocols = GetProtocols();
                    _protocolsCollection = new ProtocolsCollection();
                    _protocolsCollection.Protocols = protocols.ToArray();
                }
                return _protocolsCollection;
            }
        }

        private List<Protocol> GetProtocols()
        {
            List<Protocol> protocols = new List<Protocol>();
            foreach (ItemType it in ConfigManager.Instance.GetItemsByKind(ItemKind.Protocol))
                if (it.IsValidParent(this))
                    protocols.Add((Protocol)it);
            // The comparison subtracts values: Order 2 against 5 gives -3, so the protocol with
            // Order 2 comes first; equal orders fall back to DriverID in the same way.
            protocols.Sort(delegate(Protocol x, Protocol y) 
            { return x.Order == y.Order ? x.DriverID - y.DriverID : x.Order - y.Order; });
            return protocols;
        }

        private ProtocolsCollection _protocolsCollection;

        public PortType()
        {
        }

        /// <summary>
        /// Создает и возвращает хост-объект свойств
        /// </summary>
        /// <returns>Хост-объект свойств</returns>
        public override object CreateHostObject()
        {
            PortHostObject portHostObject = new PortHostObject();
            portHostObject.Instance = (CompositeInstance)CreateInstance();
            return portHostObject;
        }

        /// <summary>
        /// Список протоколов для заданного контроллера
        /// </summary>
        /// <param name="controller">экземпляр описания контроллера</param>
        /// <returns>список протоколов для контроллера</returns>
        public List<Protocol> GetProtocolsForController(ControllerInstance controller)
        {
            // Builds a new sorted list on each call instead of returning the cached collection.
            return GetProtocols();
        }
    }
}
