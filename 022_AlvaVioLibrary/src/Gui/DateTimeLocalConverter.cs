/*
 * Converts DateTime values for property editing and designer serialization, keeping stored values
 * in UTC while showing them in local time. Text entered for the property is parsed with the given
 * culture and shifted to UTC, and a blank entry becomes DateTime.MinValue. In the other direction,
 * a value is shown as local time in a fixed year-month-day hour-minute-second pattern. It can also
 * be turned into an InstanceDescriptor so that designer code can rebuild it through a DateTime
 * constructor.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;

namespace AlvaVio.Library.Gui
{
    public class DateTimeLocalConverter : TypeConverter
    {
        /// <summary>
        /// Strings are the only source type added beyond the base converter, matching the single
        /// string branch in ConvertFrom.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return (sourceType == typeof(string)) ||
                base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// InstanceDescriptor is advertised so code serializers can ask for constructor-based
        /// output. String output is already covered by the base TypeConverter.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return (destinationType == typeof(InstanceDescriptor)) ||
                base.CanConvertTo(context, destinationType);
        }

        // Overrides the ConvertFrom method of TypeConverter.

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Surrounding whitespace is dropped, so an entry of only spaces counts as empty.
                string s = ((string)value).Trim();
                if (s.Length == 0)
                {
                    return DateTime.MinValue;
                }
                else
                {
                    // Get the DateTimeFormatInfo to use to parse the string.
                    try
                    {
                        DateTimeFormatInfo format = null;
                        // With a null culture the lookup is skipped and parsing falls to the
                        // second branch with a null provider, which DateTime.Parse treats as the
                        // current culture.
                        if (culture != null)
                        {
                            format = (DateTimeFormatInfo)culture.GetFormat(typeof(DateTimeFormatInfo));
                        }
                        if (format != null)
                        {
                            DateTime res = DateTime.Parse(s, format);
                            // The parsed value has no UTC kind, so it is treated as local time and
                            // shifted. At an offset of UTC+3, 15:00 typed becomes 12:00 stored.
                            return res.ToUniversalTime();
                        }
                        else
                        {
                            DateTime res = DateTime.Parse(s, culture);
                            return res.ToUniversalTime();
                        }
                    }
                    catch
                    {
                        // Every parse failure, whatever its cause, reaches the caller as a plain
                        // FormatException.
                        throw new FormatException();
                    }
                }
            }
            else
            {
                return base.ConvertFrom(context, culture, value);
            }
        }

        // Overrides the ConvertTo method of TypeConverter.
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,
                                         object value, Type destinationType)
        {
            if ((destinationType == typeof(string)) && (value is DateTime))
            {
                // Values are taken as UTC, as ConvertFrom produces them, and ToLocalTime adds the
                // local offset. The pattern has no fraction, so milliseconds are not shown, but
                // the text parses back through ConvertFrom.
                DateTime tm = ((DateTime)value).ToLocalTime();
                return tm.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.CurrentCulture);
            }
            if ((destinationType == typeof(InstanceDescriptor)) && (value is DateTime))
            {
                DateTime dt = (DateTime)value;
                // A zero-tick value, such as the MinValue produced by an empty entry, is rebuilt
                // through the single-long constructor with 0 instead of the field constructor.
                if (dt.Ticks == 0)
                {
                    ConstructorInfo TicksInfo = typeof(DateTime).GetConstructor(new Type[] { typeof(long) });
                    if (TicksInfo != null)
                    {
                        return new InstanceDescriptor(TicksInfo, new object[] { dt.Ticks });
                    }
                }
                // Seven int parameters select the constructor that takes year, month, day, hour,
                // minute, second and millisecond.
                ConstructorInfo info = typeof(DateTime).GetConstructor(new Type[] {
                                                            typeof(int),
                                                            typeof(int),
                                                            typeof(int),
                                                            typeof(int),
                                                            typeof(int),
                                                            typeof(int),
                                                            typeof(int)
                                                            });
                if (info != null)
                {
                    // Designer code rebuilds the stored value down to milliseconds. Sub-millisecond
                    // ticks and the DateTimeKind are not kept.
                    return new InstanceDescriptor(info,
                        new object[] {
                            dt.Year,
                            dt.Month,
                            dt.Day,
                            dt.Hour,
                            dt.Minute,
                            dt.Second,
                            dt.Millisecond}
                         );
                }
            }
            // Other type pairs, and a failed constructor lookup, fall through to the base
            // converter.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
