namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCDA.Client.DT.Settings
{
 /// <summary>
 /// Enum `Status` task.
 /// </summary>
 public enum StatusMessage
 {
		 /// <summary>
		 /// Подключение к серверу
		 /// </summary>
		 Connecting = 0,
		 /// <summary>
		 /// Сервер подключён
		 /// </summary>
		 Connected = 1,
		 /// <summary>
		 /// Сервер не доступен
		 /// </summary>
		 ServerDoNotAvailbale = 2,
		 /// <summary>
		 /// Загрузка узла сервера
		 /// </summary>
		 NodeLoading = 3,
		 /// <summary>
		 /// Ошибка загрузки узла сервера
		 /// </summary>
		 NodeLoadError = 4,
		 /// <summary>
		 /// Загрузка узла сервера успешно завершена
		 /// </summary>
		 NodeLoadingCompleted = 5,
		 /// <summary>
		 /// Ошибка сессии
		 /// </summary>
		 SessionError = 6,
		 /// <summary>
		 /// Ошибка формата URI
		 /// </summary>
		 UriFormatError = 7,
		 /// <summary>
		 /// Ошибка настроек подключения
		 /// </summary>
		 SettingsFormatError = 8,
 }
}
