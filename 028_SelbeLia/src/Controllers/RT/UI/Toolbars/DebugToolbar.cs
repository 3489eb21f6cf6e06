/*
 * Declares a templated debug toolbar control that looks up a default style keyed by its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Controllers.RT.UI.Toolbars
{
    public class DebugToolbar : Control
    {
        static DebugToolbar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DebugToolbar), new FrameworkPropertyMetadata(typeof(DebugToolbar)));
        }
    }
}
