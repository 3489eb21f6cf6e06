/*
 * Exposes the diagnostic, fault-generation and application-monitoring values of a
 * ConnectionSettings object as properties for a property grid. The values are grouped into three
 * sorted categories. Every visible property reads and writes straight through to the wrapped
 * object, so edits take effect on it at once. Only two properties convert the value: one maps
 * seconds to a TimeSpan, and one passes network addresses through a normalizing call. Two hidden
 * helper properties are named inside attributes to drive state. InRuntime makes every visible
 * property read-only while a runtime instance exists. IsShowAppControl ties the visibility of the
 * monitoring details to the monitoring switch.
 */
using System;
using System.ComponentModel;
using System.Linq;

using AlvaVio.Library;
using AlvaVio.Library.Attributes;
using AlvaVio.Library.Network;
using AlvaVio.Library.TypeDescriptors;

using SelbeLia.RT;

namespace SelbeLia.Hlp.Settings.Wrappers
{
    /// <summary>
    /// Обертка настроек диагностики
    /// </summary>
    [TypeConverter(typeof(PropertySorterConverter))]
    public sealed class DiagnosticSettingsWrapper : FilteredTypeDescriptor
    {
        /// <summary>
        /// Настройки резервирования
        /// </summary>
        private readonly ConnectionSettings _settings;

        /// <summary>
        /// Passed as the third argument of every SortedCategory attribute below, alongside the
        /// three group indexes 1, 2 and 3, so it has to be kept equal to the number of categories
        /// declared here.
        /// </summary>
        private const int GroupsCount = 3; // количество категорий свойств в объекте

        #region Общее
        private const string CommonGroupName = "Общее"; // Название категории свойств
        /// <summary>
        /// Index of the first category; the Order values of its properties also start with this
        /// digit (101–104).
        /// </summary>
        private const int CommonGroupIndex = 1; // Порядок свойств в категории
        #endregion

        #region Crash
        private const string FaultGroupName = "Формирование отказа"; // Название категории свойств
        /// <summary>
        /// Second category index; its properties use Order values 201–203.
        /// </summary>
        private const int FaultGroupIndex = 2; // Порядок свойств в категории
        #endregion

        #region App control
        private const string ControlGroupName = "Контроль приложения"; // Название категории свойств
        /// <summary>
        /// Third category index; its properties use Order values 301–308.
        /// </summary>
        private const int ControlGroupIndex = 3; // Порядок свойств в категории
        #endregion

        #region Конструкторы
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="settings">Объект настроек</param>
        public DiagnosticSettingsWrapper(ConnectionSettings settings)
        {
            // Stored as given, and every property getter and setter dereferences it, so a non-null
            // object is required.
            _settings = settings;
        }
        #endregion

        #region Common

        /// <summary>
        /// Hidden from the grid and referenced by name from the ReadOnlyProperty attribute on every
        /// visible property.
        /// </summary>
        [Browsable(false)]
        public bool InRuntime
        {
            // Re-evaluated on each access, so the read-only state follows whether a runtime
            // instance exists at the moment the grid asks, not when the wrapper was built.
            get { return RTManager.HasInstance; }
        }

        /// <summary>
        /// IP порт служб диагностики
        /// </summary>
        [Order(101)]
        [ReadOnlyProperty("InRuntime")]
        [DisplayName("IP порт служб диагностики")]
        [Description("IP порт служб диагностики (протокол UDP).")]
        [SortedCategory(CommonGroupName, CommonGroupIndex, GroupsCount)]
        public int RedundancyIpPort
        {
            get { return _settings.RedundancyIpPort; }
            set { _settings.RedundancyIpPort = value; }
        }

        /// <summary>
        /// Таймаут выдачи окна о зависании.
        /// Выдается, когда зависает процесс основного приложения
        /// </summary>
        [Order(102)]
        [ReadOnlyProperty("InRuntime")]
        [DisplayName("Таймаут выдачи окна о зависании")]
        [Description("Время, через которое нужно выдавать окно 'Зависание SelbeLia' в случае зависания основного потока приложения.")]
        [SortedCategory(CommonGroupName, CommonGroupIndex, GroupsCount)]
        public TimeSpan NotRespondingFormTimeout
        {
            // The underlying value is a whole number of seconds; for example, 30 becomes 00:00:30.
            get { return TimeSpan.FromSeconds(_settings.NotRespondingFormTimeout); }
            // The cast truncates fractions of a second. For example, 90.7 s is stored as 90, so
            // reading it back gives 00:01:30.
            set { _settings.NotRespondingFormTimeout = (int)value.TotalSeconds; }
        }

        [Order(103)]
        [ReadOnlyProperty("InRuntime")]
        [DisplayName("Формирование дампа при превышении объема памяти (Мб)")]
        [Description("При превышении заданного объема формируется дамп памяти процесса и выдается сообщение.\n0 - отсутствие ограничения.")]
        [SortedCategory(CommonGroupName, CommonGroupIndex, GroupsCount)]
        public int AllowedMemoryUsage
        {
            // Passed through unchanged in megabytes, with no range check in this wrapper.
            get { return _settings.AllowedMemoryUsage; }
            set { _settings.AllowedMemoryUsage = value; }
        }

        [Order(104)]
        [ReadOnlyProperty("InRuntime")]
        [DisplayName("Включать в статистику расход памяти .Net")]
        [Description("Включать в статистику расход памяти .Net")]
        [SortedCategory(CommonGroupName, CommonGroupIndex, GroupsCount)]
        public bool IncludeNetMemoryInStatistics
        {
            get { return _settings.IncludeNetMemoryInStatistics; }
            set { _settings.IncludeNetMemoryInStatistics = value; }
        }
        #endregion

        #region Crash
        /// <summary>
        /// Максимальное время выполнения задач.
        /// Если какая-то задача выполняется продолжительное время превышающее заданный  цикл опроса,
        /// то формируется внутренняя ошибка.
        /// </summary>
        [Order(201)]
        [ReadOnlyProperty("InRuntime")]
        [DisplayName("Максимальное время выполнения задач")]
        [Description("Максимальное время выполнения задач, при превышении которого будет формироваться отказ компьютера. Учитывается время, которое превышает заданный цикл опроса конкретной задачи.")]
        [SortedCategory(FaultGroupName, FaultGroupIndex, GroupsCount)]
        public TimeSpan MaxTasksTimeout
        {
            // Unlike NotRespondingFormTimeout, this is stored as a TimeSpan, so no unit conversion
            // or truncation happens here.
            get { return _settings.MaxTasksTimeout; }
            set { _settings.MaxTasksTimeout = value; }
        }

        /// <summary>
        /// Сети контроля
        /// Список разделен запятыми адресов подсетей контроля
        /// </summary>
        [Order(202)]
        [ReadOnlyProperty("InRuntime")]
        [DisplayName("IP адреса контролируемых сетей")]
        [Description("IP адреса сетей, при отказе которых будет формироваться отказ компьютера. Пример адреса сети - 192.168.1.0/24")]
        [SortedCategory(FaultGroupName, FaultGroupIndex, GroupsCount)]
        public String RedundancyControlNetworks
        {
            get { return _settings.RedundancyControlNetworks; }
            // The text the user entered is not stored as typed. It is first passed through
            // IPSubnetAddress.CheckAndFixAddresses, and that result is what gets saved and later
            // returned by the getter.
            set { _settings.RedundancyControlNetworks = IPSubnetAddress.CheckAndFixAddresses(value); }
        }

        /// <summary>
        /// Режим остановки при отказе контролируемых сетей
        /// Вместо режима "на ход" запускается в режиме 
        /// "STB на РЕЗЕРВе".
        /// </summary>
        [Order(203)]
        [ReadOnlyProperty("InRuntime")]
        [DisplayName("Не переходить в Master при отказе контролируемых сетей")]
        [Description("В случае отказа всех контролируемых сетей сервер будет принудительно оставиться в режиме Slave, даже если нет связи с другим сервером")]
        [SortedCategory(FaultGroupName, FaultGroupIndex, GroupsCount)]
        public bool RedundancyNotStartIfControlNetworksFail
        {
            get { return _settings.RedundancyNotStartIfControlNetworksFail; }
            set { _settings.RedundancyNotStartIfControlNetworksFail = value; }
        }
        #endregion

        #region App control

        /// <summary>
        /// Запускать ли процессы контроля работы приложения
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Order(301)]
        [ReadOnlyProperty("InRuntime")]
        [DisplayName("Контролировать приложение")]
        [Description("При запуске приложения по ярлыку и после перехода в режим исполнения запускается процесс SelbeLia Monitoring.\nПрограммное обеспечение SelbeLia Monitoring следит за состоянием SelbeLia.")]
        [SortedCategory(ControlGroupName, ControlGroupIndex, GroupsCount)]
        public bool IsUseAppControl
        {
            // Together with RefreshProperties.All on this property, a change here makes the grid
            // re-query all properties, so the rows that depend on IsShowAppControl are shown or
            // hidden again.
            get { return _settings.IsUseAppControl; }
            set { _settings.IsUseAppControl = value; }
        }

        /// <summary>
        /// Hidden alias of IsUseAppControl that the BrowsableProperty attributes of properties
        /// 302–308 reference by name.
        /// </summary>
        [Browsable(false)]
        public bool IsShowAppControl
        {
            // Reads the wrapped value through IsUseAppControl, so it always matches the current
            // switch and holds no state of its own.
            get { return IsUseAppControl; }
        }

        [Order(302)]
        [ReadOnlyProperty("InRuntime")]
        [BrowsableProperty("IsShowAppControl")]
        [DisplayName("Разрешить ручное управление")]
        [Description("Разрешить управление из SelbeLia Monitoring.")]
        [SortedCategory(ControlGroupName, ControlGroupIndex, GroupsCount)]
        public bool ControlCanAppManage
        {
            get { return _settings.ControlCanAppManage; }
            set { _settings.ControlCanAppManage = value; }
        }

        [Order(303)]
        [ReadOnlyProperty("InRuntime")]
        [BrowsableProperty("IsShowAppControl")]
        [DisplayName("Таймаут ответа по UDP")]
        [SortedCategory(ControlGroupName, ControlGroupIndex, GroupsCount)]
        public TimeSpan ControlUdpTimeout
        {
            // Stored as a TimeSpan without conversion.
            get { return _settings.ControlUdpTimeout; }
            set { _settings.ControlUdpTimeout = value; }
        }

        [Order(304)]
        [ReadOnlyProperty("InRuntime")]
        [BrowsableProperty("IsShowAppControl")]
        [DisplayName("Количество попыток опроса по UDP")]
        [Description("Максимальное количество попыток опроса приложения, при превышении которого формируется дамп памяти процесса и процесс перезапускается.")]
        [SortedCategory(ControlGroupName, ControlGroupIndex, GroupsCount)]
        public int ControlUdpAttemptsCount
        {
            // Passed through with no lower or upper bound checked here.
            get { return _settings.ControlUdpAttemptsCount; }
            set { _settings.ControlUdpAttemptsCount = value; }
        }

        [Order(305)]
        [ReadOnlyProperty("InRuntime")]
        [BrowsableProperty("IsShowAppControl")]
        [DisplayName("Предельный объем памяти приложения (Мб)")]
        [Description("Предельный объем памяти приложения, при превышении которого формируется дамп памяти процесса и процесс перезапускается.\n0 - отсутствие ограничения.")]
        [SortedCategory(ControlGroupName, ControlGroupIndex, GroupsCount)]
        public int ControlAllowedMemoryUsage
        {
            // Megabytes, passed through unchanged; the 0 value is not special-cased in this
            // wrapper.
            get { return _settings.ControlAllowedMemoryUsage; }
            set { _settings.ControlAllowedMemoryUsage = value; }
        }

        [Order(306)]
        [ReadOnlyProperty("InRuntime")]
        [BrowsableProperty("IsShowAppControl")]
        [DisplayName("Снимать скриншот")]
        [SortedCategory(ControlGroupName, ControlGroupIndex, GroupsCount)]
        public bool ControlNeedScreenshot
        {
            get { return _settings.ControlNeedScreenshot; }
            set { _settings.ControlNeedScreenshot = value; }
        }

        [Order(307)]
        [ReadOnlyProperty("InRuntime")]
        [BrowsableProperty("IsShowAppControl")]
        [DisplayName("Формировать полный дамп памяти процесса")]
        [SortedCategory(ControlGroupName, ControlGroupIndex, GroupsCount)]
        public bool ControlNeedFullDump
        {
            get { return _settings.ControlNeedFullDump; }
            set { _settings.ControlNeedFullDump = value; }
        }

        [Order(308)]
        [ReadOnlyProperty("InRuntime")]
        [BrowsableProperty("IsShowAppControl")]
        [DisplayName("Количество хранимых дампов")]
        [Description("Максимальное количество хранимых дампов. При превышении количества старые дампы будут удаляться.\n0 - отсутствие ограничения.")]
        [SortedCategory(ControlGroupName, ControlGroupIndex, GroupsCount)]
        public int ControlDumpsCount
        {
            // Passed through unchanged; no clamping of negative or zero counts is done here.
            get { return _settings.ControlDumpsCount; }
            set { _settings.ControlDumpsCount = value; }
        }
        #endregion
    }
}
