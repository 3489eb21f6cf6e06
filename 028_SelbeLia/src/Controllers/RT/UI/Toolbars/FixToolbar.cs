/*
 * Declares a templated control whose static constructor makes WPF look up a style keyed by
 * FixToolbar.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Controllers.RT.UI.Toolbars
{
    public class FixToolbar : Control
    {
        static FixToolbar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FixToolbar), new FrameworkPropertyMetadata(typeof(FixToolbar)));
        }
    }
}
