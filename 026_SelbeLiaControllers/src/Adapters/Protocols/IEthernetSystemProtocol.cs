/*
 * Lists the Ethernet settings a system protocol exposes: the main IP address, switches for
 * incoming requests and autostart, and the enable flags, ports and limits for OPC UA, web, Modbus
 * TCP and IEC 104.
 */
using System;

namespace SelbeLia.Controllers.Adapters.Protocols
{
	public interface IEthernetSystemProtocol
	{
		string MainIPAddress {get;set;}
		bool DisableIncomingRequests {get;set;}
		bool AllowOPCUA {get;set;}
		int OPCUAPort {get;set;}
		string OPCUAUsername {get;set;}
		string OPCUAPassword {get;set;}
		int WebPort {get;set;}
		bool AutoStartPLC {get;set;}
		bool DisableAutoLoadConfig {get;set;}
		int MaxUdpPacket {get;set;}
		int ModbusTCPPort {get;set;}
		int EthAddress {get;set;}
		global::Controllers.Protocols.ModbusMaster.Modbus8BFormat ModbusBytesFormat {get;set;}
		bool AllowIEC104 {get;set;}
		int IEC104Port {get;set;}
		int IEC104_ASDU {get;set;}
		TimeSpan IEC104_SendPeriodical {get;set;}
		int ModbusTCPMaxSessions {get;set;}
		TimeSpan ModbusTCPIdleTimeout {get;set;}
   }
}
