using System.Windows.Media;

namespace Melnovio.Controls.FontIcon
{
    /// <summary>
    /// An icon drawn as one glyph of an icon font: the glyph's text and the typeface that holds it.
    /// </summary>
    public interface IFontIconSource
    {
        string Symbol { get; }

        GlyphTypeface GlyphTypeface { get; }
    }
}
