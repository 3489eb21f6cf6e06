/*
 * Table control whose template, views and groupings all come from theme resources keyed to this
 * type.
 */
namespace SelbeLia.Scheme.UI.Tables;

using AlvaVio.Framework.UI.Tables;
using System.Windows;
using System.Windows.Controls;
using AlvaVio.Library.CustomControls;
using System.Windows.Data;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;

public class LabelsTable : TableControl<LabelsTable>
{
    /// <summary>
    /// Points the default style key at this type, so its own theme template is used instead of the
    /// base table's.
    /// </summary>
    static LabelsTable() => DefaultStyleKeyProperty.OverrideMetadata(typeof(LabelsTable), new FrameworkPropertyMetadata(typeof(LabelsTable)));

    public LabelsTable()
    {
        Settings.RenamableHeaders = false;
        Settings.MultiSort = false;
        defaultComparer = new ItemInstanceComparer();
    }

    /// <summary>
    /// A missing resource, or one of another type, gives null.
    /// </summary>
    public override ViewBase GetView(string res) => TryFindResource(new ComponentResourceKey(typeof(LabelsTable), res)) as ViewBase;

    public override CollectionViewSource GetGroup(string res) => TryFindResource(new ComponentResourceKey(typeof(LabelsTable), res)) as CollectionViewSource;
}
