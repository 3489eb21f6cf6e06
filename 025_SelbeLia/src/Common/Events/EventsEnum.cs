// ФАЙЛ Common/EventsEnum.cs -- Перечисления компонента событий <--
namespace SelbeLia.Common.Events
{
	using System;
	using System.ComponentModel;
	using AlvaVio.Library;

	/// <summary>
	/// Тип системных событий
	/// </summary>
	public enum ESysConditions
	{
		// !!! NOTE: эти нумерация перечисления совпадает с нумерацией в TSysEvenFiltr* стандарта OPC-AE.
		// смотреть в Eventscomp.cpp
		// ВНИМАНИЕ: Нельзя удаить ни одного значения, можно добалять новые в конец! <--

		/// <summary>
		/// Не определено
		/// </summary>
		scNone = -1,

		/// <summary>
		/// Мало места диска
		/// </summary>
		scDiskLowSpace,

		/// <summary>
		/// Вход в систему
		/// </summary>
		scLogin,

		/// <summary>
		/// Дата сервера изменена
		/// </summary>
		scDateChanged,

		/// <summary>
		/// Компьютер стартовал, дисконнект
		/// </summary>
		scComputerStartDisconnect,

		/// <summary>
		/// Компьютер выключен или произошёл дисконнект
		/// </summary>
		scComputerDisconnect,

		/// <summary>
		/// Компьютер стартовал или произошёл консект
		/// </summary>
		scComputerOtherDisconnect,

		/// <summary>
		/// Подготовка сводки
		/// </summary>
		scPrepareReport,

		/// <summary>
		/// Ошибка печати отчёта
		/// </summary>
		scPrinterError,

		/// <summary>
		/// Разорвано соединение с OPC-сервером
		/// </summary>
		scOPCDisconnect,

		/// <summary>
		/// Состояние OPC-сервера - Ошибка
		/// </summary>
		scOPCStatusFailed,

		/// <summary>
		/// Состояние OPC-сервера - Нет конфигурации
		/// </summary>
		scOPCStatusNoConfig,

		/// <summary>
		/// Состояние OPC-сервера - Приостановлен
		/// </summary>
		scOPCStatusSuspend,

		/// <summary>
		/// Состояние OPC-сервера - Тестирование
		/// </summary>
		scOPCStatusTest,

		/// <summary>
		/// OPC-сервер перегружен
		/// </summary>
		scOPCOverflow,

		/// <summary>
		/// Ошибка записи OPC-группы сервера
		/// </summary>
		scOPCWriteFailed,

		/// <summary>
		/// Переход контроллера в режим загрузки конфигурации
		/// </summary>
		scControllerConfigLoading,

		/// <summary>
		/// Связь с контроллером потеряна
		/// </summary>
		scControllerDisconnect,

		/// <summary>
		/// Ошибка загрузки конфигурации контроллера
		/// </summary>
		scControllerConfigLoadingError,

		/// <summary>
		/// Ошибка записи на контроллер
		/// </summary>
		scControllerWritingError,

		/// <summary>
		/// Информационное сообщение
		/// </summary>
		scControllerInfoMessage,

		/// <summary>
		/// Переход резервного контроллера в автономный режим
		/// </summary>
		scRedundantControllerDisconnect,

		/// <summary>
		/// Резерв контроллера переходит в режим загрузки конфигурации
		/// </summary>
		scRedundantControllerConfigLoading,

		/// <summary>
		/// Переход основного контроллера в автономный режим
		/// </summary>
		scMainControllerDisconnect,

		/// <summary>
		/// Установление связи
		/// </summary>
		scEstablishConnection,

		/// <summary>
		/// Установление связи
		/// </summary>
		scOtherEstablishConnection,

		/// <summary>
		/// Ошибка установления связи
		/// </summary>
		scEstablishConnectionError,

		/// <summary>
		/// Внутренняя неисправность модуля/связи с внешним модулем 
		/// </summary>
		scInternalModuleFault,

		/// <summary>
		/// Внутренняя неисправность модуля/связи с внешним модулем
		/// </summary>
		scOtherInternalModuleFault,

		/// <summary>
		/// Неисправность внешнего модуля
		/// </summary>
		scExternalModuleFault,

		/// <summary>
		/// Неисправность внешнего модуля
		/// </summary>
		scOtherExternalModuleFault,

		/// <summary>
		/// Неисправность соединения с другим контроллером
		/// </summary>
		scConnectionWithAnotherControllerFault,

		/// <summary>
		/// Неисправность соединения с другим контроллером
		/// </summary>
		scOtherConnectionWithAnotherControllerFault,

		/// <summary>
		/// Неисправность соединения со старшим уровнем
		/// </summary>
		scConnectionWithUpperLevelFault,

		/// <summary>
		/// Неисправность соединения со старшим уровнем
		/// </summary>
		scOtherConnectionWithUpperLevelFault,

		/// <summary>
		/// Установлен запрет ручного управления
		/// </summary>
		scHandInhibitionOfControl,

		/// <summary>
		/// Установлен запрет ручного управления
		/// </summary>
		scOtherHandInhibitionOfControl,

		/// <summary>
		/// Неисправность модуля
		/// </summary>
		scModuleFault,

		/// <summary>
		/// Неисправность модуля
		/// </summary>
		scOtherModuleFault,

		/// <summary>
		/// Неисправность основного компьютера
		/// </summary>
		scMainComputerFault,

		/// <summary>
		/// Неисправность резервного компьютера
		/// </summary>
		scRedundantComputerFault,

		/// <summary>
		/// Переход в режим Master
		/// </summary>
		scSwitchToMasterMode,

		/// <summary>
		/// Потеря соединения с источником данных
		/// </summary>
		scDBConnectorDataDisconnect,

		/// <summary>
		/// Ошибка установки соединения (запись данных) с источником данных
		/// </summary>
		scDBConnectorDataError,

		/// <summary>
		/// Потеря соединения с источником событий
		/// </summary>
		scDBConnectorEventDisconnect,

		/// <summary>
		/// Ошибка установки соединения (запись событий) с источником данных
		/// </summary>
		scDBConnectorEventError,

		/// <summary>
		/// Переполнение очереди данных
		/// </summary>
		scDBConnectorDataOverflow,
		
		/// <summary>
		/// Переполнение очереди событий
		/// </summary>
		scDBConnectorEventOverflow,

		/// <summary>
		/// Ошибка системы
		/// </summary>
		scSystemError,

		/// <summary>
		/// Задержка запуска
		/// </summary>
		scStartDelayed,

		/// <summary>
		/// Действие оператора
		/// </summary>
		scUserAction,

		/// <summary>
		/// Время работы демо-режима закончено
		/// </summary>
		scDemoMode,

		ecBadController,

		WaitingFileCommand,

		UserCommandFailed,
	}

	/// <summary>
	/// Группы событий ПО
	/// </summary>
	public enum PoutEventGroup
	{
		// В качестве значений используются константы из таблици событий
		// Event_Groups базы данных

		/// <summary>
		/// Системное событие
		/// </summary>
		System = 0,

		/// <summary>
		/// Срабатывание порогов
		/// </summary>
		Limit = 2,

		/// <summary>
		/// Максимальная скорость изменения
		/// </summary>
		HighRateOfChange = 11	// были ошибки в описании ModbusClient, прицеплялась эта группа тегов, но не была везде описана
	}

	/// <summary>
	/// Условия аварийных событий ПО
	/// </summary>
	public enum PoutEventCondition : ushort
	{
		/// <summary>
		/// Ошибка устройства
		/// </summary>
		[MyDisplayName("Ошибка устройства")]
		DeviceFailure = 0,

		/// <summary>
		/// Ошибка датчика
		/// </summary>
		[MyDisplayName("Ошибка датчика")]
		SensorFailure,

		/// <summary>
		/// Минимальное аварийное
		/// </summary>
		[MyDisplayName("Минимальное аварийное")]
		LowLowLimit,

		/// <summary>
		/// Максимальное аварийное
		/// </summary>
		[MyDisplayName("Максимальное аварийное")]
		HighHighLimit,

		/// <summary>
		/// Ошибка конфигурации
		/// </summary>
		[MyDisplayName("Ошибка конфигурации")]
		ConfigError,

		/// <summary>
		/// Нет соединения
		/// </summary>
		[MyDisplayName("Нет соединения")]
		NotConnected,

		/// <summary>
		/// Последнее известное значение
		/// </summary>
		[MyDisplayName("Последнее известное значение")]
		LastKnown,

		/// <summary>
		/// Нет связи
		/// </summary>
		[MyDisplayName("Нет связи")]
		CommFailure,

		/// <summary>
		/// Минимальное предупреждающее
		/// </summary>
		[MyDisplayName("Минимальное предупреждающее")]
		LowLimit,

		/// <summary>
		/// Максимальное предупреждающее
		/// </summary>
		[MyDisplayName("Максимальное предупреждающее")]
		HighLimit,

		/// <summary>
		/// Не обслуживается
		/// </summary>
		[MyDisplayName("Не обслуживается")]
		OutOfService,

		/// <summary>
		/// Максимальная скорость изменения
		/// </summary>
		[MyDisplayName("Максимальная скорость изменения")]
		HighRateOfChange,

		/// <summary>
		/// Ошибка
		/// </summary>
		[MyDisplayName("Ошибка")]
		Error,

		/// <summary>
		/// Не определено
		/// </summary>
		[MyDisplayName("Не определено")]
		Uncertain
	}

	/// <summary>
	/// Флаги события
	/// </summary>
	[Flags]
	public enum EventFlags : uint
	{
		/// <summary>
		/// Заблокировано
		/// </summary>
		Lock = 0x01,
	}

	/// <summary>
	/// Системные флаги события
	/// </summary>
	[Flags]
	public enum FBEventFlags
	{
		/// <summary>
		/// "DisableEvent":			function block output. Active high.
		/// </summary>
		Disable = 0x01,

		/// <summary>
		/// "DisableEventIfAck":	function block output. Active high.
		/// </summary>
		DisableAck = 0x02,

		/// <summary>
		/// "SystemAlarm":			active high. Indicates this is a system alarm.
		/// </summary>
		SystemAlarm = 0x04,

		/// <summary>
		/// "EnableEventUnorderedTimes": active high. Used to enable unordered event time-tagging.
		/// </summary>
		EnableUnorderedTime = 0x08,

		/// <summary>
		/// Есть комментарий
		/// </summary>
		HasDescription = 0x10,
	}

	/// <summary>
	/// Категории системных событий
	/// </summary>
	public enum SysCategories
	{
		/// <summary>
		/// Not Defined
		/// </summary>
		NotDefined = 0,

		/// <summary>
		/// Аварий/Тревог
		/// </summary>
		Error = 1,

		/// <summary>
		/// Предупреждений
		/// </summary>
		Warning = 2,

		/// <summary>
		/// Отсутствия значений
		/// </summary>
		UndefinedValue = 3,

		/// <summary>
		/// Информация
		/// </summary>
		Information = 4,

		/// <summary>
		/// Системные ошибки
		/// </summary>
		SystemError = 5,

		/// <summary>
		/// Исполнительные механизмы
		/// </summary>
		Actuators = 6,

		/// <summary>
		/// Действия оператора
		/// </summary>
		UserActions = 7,
	}

	/// <summary>
	/// Категории событий
	/// </summary>
	[TypeConverter(typeof(LocalizedEnumConverter))]
	public enum SystemCategoryType
	{
		/// <summary>
		/// Авария
		/// </summary>
		[MyDisplayName("Авария")]
		Error = 1,

		/// <summary>
		/// Предупреждение
		/// </summary>
		[MyDisplayName("Предупреждение")]
		Warning = 2,

		/// <summary>
		/// Отсутствие значения
		/// </summary>
		[MyDisplayName("Отсутствие значения")]
		UndefinedValue = 3,

		/// <summary>
		/// Информация
		/// </summary>
		[MyDisplayName("Информация")]
		Information = 4,

		/// <summary>
		/// Системные ошибки
		/// </summary>
		[MyDisplayName("Системные ошибки")]
		SystemError = 5,

		/// <summary>
		/// Исполнительные механизмы
		/// </summary>
		[MyDisplayName("Исполнительные механизмы")]
		Actuators = 6,

		/// <summary>
		/// Действия оператора
		/// </summary>
		[MyDisplayName("Действия оператора")]
		UserActions = 7,
	}
}
