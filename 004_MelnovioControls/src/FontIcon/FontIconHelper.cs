/*
 * Turns font characters into WPF GlyphRun objects, and glyph runs into frozen image sources. Each
 * builder either resolves a GlyphTypeface from a font family, style, weight and stretch, or takes
 * one from an IFontIconSource. It then looks the character up in CharacterToGlyphMap and uses that
 * glyph's advance width for layout. The methods share no state: a caller runs a builder first and
 * passes its result to CreateImageSource.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.IO.Packaging;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;

namespace Melnovio.Controls.FontIcon
{
    internal static class FontIconHelper
    {
        /// <summary>
        /// Returns null when fontFamily is null and throws when the typeface has no glyph face. A
        /// symbol missing from the font makes the CharacterToGlyphMap indexer throw rather than
        /// yield a blank glyph.
        /// </summary>
        public static GlyphRun CreateSingleGlyphRun(char symbol, double emSize, FontFamily fontFamily, FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch)
        {
            if (fontFamily != null)
            {
                Typeface typeface = new Typeface(fontFamily, fontStyle, fontWeight, fontStretch);

                GlyphTypeface glyphTypeFace;
                if (!typeface.TryGetGlyphTypeface(out glyphTypeFace))
                {
                    throw new InvalidOperationException("No glyphtypeface found");
                }

                var glyphIndex = glyphTypeFace.CharacterToGlyphMap[symbol];
                // AdvanceWidths are in em units, so scaling by emSize gives the width in the run:
                // an advance of 0.6 at emSize 16 is 9.6.
                var width = glyphTypeFace.AdvanceWidths[glyphIndex] * emSize;
                return new GlyphRun(glyphTypeFace,  0, false, emSize, new ushort[] { glyphIndex }, new Point(0, 0), new[] { width }, null, null, null, null, null, null);
            }
            return null;
        }

        public static GlyphRun CreateGlyphRun(string text, FontFamily fontFamily, FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch)
        {
            // Null family, or null or empty text, returns null. Each UTF-16 char gets its own
            // glyph, so a surrogate pair is looked up as two separate chars.
            if (fontFamily != null && !string.IsNullOrEmpty(text))
            {
                Typeface typeface = new Typeface(fontFamily, fontStyle, fontWeight, fontStretch);

                GlyphTypeface glyphTypeFace;
                if (!typeface.TryGetGlyphTypeface(out glyphTypeFace))
                {
                    throw new InvalidOperationException("No glyphtypeface found");
                }
                var indexes = new ushort[text.Length];
                var widths = new double[text.Length];
                for (int i = 0; i < text.Length; i++)
                {
                    char character = text[i];
                    
                    try {
                        var index = glyphTypeFace.CharacterToGlyphMap[character];
                        indexes[i] = index;
                        // Widths stay in em units to match the em size of 1.0 that the run below
                        // is built with.
                        var width = glyphTypeFace.AdvanceWidths[index] * 1;
                        widths[i] = width;
                    }
                    catch
                    {
                        // Rethrows unchanged, so one character missing from the font aborts the
                        // whole run.
                        throw;
                    }
                }
                
                return new GlyphRun(glyphTypeFace, 0, false, 1.0, indexes, new Point(0, 0), widths, null, null, null, null, null, null);
            }
            return null;
        }

        public static GlyphTypeface LoadTypefaceFromResource(string fontResourcePath, FontStyle  style = default(FontStyle), FontWeight  weight = default(FontWeight), FontStretch  stretch = default(FontStretch))
        {

            // fontResourcePath is resolved against the application's pack URI root, so it names a
            // font within the application's resources.
            var typeface = new Typeface(new FontFamily(new Uri("pack://application:,,,/", UriKind.Absolute), fontResourcePath), style, weight, stretch);

            GlyphTypeface glyphTypeFace;
            if (!typeface.TryGetGlyphTypeface(out glyphTypeFace))
            {
                throw new InvalidOperationException("No glyphtypeface found");
            }
            return glyphTypeFace;
        }

        public static GlyphRun CreateGlyphRun(this IFontIconSource source, double emSize = 1.0, Point baselineOrigin=new Point()) {
            try
            {
                // Symbol[0] on an empty string throws, which the catch turns into null. Otherwise
                // ConvertToUtf32 joins a surrogate pair at position 0 into one code point, so
                // 0x1F4DE becomes a single key rather than two halves.
                int key =  source.Symbol[0];
                if (source.Symbol.Length > 0)
                {
                    key = Char.ConvertToUtf32(source.Symbol, 0);
                }

                var glyphIndex = source.GlyphTypeface.CharacterToGlyphMap[key];
                var width = source.GlyphTypeface.AdvanceWidths[glyphIndex] * emSize;
                return new GlyphRun(source.GlyphTypeface, 0, false, emSize, new ushort[] { glyphIndex }, baselineOrigin, new[] { width }, null, null, null, null, null, null);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static ImageSource CreateImageSource( this GlyphRun glyph, System.Windows.Media.Brush foreground)
        {

            if (glyph != null)
            {
                var drawing = new GlyphRunDrawing(foreground, glyph);
                // Freezing makes the drawing read-only and usable from threads other than the one
                // that created it.
                drawing.Freeze();
                return new DrawingImage(drawing);

            }
            return null;
        }
    }
}
