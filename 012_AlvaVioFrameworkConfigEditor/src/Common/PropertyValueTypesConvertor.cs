/*
 * Maps between PropertyValueTypes members and CLR types in both directions; the mapping is not
 * symmetric, because several CLR types collapse onto one member.
 */
namespace AlvaVio.Framework.ConfigEditor.Common
{
    using System;

    public class PropertyValueTypesConvertor
    {
        /// <summary>
        /// Метод производит преобразование типа PropertyValueTypes в соответствующий ему типы System.
        /// </summary>
        /// <param name="type">Преобразуемый тип</param>
        /// <returns>Соответствующий преобразованному тип</returns>
        public static Type PropertyTypeToType(PropertyValueTypes type)
        {
            // Другой has no CLR type and yields null, so callers must handle that; a numeric value
            // outside 0 to 6 cast to the enum reaches default and throws.
            switch (type)
            {
                case PropertyValueTypes.Вещественный:
                    return typeof(Double);

                case PropertyValueTypes.Целый:
                    return typeof(Int32);

                case PropertyValueTypes.БеззнаковыйЦелый:
                    return typeof(UInt32);

                case PropertyValueTypes.Логический:
                    return typeof(Boolean);

                case PropertyValueTypes.Строковый:
                    return typeof(String);

                case PropertyValueTypes.Время:
                    return typeof(DateTime);

                case PropertyValueTypes.Другой:
                    return null;

                default:
                    throw new Exception("PropertyValueTypesConvertor не конвертирует PropertyType " + type);
            }
        }

        /// <summary>
        /// Метод производит преобразование типа System в PropertyValueTypes.
        /// </summary>
        /// <param name="type">Преобразуемый тип</param>
        /// <returns>Соответствующий преобразованному тип</returns>
        public static PropertyValueTypes TypeToPropertyType(Type type)
        {
            // Smaller numeric types are folded into the wider kinds: Single becomes Вещественный,
            // and Byte or UInt16 becomes БеззнаковыйЦелый. Converting back gives Double or UInt32,
            // so a Single round-trips to Double.
            if (type == typeof(Double) || type == typeof(Single))
                return PropertyValueTypes.Вещественный;
            else if (type == typeof(UInt32) || type == typeof(Byte) || type == typeof(UInt16))
                return PropertyValueTypes.БеззнаковыйЦелый;
            else if (type == typeof(Int32) || type == typeof(SByte) || type == typeof(Int16))
                return PropertyValueTypes.Целый;
            else if (type == typeof(Boolean))
                return PropertyValueTypes.Логический;
            else if (type == typeof(String))
                return PropertyValueTypes.Строковый;
            else if (type == typeof(DateTime))
                return PropertyValueTypes.Время;
            // Any other type, such as Int64 or Decimal, falls through to Другой. So does a null
            // argument, since every comparison above is then false.
            return PropertyValueTypes.Другой;
        }
    }

}
