/*
 * A legend control that only keys its default style to its own type, so its template comes from a
 * theme.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Legends
{
    public class ConnectionsLegend : Control
    {
        static ConnectionsLegend()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ConnectionsLegend),
                new FrameworkPropertyMetadata(typeof(ConnectionsLegend)));
        }
    }
}
