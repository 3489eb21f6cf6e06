using System;
using System.ComponentModel;
using AlvaVio.Library;


#region Disable StyleChecker for this file
// ReSharper disable InconsistentNaming
#endregion


namespace SelbeLia.Interfaces
{
    /// <summary>
    /// Zero-based event kinds, where each value n corresponds to bit 1 &lt;&lt; n in
    /// SelbeLiaEventTypeMask.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum SelbeLiaEventType
    {
        [MyDisplayNameAttribute("Плохие признаки переменной или нарушение границ")]
        PoutEvent = 0,
        [MyDisplayNameAttribute("Сообщения от ФБ")]
        FBEvent = 1,
        [MyDisplayNameAttribute("Сообщения от событий (которые вставляются в объект)")]
        ObjectEvent = 2,
        [MyDisplayNameAttribute("Системные сообщения, сообщения от контроллеров, OPC серверов, компьютеров")]
        SystemEvent = 3,
        [MyDisplayNameAttribute("Cообщения паспорта")]
        PassportEvent = 4,
    }

    /// <summary>
    /// Mask counterpart of SelbeLiaEventType, so for example ObjectEvent = 2 maps to bit 4; keep
    /// the two enums in step.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    [Flags]
    public enum SelbeLiaEventTypeMask : uint
    {
        [MyDisplayNameAttribute("Плохие признаки переменной или нарушение границ")]
        PoutEvent = 1,
        [MyDisplayNameAttribute("Сообщения от ФБ")]
        FBEvent = 2,
        [MyDisplayNameAttribute("Сообщения от событий (которые вставляются в объект)")]
        ObjectEvent = 4,
        [MyDisplayNameAttribute("Системные сообщения, сообщения от контроллеров, OPC серверов, компьютеров")]
        SystemEvent = 8,
        [MyDisplayNameAttribute("Cообщения паспорта")]
        PassportEvent = 16,
    }

    public enum NativePinTypes
    {
        /// <summary>
        /// Values mirror native pin type codes, so they must not be renumbered.
        /// </summary>
        PT_PIN = 0,
        PT_POUT = 1,
        PT_PINGROUP = 2,
        PT_POUTGROUP = 3,
        PT_GROUP = 4,
        PT_EVENT = 5,
        PT_PARSER = 6,
        PT_NOTHING = 7,
        /// <summary>
        /// An item that is read and written both ways (no native code of its own).
        /// </summary>
        InputOutput = 8,

        // Other names the callers use for the same codes.
        Pin = PT_PIN,
        In = PT_PIN,
        Input = PT_PIN,
        vt_input = PT_PIN,
        vt_native_input = PT_PIN,
        Pout = PT_POUT,
        Out = PT_POUT,
        Output = PT_POUT,
        DG_Output = PT_POUT,
        vt_output = PT_POUT,
        vt_native_output = PT_POUT,
        vt_combined = PT_GROUP,
        vt_native_inout = InputOutput,
    }

    [Flags]
    public enum ReceiveValueFlags : uint
    {
        None = 0,
        /// <summary>
        /// Single bits that may be combined; the composite values below are unions of these bits.
        /// </summary>
        rvfNotSource = 1,
        rvfNotCheckEnable = 2,
        rvfNotPush = 4,
        rvfOverwriteNull = 8,
        rvfNotArchiving = 16,
        rvfOnlyArchiving = 32,
        rvfNotNotify = 64,
        rvfValueChanged = 128,
        rvfNotFireEvents = 256,
        rvfNotCallPinReceive = 512,
        rfIgnoreChangedOnlyOnValueChange = 1024,
        /// <summary>
        /// The value's time is local time, not UTC.
        /// </summary>
        rvfLocalTime = 2048,
        /// <summary>
        /// Equals 3, the union of rvfNotSource and rvfNotCheckEnable.
        /// </summary>
        rvfDirectReceive = rvfNotSource | rvfNotCheckEnable,
        /// <summary>
        /// Equals 1 | 2 | 8 | 16 | 256 = 283.
        /// </summary>
        rvfSyncFromMaster = rvfNotSource | rvfNotCheckEnable | rvfOverwriteNull | rvfNotArchiving | rvfNotFireEvents,
        Archive = 4096,
        ArchiveAndDeadband = 8192,
        readedFromArchive = 16384,
        readedByFollower = 32768,
        writeRelatedValues = 65536,
        writeArchiveEmptyValue = 131072,
        checkEps = 262144,
        rvf_waseventarchive = 524288,
    }

    /// <summary>
    /// Свойства сервера (CatID.Server).
    /// </summary>
    public enum ServerOptionsTypes
    {
        AvailableExtendedIO = 0,
    }

    /// <summary>
    /// Свойства внешнего адреса Modbus (CatID.ExtAddress).
    /// </summary>
    public enum ExtInfoOptionsTypes
    {
        ModbusValueType = 0,
        ModbusDisableWrite = 1,
    }

    [Flags]
    public enum ThreadsStateFlags : uint
    {
        NoExecutingTasks = 1,
        NoRunningThreads = 2,
    }
}
