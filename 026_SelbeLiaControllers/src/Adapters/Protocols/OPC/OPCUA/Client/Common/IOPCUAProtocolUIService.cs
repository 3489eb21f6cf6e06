using System;

namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Common
{
	/// <summary>
	/// Интерфейс UI сервиса для протокола OPC UA
	/// </summary>
	public interface IOPCUAProtocolUIService
	{
		/// <summary>
		/// Вызов объектного инспектора для настройки протокола OPC UA
		/// </summary>
		/// <param name="opcUaProtocol">Объект для которого необходимо вызвать объектный инспектор</param>
		/// <returns></returns>
		IDisposable GetEditor(OpcUaProtocol opcUaProtocol);
		/// <summary>
		/// Вызов формы настройки адреса узла OPC UA, параметров безопасности и доступа к серверу
		/// </summary>
		/// <param name="opcUaProtocol">Объект с которым должна работать форма</param>
		void GetSettings(OpcUaProtocol opcUaProtocol);
	}
}
