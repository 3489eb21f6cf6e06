/*
 * Lookless help toolbar; its static constructor points WPF at a default style keyed by this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Controls.Toolbars
{
    public class HelpToolbar : Control
    {
        static HelpToolbar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HelpToolbar), new FrameworkPropertyMetadata(typeof(HelpToolbar)));
        }
    }
}
