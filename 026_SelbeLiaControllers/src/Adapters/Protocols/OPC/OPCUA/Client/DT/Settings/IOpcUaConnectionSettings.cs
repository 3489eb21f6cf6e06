using System.Collections.Generic;

namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT.Settings
{
	/// <summary>
	/// Interface for setting OPC UA Server connection.
	/// </summary>
    public interface IOpcUaConnectionSettings
    {
		/// <summary>
		/// Коллекция с id хостов и именами
		/// </summary>
		Dictionary<string, string> HostCollection { get; set; }
        /// <summary>
        /// HOST подключения.
        /// </summary>
        string EndPoint { get; set; }
		/// <summary>
		/// Наименование сессии
		/// </summary>
		string SessionName { get; set; }
		/// <summary>
		/// Delete last host
		/// </summary>
		/// <param name="host">Host</param>
		void DeleteLastHost(string host);
		/// <summary>
		/// Добавление хоста
		/// </summary>
		/// <param name="header"> Наименование хоста.</param>
		/// <param name="host">IP-адрес хоста подключения к серверу.</param>
		void AddHost(string header, string host);
		/// <summary>
		/// Замена адреса хоста
		/// </summary>
		/// <param name="header"> Идентификатор хоста.</param>
		/// <param name="host"> IP-адрес хоста подключения к серверу.</param>
		void HostChanged(string header, string host);
	}
}
