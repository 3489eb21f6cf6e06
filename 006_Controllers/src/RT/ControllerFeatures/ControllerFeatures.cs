/*
 * Pairs each controller feature with a Description text readable through System.ComponentModel.
 * FeatureOptions is a bit mask, so any set of options fits in one integer, while FeatureParameters
 * carries no Flags attribute and lists separate numeric parameter identifiers.
 */
using System;
using System.ComponentModel;



namespace Controllers.RT.ControllerFeatures
{
    /// <summary>
    /// Bits 0 to 3 are not defined; each option is a single bit from 0x10 to 0x4000, so several can
    /// be held at once.
    /// </summary>
    [Flags]
    public enum FeatureOptions
    {
        /// <summary>
        /// Combining options ORs their bits, e.g. PLC_OPTION_RESERV | OpcUA = 0x20 | 0x200 = 0x220;
        /// checking one option means masking its bit.
        /// </summary>
        [Description("MSRT-Local")]
        PLC_SESSIONS_ONLY_LOCAL   = 1 << 4,
        [Description("MSRT-Red")]
        PLC_OPTION_RESERV         = 1 << 5,
        [Description("MSRT-DB")]
        PLC_OPTION_DB             = 1 << 6,
        [Description("MSRT-Reports")]
        PLC_OPTION_REPORTS        = 1 << 7,
        [Description("Сообщения операторов")]
        OperatorsMessage          = 1 << 8,
        [Description("OPC UA")]
        OpcUA                     = 1 << 9,
        [Description("OPC UA (анонимный доступ)")]
        OpcUAAnonymous            = 1 << 10,
        [Description("Статус архива")]
        ARCHIVE_STATUS            = 1 << 11,
        [Description("Служебный обмен данными")]
        SERVICE_DATA_EXCHANGE     = 1 << 12,
        [Description("Группы сигналов")]
        GROUPS_OF_SIGNALS         = 1 << 13,
        /// <summary>
        /// MULTIPLICITY is the highest bit, so all eleven options together give 0x7FF0.
        /// </summary>
        [Description("Кратность")]
        MULTIPLICITY              = 1 << 14,
    }

    /// <summary>
    /// Numbers are not contiguous: limits sit at 1 to 5, settings of the node (reported in ProjInfo) at
    /// 10 to 21, those the controller page compares at 22 to 35, drivers at 50 to 55, templates from 130;
    /// Last is 131, one past Template_Vent.
    /// </summary>
    public enum FeatureParameters
    {
        /// <summary>
        /// None is zero, the default value of the type.
        /// </summary>
        [Description("None")]
        None = 0,
        /// <summary>
        /// Numbers between listed members, such as 6 to 9 or 36 to 49, name no member, so
        /// Enum.IsDefined returns false for them.
        /// </summary>
        [Description("Кол-во сессий")]
        SessionsLimit = 1,
        [Description("Кол-во точек")]
        PLCConnectionsLimit = 2,
        [Description("Номер лицензии")]
        LicNumber = 3,
        [Description("Кол-во экземпляров")]
        InstancesLimit = 4,
        [Description("Начальный номер экземпляра")]
        InstancesStart = 5,
        [Description("IP-адрес 2")]
        IP2 = 10,
        [Description("IP-адрес 3")]
        IP3 = 11,
        [Description("IP-адрес 4")]
        IP4 = 12,
        [Description("IP-адрес 5")]
        IP5 = 13,
        [Description("Таймаут WebSocket, с")]
        WebsocketTimeoutSec = 14,
        [Description("Время цикла ПЛК")]
        PLC_cycle_time = 15,
        [Description("Размер контекста ПЛК")]
        PLC_context_size = 16,
        [Description("Порт HDP")]
        HDP_PortNumber = 17,
        [Description("Время действия кэша FastCGI")]
        FastCgiCacheValidationDuration = 18,
        [Description("Глубина просмотра мнемосхем")]
        DstViewMNEM = 19,
        [Description("Глубина просмотра событий")]
        DstViewEVN = 20,
        [Description("Разница часовых поясов")]
        TimeZoneDiff = 21,
        [Description("OPC AE: период включения")]
        OPCAE_ON_PERIOD = 22,
        [Description("OPC AE: период отключения")]
        OPCAE_OFF_PERIOD = 23,
        [Description("OPC AE: флаг запуска сервера")]
        OPCAE_SERVER_START_FLAG = 24,
        [Description("OPC AE: флаг останова сервера")]
        OPCAE_SERVER_STOP_FLAG = 25,
        [Description("Индекс статуса")]
        INDEX_STATUS = 26,
        [Description("Качество GOOD")]
        QUALITY_ON_GOOD = 27,
        [Description("Качество в норме")]
        QUALITY_ON_NORMAL = 28,
        [Description("Период опроса")]
        REQUEST_SPAN = 29,
        [Description("Признак ошибки устройства")]
        IS_ERROR_DEVICE = 30,
        [Description("Качество при аварии")]
        EMERGENCY_QUALITY = 31,
        [Description("Качество при отключении")]
        DISABLED_QUALITY = 32,
        [Description("Проверка четности")]
        PARITY_TEST = 33,
        [Description("Служебный опрос")]
        SERVICE_REQUEST = 34,
        [Description("Фоновый опрос")]
        BACKGROUND_REQUEST = 35,
        /// <summary>
        /// Driver entries run from 50 to 55, leaving 56 to 129 unnamed before Template_Vent.
        /// </summary>
        [Description("Драйвер Mercury230")]
        Mercury230 = 50,
        [Description("Драйвер SNMP")]
        DriverSNMP = 51,
        [Description("Драйвер IEC61850")]
        Driver61850 = 52,
        [Description("Драйвер Fastwell FBUS")]
        DriverFBUS = 53,
        [Description("Драйвер MQTT")]
        DriverMQTT = 54,
        [Description("Драйвер IEC104")]
        DriverIEC104 = 55,
        [Description("Шаблон вентустановки")]
        Template_Vent = 130,
        /// <summary>
        /// Last is the highest number but names no feature itself.
        /// </summary>
        [Description("Last")]
        Last = 131
    }

}
