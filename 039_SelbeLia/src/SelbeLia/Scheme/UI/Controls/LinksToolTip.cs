/*
 * Plain control for link tooltips; all of its appearance comes from the default style keyed to its
 * type.
 */
using SelbeLia.Scheme.Common;
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Controls
{
    public class LinksToolTip : Control
    {
        static LinksToolTip()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(LinksToolTip), new FrameworkPropertyMetadata(typeof(LinksToolTip)));
        }
    }
}
