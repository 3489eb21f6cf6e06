using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Library.Templates_Styles
{
    /// <summary>
    /// Applies resources from a dictionary, picked out by ID, to a control.
    /// </summary>
    public interface ISkinableControl
    {
        void SetStyle(ResourceDictionary dict, object ID);
        void SetThemeColor(ResourceDictionary dict, object ID);
        void SetView(ResourceDictionary dict, object ID);
    }
}
