using System;

namespace AlvaVio.Library.Types
{
    public static class ValueTypeHlp
    {
        /// <summary>
        /// Order matters. Boolean, Single and Double are primitive, so they must be tested before
        /// the IsPrimitive fallback. Char and IntPtr also fall into Integer.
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

            // Decimal, enums and other non-primitive types throw.
            throw new ArgumentException("Тип " + type.Name + " не поддерживается");
        }
    }
}
