/*
 * Lookless status bar control whose static constructor makes WPF look up a default style keyed by
 * its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Controls.Statusbars
{
    public class LoadStatusbar : Control
    {
        static LoadStatusbar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LoadStatusbar), new FrameworkPropertyMetadata(typeof(LoadStatusbar)));
        }

        
    }
}
