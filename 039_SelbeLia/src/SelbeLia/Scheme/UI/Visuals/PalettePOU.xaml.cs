/*
 * An automatable control whose only code redirects its default style key to its own type, so a
 * theme style supplies its visuals.
 */
using System.Windows;
using AlvaVio.Framework.UI.Automation;

namespace SelbeLia.Scheme.UI.Visuals
{
    public class PalettePOU : AutomatableControl
    {
        static PalettePOU()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(PalettePOU),
                new FrameworkPropertyMetadata(typeof(PalettePOU)));
        }
    }
}
