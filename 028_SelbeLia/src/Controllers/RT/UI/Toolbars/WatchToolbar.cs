/*
 * Declares a templated control whose default style is the one keyed by WatchToolbar in theme
 * resources.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Controllers.RT.UI.Toolbars
{
    public class WatchToolbar : Control
    {
        static WatchToolbar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WatchToolbar), new FrameworkPropertyMetadata(typeof(WatchToolbar)));
        }
    }
}
