/*
 * Holds the settings of one Ethernet port: the device's main and redundant IP addresses kept as
 * text, the PC's main and redundant addresses, a UDP server port, an exchange timeout and the
 * protocol instances attached to the port. Address text is parsed on every read, and text that
 * does not parse reads as IPAddress.None. GetIPAddress and GetIPAddressString pick the main or the
 * redundant value by a flag. After deserialization, OnDeserialization links each protocol instance
 * back to this port and to the protocol collection of the port's PortType, which ProtocolInstance
 * needs before it can resolve its Protocol and properties.
 */
using FB.TreeStruct;
using FB.TreeStruct.Properties;
using AlvaVio.Library;
using System;
using System.Net;
using System.Xml.Serialization;

namespace Controllers.Ports
{
    /// <summary>
    /// IDeserializationCallback makes binary deserialization call OnDeserialization once the whole
    /// object graph is restored, so the fix-ups there see the finished fields.
    /// </summary>
    [Serializable]
	public class EthernetInstance : PortInstance,	// базовый экземпляр
		System.Runtime.Serialization.IDeserializationCallback	// для инициализации после сериализации
	{
		#region Свойства

        /// <summary>
        /// Запасной IP-адрес
        /// </summary>
        private string _redundancyIpAddress;

        /// <summary>
        /// Таймаут обмена по Ethernet
        /// </summary>
		private int _timeout = 1000;

        /// <summary>
        /// IP-адрес ПК 
        /// </summary>
        private IPAddress _compIP;

        /// <summary>
        /// Резервный IP-адрес ПК
        /// </summary>
        private IPAddress _redundantCompIP;

        /// <summary>
        /// Starts at 0, with no range check; each assignment reports a change under the name
        /// UDPRemotePort.
        /// </summary>
        private int _UDPRemotePort;

        /// <summary>
        /// IP-адрес
        /// </summary>
        private string _ipAddress = IPAddress.None.ToString();

        /// <summary>
        /// Тайм-аут обмена
        /// </summary>
		public int Timeout
		{
			get { return _timeout; }
			set
			{
				// A value outside 1..1000000 is rejected before it is stored, so the old timeout
				// stays in place when the setter throws.
				if (value < 1 || value > 1000000)
					throw new ArgumentException("Тайм-аут должен быть целым от 1 до 1000000");
				_timeout = value;
            }
        }

        public IPAddress CompIP
        {
            get
            {
                // A null field, for example one never assigned, is replaced by IPAddress.None, so
                // callers always get an object back.
                if (_compIP == null)
                    _compIP = IPAddress.None;
                return _compIP;
            }
            set { _compIP = value; }
        }

        public IPAddress RedundantCompIP
        {
            get
            {
                if (_redundantCompIP == null)
                    _redundantCompIP = IPAddress.None;

                return _redundantCompIP;
            }
            set { _redundantCompIP = value; }
        }

        public IPAddress MainIPAddress
        {
            get
            {
                IPAddress ipAdr = new IPAddress(0);
                // TryParse overwrites the placeholder; malformed text such as "abc" makes it fail,
                // and the getter returns None.
                if (IPAddress.TryParse(_ipAddress, out ipAdr))
                    return ipAdr;
                return IPAddress.None;
            }
            set 
            { 
                // Only the text form is kept; MainIPAddressString writes the same field directly,
                // without parsing.
                _ipAddress = value.ToString();
            }
        }
        /// <summary>
        /// Порт UDP-сервера
        /// </summary>
        public int UDPRemotePort
        {
            get { return _UDPRemotePort; }
            set
            {
                _UDPRemotePort = value;
                OnPropertyChanged("UDPRemotePort");
            }
        }

        /// <summary>
        /// IP-адрес
        /// </summary>
        public string MainIPAddressString
        {
            get { return _ipAddress;}
            set {_ipAddress = value;}
        }

        /// <summary>
        /// Получить IP-адрес порта Ethernet
        /// </summary>
        /// <param name="redundancy">Признак запроса резервного адреса</param>
        /// <returns>Результирующий адрес. IPAddress.None если не задан</returns>
        public IPAddress GetIPAddress(bool redundancy)
        {
            // false gives the main address and true the redundant one; either falls back to
            // IPAddress.None when its text does not parse.
            if (!redundancy)
                return MainIPAddress;
            return RedundancyIPAddress;            
        }

        /// <summary>
        /// Returns the stored text unparsed; the redundant text is null until assigned, while the
        /// main text starts as the None address.
        /// </summary>
        public string GetIPAddressString(bool redundancy)
        {
            string ipAdr;
            if (!redundancy)
                ipAdr = MainIPAddressString;
            else
                ipAdr = _redundancyIpAddress;

            return ipAdr;
        }

        /// <summary>
        /// Резервный IP-адрес
        /// </summary>
        public IPAddress RedundancyIPAddress
        {
            get
            {
                IPAddress ipAdr = new IPAddress(0);
                // _redundancyIpAddress has no initial value, so before it is assigned TryParse
                // receives null, fails, and None is returned.
                if (IPAddress.TryParse(_redundancyIpAddress, out ipAdr))
                    return ipAdr;
                return IPAddress.None;
            }
            set 
            { 
                _redundancyIpAddress = value.ToString();
            }
        }
        #endregion

        #region Экземпляры протоколов

        /// <summary>
        /// The same array is searched by IsSupportProtocol and relinked in OnDeserialization.
        /// </summary>
        public ProtocolInstance[] ProtocolInstances
        {
            get { return _protocolInstances; }
            set { _protocolInstances = value; }
        }

        /// <summary>
        /// Экземпляры свойств
        /// </summary>
        private ProtocolInstance[] _protocolInstances = new ProtocolInstance[0];

        /// <summary>
        /// Raw access to the redundant address text, with no validation.
        /// </summary>
        public string RedundancyIpAddressString
        {
            get
            {
                return _redundancyIpAddress;
            }

            set
            {
                _redundancyIpAddress = value;
            }
        }

        #endregion

        public EthernetInstance(string typeID)
			: base(typeID)
		{
		}


        public override bool IsSupportProtocol(ProtocolDrivers protocolDriverID)
		{
			// Linear scan that compares each instance's DriverID with the enum value cast to int;
			// an empty array gives false.
			foreach (ProtocolInstance ip in ProtocolInstances)
				if (ip.DriverID == (int)protocolDriverID)
					return true;
			return false;
		}
        		

        /// <summary>
        /// Получить типы страниц настроек для данного экземпляра
        /// </summary>
        /// <returns>Типы страниц, принадлежащие данному экземпляру</returns>
        public override Type[] GetPropPages()
        {
            return new Type[] { typeof(EthernetPropPage) };
        }

        #region IDeserializationCallback Members

		/// <summary>
		/// Вызывается после сериализации объекта, содержащего данный объект
		/// </summary>
		/// <param name="sender"></param>
		public void OnDeserialization(object sender)
		{
			// The loop below needs an array, so a null array left by deserialization is replaced
			// with an empty one.
			if (_protocolInstances == null)
				_protocolInstances = new ProtocolInstance[0];
            
            // ProtocolInstance does not serialize its port and collection links, so they are set
            // again here. Setting ProtocolsCollection also runs OnLoadComplete, which syncs the
            // instance's properties with its protocol type.
            foreach (ProtocolInstance protocolinstance in _protocolInstances)
            {
                protocolinstance.PortInstance = this;
                protocolinstance.ProtocolsCollection = ((PortType)this.Type).ProtocolsCollection;
            }

			// The setter cannot produce 0, so a loaded timeout of 0 is replaced by 3000.
			if (_timeout == 0)
				_timeout = 3000;
		}

        #endregion
    }
}
