using System;
using AlvaVio.Library.CustomControls;
using Opc;


namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCDA.Client.Common
{
	/// <summary>
	/// Intereface for Opc Da protocol
	/// </summary>
	public interface IOpcDaProtocol
	{
		/// <summary>
		/// Получение IP-адреса хоста подключения и сетевого порта.
		/// </summary>
		/// <returns>Строковое представление IP-адреса хоста подключения.</returns>
		string GetEndPoint();
		/// <summary>
		/// Задание IP-адрес хоста подключения к серверу и сетевого порта.
		/// </summary>
		/// <param name="endPoint">Строковое представление endpoint.</param>
		void SetEndPoint(string endPoint);
		/// <summary>
		/// Overriden by child classes
		/// </summary>
		/// <param name="dataCollection">The select values.</param>
		void UpdateServerFromProject(CheckedTreeDataCollection dataCollection);

		/// <summary>
		/// Получить базовый системный тип, по node id
		/// </summary>
		/// <param name="nodeId">The node id.</param>
		/// <returns></returns>
		Type GetSystemType(ItemIdentifier nodeId);
		/// <summary>
		/// Данные о поддерживаемых типах
		/// </summary>
		/// <returns></returns>
		Type[] GetSupportedTypes();
		/// <summary>
		/// Gets the comp design.
		/// </summary>
		/// <returns></returns>
		string GetCompDesign();
		/// <summary>
		/// Gets the comp runtime.
		/// </summary>
		/// <returns></returns>
		string GetCompRuntime();
		/// <summary>
		/// Sets the comp design.
		/// </summary>
		/// <param name="compDesign">The comp design.</param>
		void SetCompDesign(string compDesign);
		/// <summary>
		/// Sets the comp runtime.
		/// </summary>
		/// <param name="compRuntime">The comp runtime.</param>
		void SetCompRuntime(string compRuntime);
	}
}
