using Controllers.Configuration;

namespace Controllers.Protocols.ModbusMaster
{
    /// <summary>
    /// Запись задачи о модуле Modbus в конфигурации контроллера.
    /// </summary>
    public class ModbusModuleConfig : ItemConfig
    {
        public ModbusModuleConfig() { }

        /// <summary>
        /// Сколько ячеек Modbus занимает значение: бит и 2-байтовое значение - одну, 4-байтовое - две,
        /// 8-байтовое - четыре; логические ячейки и дискретные входы всегда по одной.
        /// </summary>
        public static int GetSpanCellsCount(ModbusParamType paramType, ModbusValueType valueType)
        {
            if (paramType == ModbusParamType.ЛогическаяЯчейка || paramType == ModbusParamType.ДискретныйВход)
                return 1;
            switch (valueType)
            {
                case ModbusValueType.Вещественный:
                case ModbusValueType.Целый4Байта:
                case ModbusValueType.БеззнаковыйЦелый4Байта:
                    return 2;
                case ModbusValueType.Вещественный8Байт:
                    return 4;
                default:
                    return 1;
            }
        }
    }
}
