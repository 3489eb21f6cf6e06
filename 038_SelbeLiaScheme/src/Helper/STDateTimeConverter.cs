/*
 * Converts DateTime values to and from a compact date-and-time text. On output it picks the
 * shortest of four layouts that keeps the nonzero time parts; on input it parses against a list of
 * exact formats. Both directions use the invariant culture and ignore the culture argument. Every
 * other type or value is passed on to the DateFormatConverter base class.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using AlvaVio.Library;

namespace SelbeLia.Scheme.Helper
{
    public class STDateTimeConverter : DateFormatConverter
    {
        /// <summary>
        /// A single shared instance; the class keeps no per-instance state.
        /// </summary>
        public static readonly STDateTimeConverter Instance = new STDateTimeConverter();

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
            Type destinationType)
        {
            if (destinationType == typeof(string) && value is DateTime)
            {
                var time = (DateTime) value;
                // DateTime.MinValue is written as an empty string.
                if (time == DateTime.MinValue)
                {
                    return string.Empty;
                }

                // Only an exact midnight prints the date alone; any time part, even below one
                // second, skips this branch.
                if (time.TimeOfDay.TotalSeconds == 0)
                {
                    return time.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                }

                // When milliseconds are nonzero the time is written with four fractional digits,
                // so 10:30:15.250 becomes -10:30:15.2500. A time whose only nonzero part is below
                // one millisecond falls through to the shorter layouts and drops that part.
                if (time.TimeOfDay.Milliseconds != 0)
                {
                    return time.ToString("yyyy-MM-dd-HH:mm:ss.ffff", CultureInfo.InvariantCulture);
                }

                if (time.TimeOfDay.Seconds != 0)
                {
                    return time.ToString("yyyy-MM-dd-HH:mm:ss", CultureInfo.InvariantCulture);
                }

                // With whole minutes left, 10:30:00 is written as -10:30.
                return time.ToString("yyyy-MM-dd-HH:mm", CultureInfo.InvariantCulture);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // TryParseExact tries all of these formats against the whole string. The variants
                // with unpadded month and day accept single digits. The date-only and empty
                // strings that ConvertTo writes match none of these formats and go to the base
                // converter.
                var formats = new string[]
                {
                    "o",
                    "yyyy-MM-dd-HH:mm:ss.ffff",
                    "yyyy-MM-dd-HH:mm:ss.ff",
                    "yyyy-M-d-HH:mm:ss.ff",
                    "yyyy-MM-dd-HH:mm:ss",
                    "yyyy-M-d-HH:mm:ss",
                    "yyyy-MM-dd-HH:mm",
                    "yyyy-M-d-HH:mm"
                };

                DateTime val;
                if (DateTime.TryParseExact((string) value, formats, CultureInfo.InvariantCulture,
                    System.Globalization.DateTimeStyles.None, out val))
                {
                    return val;
                }
            }

            return base.ConvertFrom(context, culture, value);
        }
    }
}
