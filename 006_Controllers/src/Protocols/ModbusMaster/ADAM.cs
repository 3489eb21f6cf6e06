/*
 * Enumerations for Modbus master and TREI5B05 protocol parameters. Enums with Display attributes
 * take their names from the Controllers.Properties.Resources entries named in each attribute,
 * through SelbeLiaLocalizedResourcesEnumConverter. The others use LocalizedEnumConverter and have
 * no per-member display attributes.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using AlvaVio.Library;
using SelbeLia.Resources.Localization;

namespace Controllers.Protocols.ModbusMaster
{
    /// <summary>
    /// Explicit values 0 to 3 keep stored settings stable if the members are reordered.
    /// </summary>
    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter))]
    public enum ModbusParamType
    {
        [Display(ResourceType = typeof(Controllers.Properties.Resources), Name = "ModbusParamType_РегистрХранения")]
        РегистрХранения = 0,
        [Display(ResourceType = typeof(Controllers.Properties.Resources), Name = "ModbusParamType_ВходнойРегистр")]
        ВходнойРегистр = 1,
        [Display(ResourceType = typeof(Controllers.Properties.Resources), Name = "ModbusParamType_ЛогическаяЯчейка")]
        ЛогическаяЯчейка = 2,
        [Display(ResourceType = typeof(Controllers.Properties.Resources), Name = "ModbusParamType_ДискретныйВход")]
        ДискретныйВход = 3,
    }

    /// <summary>
    /// Stored in one byte; the member comments give each type's width, and the values 0 to 6 are
    /// explicit.
    /// </summary>
    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter))]
    public enum ModbusValueType : byte
    {
        /// <summary> 2 байтовый целый </summary>
        [Display(ResourceType = typeof(Controllers.Properties.Resources), Name = "ModbusValueType_Целый")]
        Целый = 0,
        /// <summary> Битовый </summary>
        [Display(ResourceType = typeof(Controllers.Properties.Resources), Name = "ModbusValueType_Логический")]
        Логический = 1,
        /// <summary> 4 байтовый float из WORD </summary>
        [Display(ResourceType = typeof(Controllers.Properties.Resources), Name = "ModbusValueType_Вещественный")]
        Вещественный = 2,
        /// <summary> 2 байтовый беззнаковый </summary>
        [Display(ResourceType = typeof(Controllers.Properties.Resources), Name = "ModbusValueType_БеззнаковыйЦелый")]
        БеззнаковыйЦелый = 3,
        /// <summary> 4 байтовый целый </summary>
        [Display(ResourceType = typeof(Controllers.Properties.Resources), Name = "ModbusValueType_Целый4Байта")]
        Целый4Байта = 4,
        /// <summary> 4 байтовый беззнаковый целый </summary>
        [Display(ResourceType = typeof(Controllers.Properties.Resources), Name = "ModbusValueType_БеззнаковыйЦелый4Байта")]
        БеззнаковыйЦелый4Байта = 5,
        /// <summary>  8 байтовый float из WORD </summary>
        [Display(ResourceType = typeof(Controllers.Properties.Resources), Name = "ModbusValueType_Вещественный8Байт")]
        Вещественный8Байт = 6,
    }

    /// <summary>
    /// Values are implicit, 0 to 3 in declaration order, so reordering the members changes what
    /// stored settings mean.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum Modbus4BFormat
    {
        _3_2_1_0,
        _0_1_2_3,
        _1_0_3_2,
        _2_3_0_1
    }

    /// <summary>
    /// The eight orders carry explicit values 0 to 7.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum Modbus8BFormat
    {
        _3_2_1_0_7_6_5_4 = 0,
        _0_1_2_3_4_5_6_7 = 1,
        _1_0_3_2_5_4_7_6 = 2,
        _2_3_0_1_7_8_5_6 = 3,
        _7_6_5_4_3_2_1_0 = 4,
        _4_5_6_7_0_1_2_3 = 5,
        _5_4_7_6_1_0_3_2 = 6,
        _7_8_5_6_2_3_0_1 = 7
    }

    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter))]
    public enum ModbusWriteCondition
    {
        /// <summary> Запись по времени </summary>
        [Display(ResourceType = typeof(Controllers.Properties.Resources), Name = "ModbusWriteCondition_ByTime_Периодически")]
        ByTime = 0,
        /// <summary> Запись по изменению переменной </summary>
        [Display(ResourceType = typeof(Controllers.Properties.Resources), Name = "ModbusWriteCondition_ByChange_По_изменению")]
        ByChange = 1
    }
}

namespace Controllers.Protocols.TREI5B05
{
    /// <summary>
    /// A separate type from the ModbusMaster Modbus4BFormat despite the same name and members. Code
    /// that imports both namespaces must qualify it, and values move between the two only through a
    /// cast.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum Modbus4BFormat
    {
        _3_2_1_0,
        _0_1_2_3,
        _1_0_3_2,
        _2_3_0_1
    }

    /// <summary>
    /// Values are implicit, 0 to 2 in declaration order, with Неопределен as 2.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum TREI5B05ParamType
    {
        ПеременнаяЧтение = 0,
        ПеременнаяЗапись = 1,
        Неопределен = 2
    }

    /// <summary>
    /// Byte-sized like ModbusValueType but numbered differently: Логический is 0 here and 1 there,
    /// and Целый is 1 here and 0 there, so codes must not be copied between the two.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum TREI5B05ValueType : byte
    {
        Логический = 0,
        Целый = 1,
        Вещественный = 2,
        Таймерный = 3
    }
}
