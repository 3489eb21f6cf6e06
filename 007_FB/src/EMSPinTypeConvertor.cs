using System;

namespace FB
{
    /// <summary>
    /// Соответствие типов переменных EMSPinTypes типам значений.
    /// </summary>
    public class EMSPinTypeConvertor
    {
        /// <summary>
        /// Тип значения по типу переменной; Нет - null.
        /// </summary>
        public static Type MSPinTypeToType(EMSPinTypes type)
        {
            switch (type)
            {
                case EMSPinTypes.Вещественный:
                    return typeof(double);
                case EMSPinTypes.Целый:
                    return typeof(int);
                case EMSPinTypes.БеззнаковыйЦелый:
                    return typeof(uint);
                case EMSPinTypes.Логический:
                    return typeof(bool);
                case EMSPinTypes.Строковый:
                    return typeof(string);
                case EMSPinTypes.Время:
                    return typeof(DateTime);
                case EMSPinTypes.Нет:
                    return null;
                default:
                    throw new Exception("MSPinTypeToType не конвертирует " + type);
            }
        }
    }
}
