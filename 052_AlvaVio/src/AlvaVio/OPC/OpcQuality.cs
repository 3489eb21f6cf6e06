using System;
using AlvaVio.OPC;

namespace AlvaVio.OPC
{
    /// <summary>
    /// Флаги статуса удовлетворения пределам значения параметра.
    /// </summary>
    [Flags]
    public enum OpcQualityLimit
    {
        /// <summary>
        /// Low and High combine to Const, so test with the Limit mask and compare, not single-bit
        /// checks.
        /// </summary>
        Ok = 0,
        Low = 1,
        High = 2,
        Const = 3
    }

    /// <summary>
    /// Флаги статуса значения, полученного от OPC-сервера.
    /// </summary>
    [Flags]
    public enum OpcQuality : short
    {
        /// <summary>
        /// Недостоверно. Значение недоступно по неизвестной причине.
        /// </summary>
        Bad = 0,

        /// <summary>
        /// Недостоверно. Ошибка конфигурации OPC-сервера.
        /// </summary>
        ConfigError = 4,

        /// <summary>
        /// Недостоверно. У OPC-сервера нет соединения с источником данных.
        /// </summary>
        NotConnected = 8,

        /// <summary>
        /// Недостоверно. Ошибка источника данных.
        /// </summary>
        DeviceFailure = 12,

        /// <summary>
        /// Недостоверно. Ошибка датчика.
        /// </summary>
        SensorFailure = 16,

        /// <summary>
        /// Недостоверно. Последнее известное значение.
        /// </summary>
        LastKnown = 20,

        /// <summary>
        /// Недостоверно. Ошибка связи.
        /// </summary>
        CommFailure = 24,

        /// <summary>
        /// Недостоверно. Вне обслуживания.
        /// </summary>
        OutOfService = 28,

        /// <summary>
        /// OPC quality sits in the low byte: bits 6-7 give the Master status, bits 2-5 the
        /// substatus, and bits 0-1 the limit.
        /// </summary>
        WaitingForInitialData = 32,

        /// <summary>
        /// Недостоверно. Неопределённо, причина неизвестна.
        /// </summary>
        Uncertain = 64,

        /// <summary>
        /// Uncertain values start at 64; for example LastUsable is 64 plus substatus 1 shifted left
        /// by 2.
        /// </summary>
        LastUsable = 68,

        SensorCal = 80,

        EguExceeded = 84,

        SubNormal = 88,

        /// <summary>
        /// Достоверно.
        /// </summary>
        Ok = 192,

        /// <summary>
        /// Достоверно.
        /// </summary>
        Good = 192,

        /// <summary>
        /// Good with substatus 6: 192 + (6 &lt;&lt; 2) = 216.
        /// </summary>
        LocalOverride = 216
    }

    /// <summary>
    /// Example: 0x57 &amp; Status = 84 (EguExceeded), 0x57 &amp; Limit = 3 (Const), 0x57 &amp;
    /// Master = 64 (Uncertain).
    /// </summary>
    [Flags]
    public enum OpcQualityMask : short
    {
        /// <summary>
        /// Статус удовлетворения пределам значения параметра.
        /// </summary>
        Limit = 3,

        /// <summary>
        /// Статус значения, полученного от OPC-сервера.
        /// </summary>
        Status = 252,

        /// <summary>
        /// Статус значения относительно источника данных.
        /// </summary>
        Master = 192
    }

    /// <summary>
    /// Compare against these after masking with Master; Bad is 0, so it cannot be found with a flag
    /// test.
    /// </summary>
    [Flags]
    public enum OpcQualityStatusMask : short
    {
        /// <summary>
        /// Недостоверно.
        /// </summary>
        Bad = 0,

        /// <summary>
        /// Недостоверно.
        /// </summary>
        Uncertain = 64,

        /// <summary>
        /// Неопределенная причина, но точно известно о проблеме.
        /// </summary>
        Error = 128,

        /// <summary>
        /// Достоверно.
        /// </summary>
        Good = 192
    }
}
