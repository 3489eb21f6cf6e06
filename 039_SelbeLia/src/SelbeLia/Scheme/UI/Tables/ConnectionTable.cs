/*
 * Table control whose style and views come from theme resources keyed to this type. Its headers
 * are fixed, it sorts by one column at a time, and it has a default item comparer.
 */
namespace SelbeLia.Scheme.UI.Tables;

using AlvaVio.Framework.UI.Tables;
using System.Windows;
using System.Windows.Controls;
using AlvaVio.Library.CustomControls;
using System.Windows.Data;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;

public class ConnectionTable : TableControl<ConnectionTable>
{
    static ConnectionTable() => DefaultStyleKeyProperty.OverrideMetadata(typeof(ConnectionTable), new FrameworkPropertyMetadata(typeof(ConnectionTable)));

    public ConnectionTable()
    {
        Settings.RenamableHeaders = false;
        Settings.MultiSort = false;
        defaultComparer = new ItemInstanceComparer();
    }

    /// <summary>
    /// Both lookups key the resource by this type and the given id. They return null when the
    /// resource is missing or of another type.
    /// </summary>
    public override ViewBase GetView(string res) => TryFindResource(new ComponentResourceKey(typeof(ConnectionTable), res)) as ViewBase;

    public override CollectionViewSource GetGroup(string res) => TryFindResource(new ComponentResourceKey(typeof(ConnectionTable), res)) as CollectionViewSource;
}
