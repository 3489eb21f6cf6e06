using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Controls
{
    /// <summary>
    /// The light text block of the settings pages and editors: a plain TextBlock under its own type, so the
    /// pages can find their captions among a grid's children (written from its callers).
    /// </summary>
    public class StiLightTextBlock : TextBlock
    {
    }
}
