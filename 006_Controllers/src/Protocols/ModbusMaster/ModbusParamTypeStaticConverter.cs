/*
 * Translates between the four ModbusParamType values and the upper-case names of the Modbus data
 * tables, in both directions, as extension methods. The two switches mirror each other, so each of
 * the four values survives a round trip, and adding a value means adding a case to both.
 */
namespace Controllers.Protocols.ModbusMaster
{
    /// <summary>
    /// Этот класс нужен для перевода из ModbusParamType в Modbus-совместимый формат
    /// </summary>
    public static class ModbusParamTypeStaticConverter
    {
        /// <summary>
        /// Преобразуем тип в Modbus-стандартизированную строку 
        /// </summary>
        /// <param name="modbusParamType"></param>
        /// <returns></returns>
        public static string ToModbusStandardizedName(this ModbusParamType modbusParamType)
        {
            // Any value outside the four cases yields an empty string rather than an exception,
            // and that empty string maps back to null in FromModbusStandardizedName.
            switch (modbusParamType)
            {
                case ModbusParamType.РегистрХранения:
                    return "HOLDING_REGISTERS";
               
                case ModbusParamType.ВходнойРегистр:
                    return "INPUT_REGISTERS";

                case ModbusParamType.ЛогическаяЯчейка:
                    return "COILS";

                case ModbusParamType.ДискретныйВход:
                    return "DISCRETE_INPUTS";

                default:
                    return "";
            }
        }

        /// <summary>
        /// Преобразует Modbus-стандартную строку в тип ModbusParamType
        /// </summary>
        /// <param name="modbusParamTypeString"></param>
        /// <returns></returns>
        public static ModbusParamType? FromModbusStandardizedName(this string modbusParamTypeString)
        {
            // Matching is exact and case-sensitive, so "coils" returns null, and a null string
            // also falls to the default branch.
            switch (modbusParamTypeString)
            {
                case "HOLDING_REGISTERS":
                    return ModbusParamType.РегистрХранения;

                case "INPUT_REGISTERS":
                    return ModbusParamType.ВходнойРегистр;

                case "COILS":
                    return ModbusParamType.ЛогическаяЯчейка;

                case "DISCRETE_INPUTS":
                    return ModbusParamType.ДискретныйВход;

                default:
                   return null;
            }
        }
    }
}
