/*
 * Lookless panel toolbar whose appearance comes entirely from a default style keyed by this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Controls.Toolbars
{
    public class PanelToolbar : Control
    {
        static PanelToolbar()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PanelToolbar), new FrameworkPropertyMetadata(typeof(PanelToolbar)));
        }
    }
}
