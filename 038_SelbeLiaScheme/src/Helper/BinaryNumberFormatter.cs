using System;

namespace SelbeLia.Scheme.Helper
{
    /// <summary>
    /// Formats an integer in the base its format names: "B16" gives hexadecimal digits, "B8" octal,
    /// "B2" binary ("16#{0:B16}" shows 255 as 16#FF); other formats go to the value's own formatting.
    /// </summary>
    public class BinaryNumberFormatter : IFormatProvider, ICustomFormatter
    {
        public object GetFormat(Type formatType)
        {
            return formatType == typeof(ICustomFormatter) ? this : null;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            int radix;
            if (arg != null && format != null && format.StartsWith("B") && int.TryParse(format.Substring(1), out radix)
                && (radix == 2 || radix == 8 || radix == 10 || radix == 16))
            {
                var value = Convert.ToDecimal(arg);
                var text = value < 0 ? "-" + Convert.ToString((long)-value, radix) : Convert.ToString((long)(ulong)value, radix);
                return text.ToUpperInvariant();
            }
            var formattable = arg as IFormattable;
            return formattable != null ? formattable.ToString(format, null) : arg?.ToString() ?? "";
        }
    }
}
