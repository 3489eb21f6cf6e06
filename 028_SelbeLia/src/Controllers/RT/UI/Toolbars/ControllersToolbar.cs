/*
 * Declares a templated toolbar control whose static constructor points its default style key at
 * its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Controllers.RT.UI.Toolbars
{
    public class ControllersToolbar : Control
    {
        static ControllersToolbar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ControllersToolbar), new FrameworkPropertyMetadata(typeof(ControllersToolbar)));
        }
    }
}
