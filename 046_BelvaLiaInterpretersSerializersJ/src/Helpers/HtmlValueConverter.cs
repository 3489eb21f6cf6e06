/*
 * Turns property values into the strings used in HTML or CSS output. Numbers are written with a
 * dot as the decimal separator. Each type is matched by exact runtime type, in order, and the
 * first match returns, so the specific enum branch has to come before the general enum branch. A
 * null value gives an empty string, and any type not listed falls back to its own ToString.
 */
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements.Appearances;
using System;
using System.Drawing;
using System.Globalization;

namespace BelvaLia.Interpreters.Serializers.Json.Helpers
{
    public class HtmlValueConverter
    {
        /// <summary>
        /// Shared by every conversion and built once in the static constructor. Only the decimal
        /// separator is set, and the other settings keep the NumberFormatInfo defaults.
        /// </summary>
        private static NumberFormatInfo nfi;

        static HtmlValueConverter()
        {
            nfi = new NumberFormatInfo();
            nfi.NumberDecimalSeparator = ".";
        }
        public static string GetString(object value)
        {
            if (value != null)
            {
                if (value.GetType() == typeof(byte))
                {
                    return ((byte)value).ToString(nfi);
                }

                if (value.GetType() == typeof(char))
                {
                    return ((char)value).ToString();
                }

                if (value.GetType() == typeof(bool))
                {
                    // bool.ToString gives "True" or "False", and lowering it gives the CSS/JS form
                    // "true"/"false".
                    return ((bool)value).ToString().ToLower();
                }

                if (value.GetType() == typeof(short))
                {
                    return ((short)value).ToString(nfi);
                }

                if (value.GetType() == typeof(ushort))
                {
                    return ((ushort)value).ToString(nfi);
                }

                if (value.GetType() == typeof(int))
                {
                    return ((int)value).ToString(nfi);
                }

                if (value.GetType() == typeof(uint))
                {
                    return ((uint)value).ToString(nfi);
                }

                if (value.GetType() == typeof(long))
                {
                    return ((long)value).ToString(nfi);
                }

                if (value.GetType() == typeof(ulong))
                {
                    return ((ulong)value).ToString(nfi);
                }

                if (value.GetType() == typeof(float))
                {
                    return ((float)value).ToString(nfi);
                }

                if (value.GetType() == typeof(double))
                {
                    return ((double)value).ToString(nfi);
                }

                if (value.GetType() == typeof(decimal))
                {
                    return ((decimal)value).ToString(nfi);
                }

                if (value.GetType() == typeof(TimeSpan))
                {
                    // Durations are emitted as total milliseconds, so 1.5 seconds becomes "1500".
                    return ((TimeSpan)value).TotalMilliseconds.ToString(nfi);
                }

                // Only element 0 is read, as a rotation in degrees. [45] gives "rotate(45deg) "
                // with a trailing space, [0] gives an empty string, and an empty array throws
                // IndexOutOfRangeException.
                if (value.GetType() == typeof(double[]))
                {
                    var transforms = (double[])value;

                    string result = string.Empty;
                    if (transforms[0] != 0)
                    {
                        result += String.Format(nfi, "rotate({0}deg) ", transforms[0]);                        
                    }

                    return result;
                }

                if (value.GetType() == typeof(LinearGradientBrushDirection))
                {
                    var lgd = (LinearGradientBrushDirection)value;

                    // The four diagonal directions need a space between their words in CSS. Any
                    // other member uses its lowercased name.
                    switch (lgd)
                    {
                        case LinearGradientBrushDirection.BottomLeft:
                            return "bottom left";
                        case LinearGradientBrushDirection.BottomRight:
                            return "bottom right";
                        case LinearGradientBrushDirection.TopLeft:
                            return "top left";
                        case LinearGradientBrushDirection.TopRight:
                            return "top right";
                        default:
                            return lgd.ToString().ToLower();
                    }
                }

                if (value.GetType().IsEnum)
                {
                    // Other enums become their lowercased member name. A value with no named
                    // member becomes its number.
                    return ((Enum)value).ToString().ToLower();
                }

                if (value.GetType() == typeof(Color))
                {
                    // Colors deliberately produce no text here.
                    return string.Empty;
                }

                if (value.GetType() == typeof(ViewBox))
                {
                    var viewBox = (ViewBox)value;

                    // Writes the four numbers separated by spaces, in x y width height order, for
                    // example "0 0 100 50".
                    return string.Format(nfi, "{0} {1} {2} {3}", viewBox.Location.X, viewBox.Location.Y, viewBox.Width, viewBox.Height);
                }

                return value.ToString();
            }

            return string.Empty;
        }
    }
}
