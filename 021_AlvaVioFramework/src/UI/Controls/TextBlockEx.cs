using System.Windows;
using System.Windows.Controls;
using AlvaVio.Framework.UI.Helpers;

namespace AlvaVio.Framework.UI.Controls
{
    /// <summary>
    /// Текстовый компонент, с измененным цветом на один из стандартных для текущей темы оформления.
    /// </summary>
    public class TextBlockEx : TextBlock
    {
        /// <summary>
        /// Статический конструктор класса TextBlockEx.
        /// </summary>
        static TextBlockEx()
        {
            // Overriding the style key makes WPF look up a default style keyed by TextBlockEx
            // instead of reusing the plain TextBlock style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextBlockEx), new FrameworkPropertyMetadata(typeof(TextBlockEx)));
        }

        /// <summary>
        /// Конструктор экземпляра класса TextBlockEx.
        /// </summary>
        public TextBlockEx()
        {
            // Set in the instance constructor, so a Foreground from a style or markup still
            // overrides it; a missing brush keeps the inherited colour.
            var brush = ThemeHelper.FindBrush("GlyphBrush");
            if (brush != null) this.Foreground = brush;
        }
    }
}
