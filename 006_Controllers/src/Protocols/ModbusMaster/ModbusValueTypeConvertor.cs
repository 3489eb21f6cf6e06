/*
 * Maps CLR types to ModbusValueType values, and maps those values back to CLR types or to short
 * type-name strings. FromType accepts more types than ToType returns, so the mapping is not
 * symmetric: several source types collapse onto one enum value. Unsupported inputs throw in every
 * method instead of returning a default.
 */
using System;

namespace Controllers.Protocols.ModbusMaster
{
    public class ModbusValueTypeConvertor
    {
        /// <summary>
        /// Тип значения из типа
        /// </summary>
        /// <param name="type">Тип</param>
        /// <returns>Тип значения</returns>
        public static ModbusValueType FromType(System.Type type)
        {            
            if (type == typeof (float))
                return ModbusValueType.Вещественный;
            // DateTime shares the eight-byte real category with double, so ToType turns it into
            // double, not DateTime.
            if (type == typeof (double) || type ==  typeof (DateTime))
                return ModbusValueType.Вещественный8Байт;
            if (type == typeof (int))
                return ModbusValueType.Целый4Байта;
            // sbyte is widened into the 16-bit signed category, and ToType then yields short, e.g.
            // sbyte → Целый → short.
            if (type == typeof (short) || type == typeof(sbyte))
                return ModbusValueType.Целый;
            if (type == typeof(uint))
                return ModbusValueType.БеззнаковыйЦелый4Байта;
            // byte likewise maps to the 16-bit unsigned category and comes back as ushort.
            if (type == typeof(ushort) || type == typeof(byte))
                return ModbusValueType.БеззнаковыйЦелый;
            if (type == typeof (bool))
                return ModbusValueType.Логический;
            // Any other type, such as long or ulong, ends here with an ArgumentException naming
            // the type.
            throw new ArgumentException("Тип " + type.FullName + " не поддерживается");
        }

        /// <summary>
        /// Тип из типа значения
        /// </summary>
        /// <param name="type">Тип значений</param>
        /// <returns>Тип Cистемы</returns>
        public static System.Type ToType(ModbusValueType type)
        {
            switch (type)
            {
                case ModbusValueType.Вещественный:
                    return typeof (float);
                case ModbusValueType.Вещественный8Байт:
                    return typeof (double);
                case ModbusValueType.Целый:
                    return typeof (short);
                case ModbusValueType.БеззнаковыйЦелый:
                    return typeof (ushort);
                case ModbusValueType.Целый4Байта:
                    return typeof (int);                
                case ModbusValueType.БеззнаковыйЦелый4Байта:
                    return typeof(uint);
                case ModbusValueType.Логический:
                    return typeof (bool);
                default:
                    throw new Exception("MSPinTypeToType не конвертирует " + type);
            }
        }

        /// <summary>
        /// Строковое представление типа
        /// </summary>
        /// <param name="type">Тип</param>
        /// <returns>Строковое предствление</returns>
        public static string ToString(ModbusValueType type)
        {
            // These lower-case names are all among the spellings that
            // FromModbusStandardizedTypeNameString in ModbusTypeNameStaicConverter accepts, so
            // "int16" parses to short, matching ToType for the same value.
            switch (type)
            {
                case ModbusValueType.Вещественный:
                    return "float";
                case ModbusValueType.Вещественный8Байт:
                    return "double";
                case ModbusValueType.Целый:
                    return "int16";
                case ModbusValueType.БеззнаковыйЦелый:
                    return "uint16";
                case ModbusValueType.Целый4Байта:
                    return "int32";
                case ModbusValueType.БеззнаковыйЦелый4Байта:
                    return "uint32";
                case ModbusValueType.Логический:
                    return "bool";
                default:
                    // Uses the same message text as ToType for an enum value that has no case.
                    throw new Exception("MSPinTypeToType не конвертирует " + type);
            }
        }
    }
}
