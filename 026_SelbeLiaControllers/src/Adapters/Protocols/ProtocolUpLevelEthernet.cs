/*
 * Upper-level protocol settings for an Ethernet port: address, OPC UA, IEC 104 and Modbus TCP
 * options, web port, and autostart and auto-load switches. Most values are plain stored
 * properties, while EthAddress is read from the protocol Number.
 */
using Controllers.Ports;
using Controllers.Protocols.ModbusMaster;
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Controllers.Services.ConfigurationService;
using System;

namespace SelbeLia.Controllers.Adapters.Protocols
{
    [HbmProperty]
    public class ProtocolUpLevelEthernet : ProtocolUpLevel, IEthernetSystemProtocol
    {
        private string _ipAddress;
        private bool _allowOPCUA;
        private int _OPCUAPort;
        private int _webPort;
        private bool _autoStartPLC;
        private int _maxUdpPacket;
        /// <summary>
        /// These two backing fields are public, so they can be set directly as well as through
        /// ModbusBytesFormat and ModbusTCPPort.
        /// </summary>
        public Modbus8BFormat _modbusBytesFormat;
        public int _modbusTCPPort;
        private bool _disableAutoLoadConfig;

        /// <summary>
        /// The parameterless form passes a null protocol to ProtocolUpLevel.
        /// </summary>
        public ProtocolUpLevelEthernet() : base((global::Controllers.Ports.Protocol)null)
        {
        }

        public ProtocolUpLevelEthernet(global::Controllers.Ports.Protocol protocol) : base(protocol)
        {
        }

        public string MainIPAddress
        {
            get { return _ipAddress; }
            set { _ipAddress = value; }
        }


        public bool DisableIncomingRequests { get; set; }
        public bool AllowOPCUA
        {
            get { return _allowOPCUA; }
            set { _allowOPCUA = value; }
        }

        public int OPCUAPort
        {
            get { return _OPCUAPort; }
            set { _OPCUAPort = value; }
        }

        /// <summary>
        /// A 0 value is stored as is; no default port is applied here.
        /// </summary>
        public int WebPort
        {
            get { return _webPort; }
            set { _webPort = value; }
        }

        public bool AutoStartPLC
        {
            get { return _autoStartPLC; }
            set { _autoStartPLC = value; }
        }

        public bool DisableAutoLoadConfig
        {
            get { return _disableAutoLoadConfig; }
            set { _disableAutoLoadConfig = value; }
        }

        public int MaxUdpPacket
        {
            get { return _maxUdpPacket; }
            set { _maxUdpPacket = value; }
        }

        public int ModbusTCPPort
        {
            get { return _modbusTCPPort; }
            set { _modbusTCPPort = value; }
        }
        /// <summary>
        /// The address is the protocol Number, e.g. Number 2 gives EthAddress 2, so it follows any
        /// change to Number.
        /// </summary>
        public int EthAddress
        {
            get
            {
                return Number;
            }
            set
            {
                throw new NotImplementedException();
            }            
        }

        public Modbus8BFormat ModbusBytesFormat
        {
            get { return _modbusBytesFormat; }
            set { _modbusBytesFormat = value; }
        }
        /// <summary>
        /// Auto-properties without backing fields; until set they hold type defaults, e.g. 0 for
        /// ports and TimeSpan.Zero for the timeouts.
        /// </summary>
        public string OPCUAUsername { get; set; }
        public string OPCUAPassword { get; set; }
        public bool AllowIEC104 { get; set; }
        public int IEC104Port { get; set; }
        public int IEC104_ASDU { get; set; }
        public int ModbusTCPMaxSessions { get; set; }
        public TimeSpan ModbusTCPIdleTimeout { get; set; }
        public TimeSpan IEC104_SendPeriodical { get; set; }
    }
}
