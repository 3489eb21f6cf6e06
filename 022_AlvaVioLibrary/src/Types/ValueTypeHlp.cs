/*
 * Maps CLR types to value groups and adds an integer offset to numeric values while keeping their
 * original type.
 */
using System;

namespace AlvaVio.Library.Types
{
    public static class ValueTypeHlp
    {
        /// <summary>
        /// Checks run in order: null gives Empty, named types get their own group, and any other
        /// primitive, such as int, byte or char, is Integer. Non-primitive types such as decimal,
        /// enums or Guid throw ArgumentException.
        /// </summary>
        public static ValueTypeGroup GetGroup(this Type type)
        {
            if (type == null)
                return ValueTypeGroup.Empty;
            if (type == typeof (Boolean))
                return ValueTypeGroup.Boolean;
            if (type == typeof (String))
                return ValueTypeGroup.String;
            if (type == typeof (Single) || type == typeof (Double))
                return ValueTypeGroup.Float;
            if (type == typeof (DateTime))
                return ValueTypeGroup.Date;
            if (type == typeof (TimeSpan))
                return ValueTypeGroup.TimeSpan;
            
            if (type.IsPrimitive)
                return ValueTypeGroup.Integer;

            throw new ArgumentException("Тип " + type.Name + " не поддерживается");
        }

        /// <summary>
        /// Сумма числа value и addition в типе value (строка и прочие типы не меняются).
        /// </summary>
        public static object Sum(object value, long addition)
        {
            if (value == null)
                return null;
            var type = value.GetType();
            // Decimal is handled first because GetGroup would throw for it.
            if (type == typeof(decimal))
                return (decimal)value + addition;
            // Enums, bool and char come back unchanged; enums would otherwise make GetGroup throw,
            // and char would fall into Integer.
            if (type.IsEnum || type == typeof(bool) || type == typeof(char))
                return value;
            switch (type.GetGroup())
            {
                case ValueTypeGroup.Integer:
                    // Adds the offset as a long and converts back, so (byte)250 plus 10 makes
                    // ChangeType throw OverflowException, while (short)5 plus 3 gives (short)8.
                    return Convert.ChangeType(Convert.ToInt64(value) + addition, type);
                case ValueTypeGroup.Float:
                    // The sum is computed in double and converted back, so 1.5f plus 2 gives 3.5f.
                    return Convert.ChangeType(Convert.ToDouble(value) + addition, type);
                // Strings, dates, time spans and booleans fall through unchanged.
                default:
                    return value;
            }
        }
    }
}
