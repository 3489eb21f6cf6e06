/*
 * A palette editor control whose static constructor keys its default style to its own type, so a
 * theme style for this type applies.
 */
using System.Windows;
using AlvaVio.Framework.UI.Controls;

namespace SelbeLia.Scheme.UI.Editors
{
    public class FBDPaletteEditor : BasePaletteEditor
    {
        static FBDPaletteEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(FBDPaletteEditor),
                new FrameworkPropertyMetadata(typeof(FBDPaletteEditor)));
        }
    }
}
