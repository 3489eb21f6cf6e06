/*
 * Label derives from Control, not the WPF Label, and only sets its default style key to its own
 * type.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Controls
{
    public class Label : Control
    {
        static Label()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Label), new FrameworkPropertyMetadata(typeof(Label)));
        }
    }
}
