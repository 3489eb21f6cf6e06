// Stand-in for Stimulsoft's WPF property-grid controls (Stimulsoft.Report.Wpf), not served: the
// expanders, list and button that the property grid's items create; they keep the base controls' look.
using System.Windows.Controls;

namespace Stimulsoft.Report.Wpf
{
    /// <summary>
    /// Expander of a category.
    /// </summary>
    public class PropertyGridCategoryExpander : Expander
    {
    }

    /// <summary>
    /// Expander of a property whose value has properties of its own.
    /// </summary>
    public class PropertyGridExpander : Expander
    {
    }

    /// <summary>
    /// The list of a category's rows.
    /// </summary>
    public class PropertyGridCategoryListBox : ListBox
    {
    }

    /// <summary>
    /// The small button of a row.
    /// </summary>
    public class PropertyGridButton : Button
    {
    }
}
