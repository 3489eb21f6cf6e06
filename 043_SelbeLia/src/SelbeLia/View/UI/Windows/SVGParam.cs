/*
 * Plain data holders: an empty base type with two empty subtypes, and a state-based subtype
 * pairing an item id with an observable list of named, colored states.
 */
using System.Collections.ObjectModel;

namespace SelbeLia.View.UI.Windows
{
    public class SVGParam
    { }

    public class SolidFillColorParam : SVGParam
    {
    }

    public class StateSVGParam : SVGParam
    {
        public string ItemId;
        public ObservableCollection<State> States = new ObservableCollection<State>();
    }

    public class FilterSVGParam : StateSVGParam
    {

    }

    public class State
    {
        public string Name;
        public string DisplayName;
        public System.Windows.Media.Color Color;
    }
}
