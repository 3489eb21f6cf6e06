/*
 * Observable list of UI elements that notifies bindings of changes.
 */
using System.Collections.ObjectModel;
using System.Windows;

namespace AlvaVio.Framework.UI
{
    public class UICollection : ObservableCollection<UIElement>
    {
        
    }
}
