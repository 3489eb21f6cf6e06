/*
 * Bare control; its whole look comes from a theme style keyed to its type.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Visuals.FBD
{
    public class IO : Control
    {
        static IO() => DefaultStyleKeyProperty.OverrideMetadata(typeof(IO), new FrameworkPropertyMetadata(typeof(IO)));
    }
}
