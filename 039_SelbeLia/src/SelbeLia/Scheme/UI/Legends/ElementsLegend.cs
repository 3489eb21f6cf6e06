/*
 * A legend control defined solely by a static override that points its default style key at
 * itself.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Legends
{
    public class ElementsLegend : Control
    {
        static ElementsLegend()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ElementsLegend),
                new FrameworkPropertyMetadata(typeof(ElementsLegend)));
        }
    }
}
