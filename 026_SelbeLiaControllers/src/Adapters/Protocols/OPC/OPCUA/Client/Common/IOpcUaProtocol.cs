using System;
using System.Collections.Generic;
using AlvaVio.Library.CustomControls;
using Opc.Ua;

namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Common
{
	/// <summary>
	/// Intereface for Opc Ua protocol
	/// </summary>
	public interface IOpcUaProtocol 
	{
		/// <summary>
		/// Получение IP-адреса хоста подключения
		/// </summary>
		/// <returns> Строковое представление IP-адреса хоста подключения </returns>
		string GetEndPoint();
		/// <summary>
		/// Задание IP-адрес хоста подключения к серверу
		/// </summary>
		/// <param name="endPoint"> Строковое представление endpoint </param>
		void SetEndPoint(string endPoint);
		/// <summary>
		/// Overriden by child classes
		/// </summary>
		/// <param name="dataCollection">The select values.</param>
		void UpdateServerFromProject(CheckedTreeDataCollection dataCollection);
		/// <summary>
		/// Синхронизирует параметры с проектом
		/// </summary>
		void SynchWihSysTree();
		/// <summary>
		/// Updates the specified monitored item.
		/// </summary>
		/// <param name="monitoredItem">The monitored item.</param>
		void Update(System.Collections.Generic.IList<Opc.Ua.MonitoredItemNotification> monitoredItem);
		/// <summary>
		/// Gets the type of the system.
		/// </summary>
		/// <param name="ataTypeId">The ata type id.</param>
		/// <param name="factory">The factory.</param>
		/// <returns></returns>
		Type GetSystemType(Dictionary<uint, object> ataTypeId, EncodeableFactory factory);
		/// <summary>
		/// Данные о поддерживаемых типах
		/// </summary>
		/// <returns></returns>
		Type[] GetSupportedTypes();
	}
}
