/*
 * A TextBlock subclass with its default style key set to its own type, so a theme style keyed to
 * it applies automatically.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Controls
{
    public class ToolTipTextBlock : TextBlock
    {
        static ToolTipTextBlock()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ToolTipTextBlock), new FrameworkPropertyMetadata(typeof(ToolTipTextBlock)));
        }
    }
}
