/*
 * Table control styled from theme resources keyed to this type, with views and groupings looked up
 * the same way.
 */
namespace SelbeLia.Scheme.UI.Tables;

using AlvaVio.Framework.UI.Tables;
using System.Windows;
using System.Windows.Controls;
using AlvaVio.Library.CustomControls;
using System.Windows.Data;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;

public class DeclarationTable : TableControl<DeclarationTable>
{
    static DeclarationTable() => DefaultStyleKeyProperty.OverrideMetadata(typeof(DeclarationTable), new FrameworkPropertyMetadata(typeof(DeclarationTable)));

    public DeclarationTable()
    {
        // Headers cannot be renamed, and only one column sorts at a time. Items are ordered by the
        // item instance comparer unless something else is chosen.
        Settings.RenamableHeaders = false;
        Settings.MultiSort = false;
        defaultComparer = new ItemInstanceComparer();
    }

    /// <summary>
    /// Returns null when no view resource exists under this type and id.
    /// </summary>
    public override ViewBase GetView(string res) => TryFindResource(new ComponentResourceKey(typeof(DeclarationTable), res)) as ViewBase;

    public override CollectionViewSource GetGroup(string res) => TryFindResource(new ComponentResourceKey(typeof(DeclarationTable), res)) as CollectionViewSource;
}
