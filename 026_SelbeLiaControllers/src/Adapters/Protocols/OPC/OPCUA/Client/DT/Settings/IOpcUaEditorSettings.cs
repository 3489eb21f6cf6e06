namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT.Settings
{
	/// <summary>
	/// Реализует meta данные для интерфейса выбора узлов сервера
	/// </summary>
    public interface IOpcUaEditorSettings
    {
		/// <summary>
		/// Задание IP-адрес хоста подключения к серверу нижнего уровня
		/// </summary>
		string EndPoint { get; set; }
		/// <summary>
		/// Отображение атрибутов узлов
		/// </summary>
		bool ShowNodeAttributes { get; set; }	
		/// <summary>
		/// Видимость меню атрибутов
		/// </summary>
		bool IsExpandedAttributePanel { get; set; }
	}
}
