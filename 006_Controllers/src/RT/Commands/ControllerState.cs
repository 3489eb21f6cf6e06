/*
 * Declares controller start errors and configuration load reasons with localized display names,
 * the controller state bit mask, and request flags for time setting, connection checks and
 * configuration loading. The state mask keeps plain status bits in the low byte, fault bits tied
 * to system conditions through ControllerStateFlagsInfo above them, and capability and mode bits
 * from bit 16 up.
 */
using System;
using System.ComponentModel;
using AlvaVio.Library;

using SelbeLia.Common.Events;
using SelbeLia.Types;


namespace Controllers.RT.Commands
{
    /// <summary>
    /// Stored in two bytes; Good is zero, the default value, and its display name is empty.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter<ControllerStartError>))]
    public enum ControllerStartError : ushort
    {
        [MyDisplayName("")]
        Good,
        [MyDisplayName("Превышено разрешенное число экземпляров")]
        ExceedInstanceLimit,
        [MyDisplayName("Не загружена конфигурация")]
        NoConfig,
        [MyDisplayName("Ошибка конфигурации")]
        ConfigError,
        [MyDisplayName("Ошибка загрузки конфигурации")]
        ReadConfigError,
        [MyDisplayName("Неподдерживаемый формат конфигурации")]
        UnsupportedVersion,
        [MyDisplayName("Неподдерживаемая платформа в конфигурации")]
        UnsupportedPlatform,
        [MyDisplayName("Ошибка старта задачи")]
        InitUserTaskError,
        [MyDisplayName("Ошибка старта протокола")]
        InitSerialTaskError,
    }

    // Причина загрузки конфигурации в контроллер
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum ConfigLoadingStatus
    {
        [MyDisplayName("без причины.")]
        NoLoading,    // не требуется  
        [MyDisplayName("ручная загрузка пользователем.")]
        UserLoading,  // ручная загрузка пользователем
        [MyDisplayName("изменение конфигурации.")]
        ConfigDiffer, // обнаружено изменение конфигурации
        [MyDisplayName("восстановление предыдущей конфигурации.")]
        RevertToBaсkup,   // восстановление предыдущей конфигурации
        [MyDisplayName("проверка конфигурации.")]
        CheckConfig   // проверка конфигурации
    }

    /// <summary>
    /// Bits 0 to 7 are plain status bits; each member from 0x100 to 0x1000, and DemoMode, carries
    /// ControllerStateFlagsInfo with a text and its ESysConditions value; bits 13 to 15 and 24 to
    /// 27 name no member.
    /// </summary>
    [Flags]
    public enum ControllerStateFlags : int
    {
        Restarting = 0x00000001,
        InReserv = 0x00000002,
        Failure = 0x00000004,
        HasError = 0x00000008,
        ProgramFailure = 0x00000010,
        ManualProgramFailure = 0x00000020,
        ConfigDiffer = 0x00000040,
        RTConfigEquals = 0x00000080,

        [ControllerStateFlagsInfo("Отказ встроенных модулей УСО", ESysConditions.scInternalModuleFault)]
        InternalModuleFault = 0x00000100,

        [ControllerStateFlagsInfo("Отказ внешних модулей УСО", ESysConditions.scExternalModuleFault)]
        ExternalModuleFault = 0x00000200,

        [ControllerStateFlagsInfo("Отказ связи с другим узлом", ESysConditions.scConnectionWithAnotherControllerFault)]
        ConnectionWithAnotherControllerFault = 0x00000400,

        [ControllerStateFlagsInfo("Ручной запрет управления", ESysConditions.scHandInhibitionOfControl)]
        HandInhibitionOfControl = 0x00000800,

        [ControllerStateFlagsInfo("Отказ связи с верхним уровнем", ESysConditions.scConnectionWithUpperLevelFault)]
        ConnectionWithUpperLevelFault = 0x00001000,

        /// <summary>
        /// Several bits can be set at once, e.g. CanAccessParamsByID | Use8ByteParam = 0x10000 |
        /// 0x20000 = 0x30000, so a single bit is tested by masking.
        /// </summary>
        CanAccessParamsByID = 0x00010000,
        Use8ByteParam = 0x00020000,
        IgnoreFailure = 0x00040000,
        OEMVersion = 0x00080000,
        NeedActivation = 0x00100000,    // требуется активация

        ProcBigEndian = 0x00200000, // формат процессора контроллера
        ImitationMode = 0x00400000, // режим имитации
        
        [ControllerStateFlagsInfo("Время работы демо-режима закончено (опрос устройств отключен)", ESysConditions.scDemoMode)]
        DemoMode = 0x00800000, // Время работы демо режима закончено, опрос устройств отключен

        /// <summary>
        /// NoConnection is bit 28, well above every other member.
        /// </summary>
        NoConnection = 0x10000000,
    }

    /// <summary>
    /// Has no access modifier, so it is internal to the assembly; bits combine, e.g. stfSetInReserv
    /// | stfOnlyCheckTime = 0x09.
    /// </summary>
    [Flags]
    enum ESetTimeFlags
    {
        stfSetInReserv = 0x01,      // Попросить выставить время, если узел в резерве
        stfUseCorrectionTime = 0x02,    // Использовать для выставления времени расчётное значение (данные, переданные 'с заделом')
        stfReturnCorrectionTime = 0x04, // Прочитать время, чтобы сравнить расчётное с реальным и понять, надо ли выставлять
        stfOnlyCheckTime = 0x08        // Только проверить время (для записи в журнал системы)
    }

    /// <summary>
    /// Bit 0 (value 1) names no member; CheckConfigVersion is bit 1.
    /// </summary>
    [Flags]
    public enum CheckConnectionRequestFlags : byte
    {
        None = 0,
        CheckConfigVersion = 2,
    }

    /// <summary>
    /// There is no zero member, so a request with no flags is the unnamed value 0; both bits
    /// together give 6.
    /// </summary>
    [Flags]
    public enum ControllerSetConfigRequestFlags : byte
    {
        VisualViewConfig = 2,
        IgnoreVersionCheck = 4
    }
}
