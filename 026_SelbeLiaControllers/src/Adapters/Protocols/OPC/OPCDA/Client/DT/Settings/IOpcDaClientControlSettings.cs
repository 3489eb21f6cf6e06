namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCDA.Client.DT.Settings
{
	/// <summary>
	/// Интерфейс глобальных настроек клиента диски данных OPC DA
	/// </summary>
	public interface IOpcDaClientControlSettings
	{
		/// <summary>
		/// Задание IP-адрес хоста подключения к серверу и сетевого порта.
		/// </summary>
		string EndPoint { get; set; }
	}
}
