/*
 * ConnectionsDesigner is an AsyncItemsControl whose only addition is making WPF look up its
 * default style by its own type.
 */
using AlvaVio.Framework.UI.Controls.AsyncControls;
using System.Windows;

namespace SelbeLia.Scheme.UI.Controls
{
    public class ConnectionsDesigner : AsyncItemsControl
    {
        static ConnectionsDesigner()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ConnectionsDesigner), new FrameworkPropertyMetadata(typeof(ConnectionsDesigner)));
        }
    }
}
