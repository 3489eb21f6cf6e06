/*
 * Redirects the default style key to ViewPaletteEditor, so the theme supplies a style for this
 * type instead of BasePaletteEditor's.
 */
using System.Windows;
using System.Windows.Controls;
using AlvaVio.Framework.UI.Controls;

namespace SelbeLia.View.UI.Editors
{
    public class ViewPaletteEditor : BasePaletteEditor
    {
        static ViewPaletteEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ViewPaletteEditor), new FrameworkPropertyMetadata(typeof(ViewPaletteEditor)));
        }
    }
}
