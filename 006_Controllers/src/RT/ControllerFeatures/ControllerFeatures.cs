using System;
using System.ComponentModel;



namespace Controllers.RT.ControllerFeatures
{
    /// <summary>
    /// Bits 0 to 3 are not defined; each option is a single bit from 0x10 to 0x80, so several can
    /// be held at once.
    /// </summary>
    [Flags]
    public enum FeatureOptions
    {
        [Description("MSRT-Local")]
        PLC_SESSIONS_ONLY_LOCAL   = 1 << 4,
        [Description("MSRT-Red")]
        PLC_OPTION_RESERV         = 1 << 5,
        [Description("MSRT-DB")]
        PLC_OPTION_DB             = 1 << 6,
        [Description("MSRT-Reports")]
        PLC_OPTION_REPORTS        = 1 << 7,
    }

    /// <summary>
    /// Numbers are not contiguous: limits sit at 1 to 5, drivers at 50 to 55, templates from 130;
    /// Last is 131, one past Template_Vent.
    /// </summary>
    public enum FeatureParameters
    {
        [Description("None")]
        None = 0,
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
        [Description("Last")]
        Last = 131
    }

}
