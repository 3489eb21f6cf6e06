/*
 * Parses text descriptions into WPF brushes and colours. The static constructor fills a table of
 * every public static Color property of Colors keyed by its upper-case name, plus a list of the
 * names. StringToBrush tries that table first, then a keyword-led word list (solid, directional
 * gradients, radial, linear) whose colour words pass through a shared BrushConverter.
 * StringToColor handles hex forms and names. Both methods catch every exception and fall back to
 * TranspBrush (null) or Colors.Transparent.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Reflection;
using System.Collections;

namespace AlvaVio.Library.Helpers
{
    public class ColorHelper
    {
        /// <summary>
        /// Created on first use by the Converter property.
        /// </summary>
        private static BrushConverter _converter = default(BrushConverter);


        /// <summary>
        /// Keys are upper-case colour names, so lookups are case-insensitive only when callers
        /// upper-case their input, as both methods here do.
        /// </summary>
        public static Dictionary<string, System.Windows.Media.Color> WebColorsHash { get; set; } = new System.Collections.Generic.Dictionary<string, System.Windows.Media.Color>();

        /// <summary>
        /// Names in their original case, in the order GetProperties returns them, filled alongside
        /// the table.
        /// </summary>
        public static List<string> WebColors { get; set; } = new System.Collections.Generic.List<string>();

        /// <summary>
        /// Reflects over the given type's properties and keeps only those of type Color whose
        /// getter is both public and static. Each value is read with a null target because the
        /// property is static, then stored under its upper-case name, and the name is added to the
        /// list.
        /// </summary>
        private static void FillConstants(IDictionary hash, IList list, Type enumType)
        {
            PropertyInfo[] properties = enumType.GetProperties();

            foreach (PropertyInfo propertyInfo in properties)
            {
                if (propertyInfo.PropertyType == typeof(Color))
                {
                    MethodInfo method = propertyInfo.GetGetMethod();
                    // The mask test requires both flags to be set, not just one.
                    if (method != null && (method.Attributes & (MethodAttributes.Public | MethodAttributes.Static)) == (MethodAttributes.Public | MethodAttributes.Static))
                    {
                        object[] parameters = null;
                        hash[propertyInfo.Name.ToUpper()] = propertyInfo.GetValue(null, parameters);
                        list.Add(propertyInfo.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Runs once before any static member is used, so the colour tables are full before
        /// StringToBrush or StringToColor reads them.
        /// </summary>
        static ColorHelper()
        {
            FillConstants(WebColorsHash, WebColors, typeof(Colors));
        }

        private static BrushConverter Converter
        {
            get
            {
                // Created once and then shared by every conversion in StringToBrush.
                if (_converter == null)
                {
                    _converter = new BrushConverter();
                }
                return _converter;
            }
        }

        /// <summary>
        /// Every fallback in StringToBrush returns this, which is null, so callers get no brush
        /// rather than a transparent one.
        /// </summary>
        private static Brush TranspBrush
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Accepts an empty value or "transparent" (null result), a known colour name, a "#" hex
        /// colour, or a space-separated form whose first word selects the brush kind. Any exception
        /// inside, such as an unknown colour word, yields TranspBrush.
        /// </summary>
        public static Brush StringToBrush(string val)
        {
            try
            {
                if (string.IsNullOrEmpty(val))
                {
                    return TranspBrush;
                }

                if (val.ToUpper() == "TRANSPARENT")
                {
                    return TranspBrush;
                }

                // A named colour becomes a new SolidColorBrush that copies its A, R, G and B.
                if (WebColorsHash.ContainsKey(val.ToUpper()))
                {
                    System.Windows.Media.Color c = WebColorsHash[val.ToUpper()];
                    return new SolidColorBrush(System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B));
                }

                // Splitting on spaces with empty entries removed lets several spaces separate
                // words.
                string[] strs = val.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (strs.Length == 0)
                {
                    return TranspBrush;
                }

                string type = strs[0].ToUpper();
                switch (type)
                {
                    case "SOLID":
                        if (strs.Length < 2)
                        {
                            return TranspBrush;
                        }
                        // Only the second word is used, and later words are ignored.
                        return (SolidColorBrush)Converter.ConvertFromString(strs[1]);

                    case "TOPGRADIENT":
                        if (strs.Length < 2)
                        {
                            return TranspBrush;
                        }
                        // Runs top to bottom: start (0,0) is the top edge and end (0,1) the
                        // bottom, in the brush's default relative coordinates.
                        var htb = new LinearGradientBrush();
                        htb.StartPoint = new System.Windows.Point(0, 0);
                        htb.EndPoint = new System.Windows.Point(0, 1);

                        // Stops are spread evenly from 0 to 1 across the colour words after the
                        // keyword. "TOPGRADIENT Red Green Blue" has 4 words, so the step is
                        // 1/(4-2)=0.5 and the offsets are 0, 0.5 and 1.
                        double hoffset = 1.0 / (strs.Length - 2);

                        for (int i = 1; i < strs.Length; i++)
                        {
                            // The as cast yields null when the converter result is not a solid
                            // brush; reading Color from null then throws, and the outer catch
                            // turns that into TranspBrush.
                            var sbrush = Converter.ConvertFromString(strs[i]) as SolidColorBrush;
                            htb.GradientStops.Add(new GradientStop(sbrush.Color, (i - 1) * hoffset));
                        }
                        return htb;

                    case "LEFTGRADIENT":
                        if (strs.Length < 2)
                        {
                            return TranspBrush;
                        }
                        // Same as the top gradient but running left to right, from (0,0) to (1,0).
                        // The cases that follow differ only in their start and end points.
                        htb = new LinearGradientBrush();
                        htb.StartPoint = new System.Windows.Point(0, 0);
                        htb.EndPoint = new System.Windows.Point(1, 0);

                        hoffset = 1.0 / (strs.Length - 2);

                        for (int i = 1; i < strs.Length; i++)
                        {
                            var sbrush = Converter.ConvertFromString(strs[i]) as SolidColorBrush;
                            htb.GradientStops.Add(new GradientStop(sbrush.Color, (i - 1) * hoffset));
                        }
                        return htb;

                    case "BOTTOMGRADIENT":
                        if (strs.Length < 2)
                        {
                            return TranspBrush;
                        }
                        htb = new LinearGradientBrush();
                        htb.StartPoint = new System.Windows.Point(0, 1);
                        htb.EndPoint = new System.Windows.Point(0, 0);

                        hoffset = 1.0 / (strs.Length - 2);

                        for (int i = 1; i < strs.Length; i++)
                        {
                            var sbrush = Converter.ConvertFromString(strs[i]) as SolidColorBrush;
                            htb.GradientStops.Add(new GradientStop(sbrush.Color, (i - 1) * hoffset));
                        }
                        return htb;

                    case "RIGHTGRADIENT":
                        if (strs.Length < 2)
                        {
                            return TranspBrush;
                        }
                        htb = new LinearGradientBrush();
                        htb.StartPoint = new System.Windows.Point(1, 0);
                        htb.EndPoint = new System.Windows.Point(0, 0);

                        hoffset = 1.0 / (strs.Length - 2);

                        for (int i = 1; i < strs.Length; i++)
                        {
                            var sbrush = Converter.ConvertFromString(strs[i]) as SolidColorBrush;
                            htb.GradientStops.Add(new GradientStop(sbrush.Color, (i - 1) * hoffset));
                        }
                        return htb;

                    case "TOPLEFTGRADIENT":
                        if (strs.Length < 2)
                        {
                            return TranspBrush;
                        }
                        // Diagonal from the top-left corner (0,0) to the bottom-right corner
                        // (1,1).
                        htb = new LinearGradientBrush();
                        htb.StartPoint = new System.Windows.Point(0, 0);
                        htb.EndPoint = new System.Windows.Point(1, 1);

                        hoffset = 1.0 / (strs.Length - 2);

                        for (int i = 1; i < strs.Length; i++)
                        {
                            var sbrush = Converter.ConvertFromString(strs[i]) as SolidColorBrush;
                            htb.GradientStops.Add(new GradientStop(sbrush.Color, (i - 1) * hoffset));
                        }
                        return htb;

                    case "TOPRIGHTGRADIENT":
                        if (strs.Length < 2)
                        {
                            return TranspBrush;
                        }
                        htb = new LinearGradientBrush();
                        htb.StartPoint = new System.Windows.Point(1, 0);
                        htb.EndPoint = new System.Windows.Point(0, 1);

                        hoffset = 1.0 / (strs.Length - 2);

                        for (int i = 1; i < strs.Length; i++)
                        {
                            var sbrush = Converter.ConvertFromString(strs[i]) as SolidColorBrush;
                            htb.GradientStops.Add(new GradientStop(sbrush.Color, (i - 1) * hoffset));
                        }
                        return htb;

                    case "BOTTOMLEFTGRADIENT":
                        if (strs.Length < 2)
                        {
                            return TranspBrush;
                        }
                        htb = new LinearGradientBrush();
                        htb.StartPoint = new System.Windows.Point(0, 1);
                        htb.EndPoint = new System.Windows.Point(1, 0);

                        hoffset = 1.0 / (strs.Length - 2);

                        for (int i = 1; i < strs.Length; i++)
                        {
                            var sbrush = Converter.ConvertFromString(strs[i]) as SolidColorBrush;
                            htb.GradientStops.Add(new GradientStop(sbrush.Color, (i - 1) * hoffset));
                        }
                        return htb;

                    case "BOTTOMRIGHTGRADIENT":
                        if (strs.Length < 2)
                        {
                            return TranspBrush;
                        }
                        htb = new LinearGradientBrush();
                        htb.StartPoint = new System.Windows.Point(1, 1);
                        htb.EndPoint = new System.Windows.Point(0, 0);

                        hoffset = 1.0 / (strs.Length - 2);

                        for (int i = 1; i < strs.Length; i++)
                        {
                            var sbrush = Converter.ConvertFromString(strs[i]) as SolidColorBrush;
                            htb.GradientStops.Add(new GradientStop(sbrush.Color, (i - 1) * hoffset));
                        }
                        return htb;

                    case "RADIALGRADIENT":
                        if (strs.Length < 5)
                        {
                            return TranspBrush;
                        }
                        var brush = new RadialGradientBrush();

                        brush.MappingMode = BrushMappingMode.RelativeToBoundingBox;

                        double dres = 0.0;
                        bool asparams = true;
                        int inx = 1;

                        // Words 1 to 6 are tested as numbers. If all six parse, the form is origin
                        // x y, centre x y, then the radii. The first word that does not parse
                        // switches to the short form of centre x y only, with the origin placed at
                        // the centre.
                        for (; inx < 7; inx++)
                        {
                            if (!double.TryParse(strs[inx], out dres))
                            {
                                asparams = false;
                                break;
                            }
                        }

                        if (asparams)
                        {
                            brush.GradientOrigin = new System.Windows.Point(double.Parse(strs[1]), double.Parse(strs[2]));
                            brush.Center = new System.Windows.Point(double.Parse(strs[3]), double.Parse(strs[4]));
                            inx = 5;
                        }
                        else
                        {
                            brush.Center = new System.Windows.Point(double.Parse(strs[1]), double.Parse(strs[2]));
                            brush.GradientOrigin = brush.Center;
                            inx = 3;
                        }

                        double rx;
                        double ry;
                        // Each radius is optional: a number is consumed and used, otherwise 1.0 is
                        // used and the word is left for the colour list.
                        if (double.TryParse(strs[inx], out rx))
                        {
                            inx++;
                            brush.RadiusX = rx;
                        }
                        else
                        {
                            brush.RadiusX = 1.0;
                        }
                        if (double.TryParse(strs[inx], out ry))
                        {
                            inx++;
                            brush.RadiusY = ry;
                        }
                        else
                        {
                            brush.RadiusY = 1.0;
                        }

                        // Example: "RADIALGRADIENT 0.5 0.5 1 1 Red Blue" has 2 colour words
                        // starting at index 5. The step is 1/(7-5-1)=1, so the offsets are 0 and
                        // 1.
                        double offset1 = 1.0 / Math.Max(1, strs.Length - inx - 1);

                        // Colour stops start at the first word after the radii. The Math.Max step
                        // keeps a single colour from dividing by zero, placing it at offset 0.
                        for (int i = inx; i < strs.Length; i++)
                        {
                            var sbrush = Converter.ConvertFromString(strs[i]) as SolidColorBrush;
                            brush.GradientStops.Add(new GradientStop(sbrush.Color, (i - inx) * offset1));
                        }


                        return brush;

                    case "LINEARGRADIENT":
                        if (strs.Length < 6)
                        {
                            return TranspBrush;
                        }
                        var lb = new LinearGradientBrush();

                        // Words 1 to 4 are the start x, y and end x, y in relative coordinates,
                        // and the colours follow from word 5.
                        Double x1 = double.Parse(strs[1]);
                        Double y1 = double.Parse(strs[2]);

                        Double x2 = double.Parse(strs[3]);
                        Double y2 = double.Parse(strs[4]);

                        lb.StartPoint = new System.Windows.Point(x1, y1);
                        lb.EndPoint = new System.Windows.Point(x2, y2);

                        // "LINEARGRADIENT 0 0 1 1 Red Blue" has 7 words, so the step is 1/(7-6)=1
                        // and the stops sit at 0 and 1.
                        double offset = 1.0 / (strs.Length - 6);

                        for (int i = 5; i < strs.Length; i++)
                        {
                            var sbrush = Converter.ConvertFromString(strs[i]) as SolidColorBrush;
                            lb.GradientStops.Add(new GradientStop(sbrush.Color, (i - 5) * offset));
                        }
                        return lb;

                    default:
                        // An unknown first word is accepted only as a hex colour. The first word
                        // of the split is converted, so "#FF0000 extra" gives a red solid brush.
                        if (val[0] == '#')
                        {
                            strs = val.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            if (strs.Length == 0)
                            {
                                return TranspBrush;
                            }
                            return (SolidColorBrush)Converter.ConvertFromString(strs[0]);
                        }
                        return TranspBrush;
                }
            }
            catch
            {
                // Any parse or conversion failure in the branches above ends here.
                return TranspBrush;
            }
        }

        /// <summary>
        /// Returns Colors.Transparent for empty input, an unsupported "#" length, or any exception.
        /// </summary>
        public static System.Windows.Media.Color StringToColor(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return Colors.Transparent;
            }
            try
            {
                // Nine characters means #AARRGGBB: the first hex pair is alpha, and
                // ColorTranslator reads the remaining RRGGBB. For example, "#80FF0000" gives red
                // at alpha 128.
                if (value[0] == '#' && value.Length == 9)
                {
                    System.Drawing.Color c = System.Drawing.Color.FromArgb(Int32.Parse(value.Substring(1, 2), System.Globalization.NumberStyles.HexNumber), System.Drawing.ColorTranslator.FromHtml("#" + value.Substring(3)));
                    return System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
                }
                else if (value[0] == '#' && value.Length == 7)
                {
                    // Seven characters means #RRGGBB, made fully opaque with alpha 255.
                    System.Drawing.Color cc = System.Drawing.Color.FromArgb(255, System.Drawing.ColorTranslator.FromHtml("#" + value.Substring(1)));
                    return System.Windows.Media.Color.FromArgb(cc.A, cc.R, cc.G, cc.B);
                }

                // Names match case-insensitively through the upper-cased table key.
                if (WebColorsHash.ContainsKey(value.ToUpper()))
                {
                    return WebColorsHash[value.ToUpper()];
                }
                else if (value[0] == '#' && value.Length != 9)
                {
                    return Colors.Transparent;
                }
                // Any remaining text goes to the WPF ColorConverter, which throws on unknown
                // input; the catch then returns Transparent.
                return (System.Windows.Media.Color)ColorConverter.ConvertFromString(value);
            }
            catch
            {
                return Colors.Transparent;
            }
        }
    }
}
