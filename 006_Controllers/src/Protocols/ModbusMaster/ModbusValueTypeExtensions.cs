using System;

namespace Controllers.Protocols.ModbusMaster
{
    public static class ModbusValueTypeExtensions
    {
        /// <summary>
        /// Тип .NET значения Modbus: 2-байтовые целые - short/ushort, 4-байтовые - int/uint,
        /// вещественные - float/double, логическое - bool.
        /// </summary>
        public static Type ToType(this ModbusValueType valueType)
        {
            switch (valueType)
            {
                case ModbusValueType.Логический: return typeof(bool);
                case ModbusValueType.Вещественный: return typeof(float);
                case ModbusValueType.БеззнаковыйЦелый: return typeof(ushort);
                case ModbusValueType.Целый4Байта: return typeof(int);
                case ModbusValueType.БеззнаковыйЦелый4Байта: return typeof(uint);
                case ModbusValueType.Вещественный8Байт: return typeof(double);
                default: return typeof(short);
            }
        }
    }
}
