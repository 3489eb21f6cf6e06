namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCDA.Client.DT.Settings
{
    /// <summary>
	/// Интерфейс настроек подключения клиента диски данных OPC DA
	/// </summary>
	public interface IOpcDaConnectionSettings
	{
		/// <summary>
		/// Задание IP-адрес хоста подключения к серверу и сетевого порта.
		/// </summary>
		string EndPoint {get;set;}
	}
}
