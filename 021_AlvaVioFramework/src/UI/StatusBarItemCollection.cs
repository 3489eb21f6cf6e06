/*
 * Observable list of status bar items that notifies bindings of changes.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;

namespace AlvaVio.Framework.UI
{
    public class StatusBarItemCollection : ObservableCollection<StatusBarItem>
    {

    }
}
