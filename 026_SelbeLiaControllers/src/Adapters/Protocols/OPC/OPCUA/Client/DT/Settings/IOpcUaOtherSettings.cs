using SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.Connection;

namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT.Settings
{
	/// <summary>
	/// Other Settings
	/// </summary>
	public interface IOpcUaOtherSettings
	{
		/// <summary>
		/// Отображение атрибутов узлов
		/// </summary>
		bool ShowNodeAttributes { get; set; }
		/// <summary>
		/// Макимально возможное число запросов атрибутов
		/// </summary>
		string MaxNodesForAttributeRequest { get; set; }
		/// <summary>
		/// Макимально возможное число ссылок
		/// </summary>
		string MaxReferencesReturned { get; set; }
		/// <summary>
		/// Период опроса
		/// </summary>
		string ReadPeriod { get; set; }
		/// <summary>
		/// Период записи
		/// </summary>
		string WritePeriod { get; set; }
		/// <summary>
		/// Максимальное количество подписных атрибутов в одном запросе
		/// </summary>
		string SubscribeAttributesPerQuery { get; set; }
		/// <summary>
		/// Данные поддержания соединения
		/// </summary>
		string KeepAlive { get; set; }
		/// <summary>
		/// Максимальное количество неуспешных попыток
		/// </summary>
		string UnsuccessfulAttempts { get; set; }
		/// <summary>
		/// Вычитывание архивов
		/// </summary>
		bool GetArhiveData { get; set; }
		/// <summary>
		/// Период вычитывания исторических данных
		/// </summary>
		string PeriodOfHistoricalData { get; set; }
		/// <summary>
		/// Режим вычитывания архивов
		/// </summary>
		int ArhiveSubscribeMode { get; set; }
		/// <summary>
		/// Колиеество выдаваемых записей архива
		/// </summary>
		string AmountReturnedArhivalRecords { get; set; }
		/// <summary>
		/// Время чтения архива
		/// </summary>
		string TimeForRequestArhiveData { get; set; }
		/// <summary>
		/// Глубина вычитывания архива при запуске
		/// </summary>
		string DepthReadingArhiveAtStart { get; set; }
	}
}
