/*
 * Converts System.Drawing colors into strings for HTML, CSS and SVG, and flattens translucent
 * colors onto white. Each method is static and independent of the others.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;

namespace BelvaLia.Interpreters.Serializers.Json.Helpers
{
    public class ColorHelper
    {
        /// <summary>
        /// Joins the #AARRGGBB form of each color with commas and no spaces, so an empty list gives
        /// an empty string.
        /// </summary>
        public static string ExtractBrushColors(List<Color> colorsList)
        {
            return string.Join(",", colorsList.Select(x => GetSVGOpaqueHtmlColor(x)));
        }

        public static string GetHtmlColor(Color Color)
        {
            if (Color.A == 255)
            {
                return System.Drawing.ColorTranslator.ToHtml(Color);
            }
            // The invariant culture keeps the decimal point a dot in any locale. For example,
            // A=128 gives 128/255 = 0.50196, written as "0.502".
            return string.Format(CultureInfo.InvariantCulture, "rgba({0},{1},{2},{3:F3})", (int)Color.R, (int)Color.G, (int)Color.B, (Color.A / 255.0f));
        }

        public static string GetSVGOpaqueHtmlColor(Color Color)
        {
            string format = "X2";
            // Alpha comes first, so FromArgb(128,255,0,0) gives "#80FF0000".
            return string.Format("#{0}{1}{2}{3}", Color.A.ToString(format), Color.R.ToString(format), Color.G.ToString(format), Color.B.ToString(format));
        }

        public static Color ConvertToRGB(Color value)
        {
            byte opacity = value.A;
            // Blends the color over white with weights that sum to 255/256. For A=128 and R=255,
            // red is 127*255/256 + 128*255/256 = 126.5 + 127.5 = 254. For A=0 every channel
            // becomes 254.
            double blackReplacement = (255d - opacity) * 255d / 256d;
            double red = blackReplacement + (opacity * value.R / 256d);
            double green = blackReplacement + (opacity * value.G / 256d);
            double blue = blackReplacement + (opacity * value.B / 256d);
            if (red > 255)
            {
                red = 255;
            }

            if (green > 255)
            {
                green = 255;
            }

            if (blue > 255)
            {
                blue = 255;
            }

            // The byte casts truncate fractions, so 126.9 becomes 126.
            return Color.FromArgb(255, (byte)red, (byte)green, (byte)blue);
        }

        public static string GetColorHexString(Color color)
        {
            return System.Drawing.ColorTranslator.ToHtml(color);
        }

        public static float ConvertOpcaity(byte alpha)
        {
            // Maps alpha from 0–255 to 0–1, so 51 gives 0.2.
            return alpha / 255.0f;
        }

        public static string ToHtmlOrToRgba(Color c)
        {
            if (c.A == 255)
            {
                return System.Drawing.ColorTranslator.ToHtml(c);
            }

            // Produces the same output as GetHtmlColor for the same color.
            return string.Format(CultureInfo.InvariantCulture, "rgba({0},{1},{2},{3:F3})", (int)c.R, (int)c.G, (int)c.B, (c.A / 255.0f));
        }
    }
}
