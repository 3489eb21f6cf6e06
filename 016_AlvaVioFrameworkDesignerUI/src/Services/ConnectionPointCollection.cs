/*
 * Observable list of connection points that notifies bindings when items are added or removed.
 */
using System.Collections.ObjectModel;

namespace AlvaVio.Framework.Designer.UI.Services
{
    public class ConnectionPointCollection : ObservableCollection<ConnectionPoint>
    {

    }
}
