/*
 * A control with no logic of its own; its static constructor keys the default style to its own
 * type, so its look comes from a theme template.
 */
using Ribbon.Controls;
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Toolbars
{
    public class CheckProjectToolbar : Control
    {
        static CheckProjectToolbar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CheckProjectToolbar), new FrameworkPropertyMetadata(typeof(CheckProjectToolbar)));
        }
        public CheckProjectToolbar()
        {
        }
    }
}
