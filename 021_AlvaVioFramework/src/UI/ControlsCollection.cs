/*
 * Observable list of WPF controls that notifies bindings of changes.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace AlvaVio.Framework.UI
{
    public class ControlsCollection : ObservableCollection<Control>
    {

    }
}
