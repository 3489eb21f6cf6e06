/*
 * Settings of one protocol attached to a port, identified by a driver ID. The owning port restores
 * two links that are not serialized, PortInstance and ProtocolsCollection. Setting the collection
 * runs OnLoadComplete, which resolves the Protocol by driver ID and syncs this instance's
 * PropertyCollection with that protocol's property list. GetProperties then shows these dynamic
 * properties ahead of the class's own ones. ConfigFlags decides what the binary writers emit:
 * WriteBinaryConfig writes the driver ID and a flag byte, and WriteBinaryExtendedConfig writes the
 * extended block and the properties that the flags announce.
 */
using System;
using System.Linq;
using FB.TreeStruct;
using System.ComponentModel;
using AlvaVio.Library;
using FB.TreeStruct.Properties;
using System.IO;
using System.Xml.Serialization;

namespace Controllers.Ports
{
    [Serializable]
    public class ProtocolInstance
        : CustomTypeDescriptorBase
    {
        #region Public fields definitions

        /// <summary>
        /// Matches Protocol.DriverID; it stays 0 when the instance is created without a protocol.
        /// </summary>
        private int _driverID;
        private PropertyCollection _propertyCollection;

        /// <summary>
        /// Not serialized, so Protocol and OnLoadComplete work only after the port assigns the
        /// collection again.
        /// </summary>
        [NonSerialized]
        private ProtocolsCollection _protocolsCollection;

        [NonSerialized]
        private PortInstance _portInstance = null;

        /// <summary>
        /// Создает новый экземпляр протокола по умолчанию
        /// </summary>
        public ProtocolInstance() { }

        /// <summary>
        /// Создает новый экземпляр протокола
        /// </summary>
        /// <param name="protocol">Тип протокола, на основе которого создается экземпляр</param>
        public ProtocolInstance(Protocol protocol)
        {
            // A null protocol, which the subclasses' parameterless constructors pass, leaves the
            // driver ID at 0.
            if (protocol != null)
                _driverID = protocol.DriverID;
        }
        [Browsable(false)]
        public PropertyCollection PropertyCollection
        {
            get { return _propertyCollection; }
        }
        /// <summary>
        /// Получает описания свойств этого экземпляра протокола, включая текущие свойства протокола
        /// </summary>
        /// <param name="attributes">Массив атрибутов для фильтрации свойств</param>
        /// <returns>Коллекция дескрипторов свойств</returns>
        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Without dynamic properties, only the class's own descriptors are returned.
            if (_propertyCollection == null)
                return base.GetProperties(attributes);
            else
            {
                PropertyDescriptorCollection descrs;

                // Dynamic descriptors come first and are not filtered by attributes; the class's
                // own descriptors, filtered by attributes, are appended after them.
                PropertyDescriptor[] pds = PropertyCollection.GetPropertyDescriptorCollection().ToArray();
                descrs = new PropertyDescriptorCollection(pds);

                foreach (PropertyDescriptor pd in base.GetProperties(attributes))
                {
                    descrs.Add(pd);
                }
                return descrs;
            }
        }
        [XmlIgnore]
        [Browsable(false)]
        public ProtocolsCollection ProtocolsCollection
        {
            get
            {
                return _protocolsCollection;
            }
            set
            {
                _protocolsCollection = value;
                OnLoadComplete();
            }
        }


        /// <summary>
        /// Обработчик загрузки коллекции протоколов.
        /// </summary>
        protected virtual void OnLoadComplete()
        {
            // Reading Protocol requires _protocolsCollection, so this runs from the
            // ProtocolsCollection setter. The collection is created when needed and then
            // synchronized with the protocol's property list; a protocol with null Properties
            // leaves it untouched.
            if (Protocol.Properties != null)
            {
                if (_propertyCollection == null)
                    _propertyCollection = new PropertyCollection();
                _propertyCollection.SynchProperties(Protocol.Properties);
            }
        }


        [XmlElement("ProtocolType")]
        [Browsable(false)]
        public Protocol Protocol
        {
            get
            {
                // Looks up the type by driver ID. If no protocol matches, the miss is traced and
                // the first protocol in the collection is used; for example, driver ID 7 in a
                // collection holding only 3 and then 12 resolves to the protocol with 3.
                foreach (Protocol p in _protocolsCollection.Protocols)
                    if (p.DriverID == _driverID)
                        return p;

                TimedTrace.Write(new Object[] { "Не найден протокол c идентификатором ", _driverID });
                return _protocolsCollection.Protocols[0];
            }
            // Only the driver ID is kept, so the protocol is looked up again on every read.
            set { _driverID = value.DriverID; }
        }

        [Browsable(false)]
        public virtual ConfigFlags ConfigFlags
        {
            get
            {
                // In this class WriteExtendedConfig is always set. WriteProperties is added only
                // when at least one dynamic property exists, and UseRS232 only when the owning
                // port is an RSInstance in RS232 mode.
                ConfigFlags result = ConfigFlags.WriteExtendedConfig;

                if ((_propertyCollection != null) && (_propertyCollection.Count > 0))
                    result |= ConfigFlags.WriteProperties;

                // настройка для RS232
                if (_portInstance is RSInstance && ((RSInstance)_portInstance).Mode == RSMode.RS232)
                    result |= ConfigFlags.UseRS232;

                return result;
            }
        }

        public virtual void WriteBinaryConfig(BinaryWriter w)
        {
            // Two bytes of driver ID are followed by one byte of flags; only the low byte of
            // ConfigFlags is written.
            w.Write((ushort)_driverID);
            w.Write((byte)ConfigFlags);
        }

        public virtual void WriteBinaryExtendedConfig(BinaryWriter w, BinaryWriterHlp writerHlp)
        {
            // Reads the same flags as WriteBinaryConfig, so the extended data matches what the
            // flag byte announced.
            if ((ConfigFlags & ConfigFlags.WriteExtendedConfig) != 0)
            {
                w.Write((ushort)4); // длина структуры Mb_ExtConfig
                w.Write((ushort)0); // pad
            }

            if ((ConfigFlags & ConfigFlags.WriteProperties) != 0)
            {
                // In the shown ConfigFlags getters, WriteProperties is set only when the
                // collection exists and has items, so it is present here.
                _propertyCollection.WriteBinary(writerHlp, w);
            }
        }


        /// <summary>
        /// Создавать ли задачу на обмен
        /// </summary>
        [Browsable(false)]
        public bool NeedCreateTask
        {
            // Driver IDs from 10 upward ask for an exchange task; for example, 9 gives false and
            // 10 gives true.
            get { return _driverID >= 10; }
        }

        /// <summary>
        /// Экземпляр порта, которому принадлежит данный протокол
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public PortInstance PortInstance
        {
            get { return _portInstance; }
            set { _portInstance = value; }
        }

        /// <summary>
        /// Идентификатор протокола обмена
        /// </summary>
        [Browsable(false)]
        public int DriverID
        {
            get { return this._driverID; }
        }


        #endregion

        /// <summary>
        /// Вызывает пользовательское действие
        /// </summary>
        /// <param name="action">Имя действия (одно из полученных из GetCustomActionsList())</param>
        /// <returns>Результат исполнения (для отображения)</returns>
        public virtual object DoCustomAction(string action)
        {
            return null;
        }
        /// <summary>
        /// Получает имена пользовательских действий
        /// </summary>
        /// <returns>Имена пользовательских действий</returns>
        public virtual string[] GetCustomActionsList()
        {
            return new string[0];
        }

        /// <summary>
        /// Добавляет свойство в список свойств протокола
        /// </summary>
        /// <param name="property"></param>
        public void AddProperty(PropertyInstance property)
        {
            // The collection is created on first use, the same way OnLoadComplete does it.
            if (_propertyCollection == null)
                _propertyCollection = new PropertyCollection();
            _propertyCollection.AddProperty(property);
        }

    }
}
