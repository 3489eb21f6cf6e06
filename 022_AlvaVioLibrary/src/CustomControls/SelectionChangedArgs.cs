using System.Windows;

namespace AlvaVio.Library.CustomControls
{
    /// <summary>
    /// Routed event data with the items selected after the change.
    /// </summary>
    public class SelectionChangedArgs : RoutedEventArgs
    {
        public SelectionChangedArgs(RoutedEvent routedEvent, object[] selected)
            : base(routedEvent)
        {
            Selected = selected;
        }

        public object[] Selected { get; private set; }
    }
}
