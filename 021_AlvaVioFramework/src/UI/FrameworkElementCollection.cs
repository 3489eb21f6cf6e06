/*
 * Observable list of framework elements that notifies bindings of changes.
 */
using System.Collections.ObjectModel;
using System.Windows;

namespace AlvaVio.Framework.UI
{
    public class FrameworkElementCollection : ObservableCollection<FrameworkElement>
    {

    }
}
