/*
 * Table control styled from resources keyed to this type, with an extra flag that styles or
 * bindings can read.
 */
namespace SelbeLia.Scheme.UI.Tables;

using AlvaVio.Framework.UI.Tables;
using System.Windows;
using System.Windows.Controls;
using AlvaVio.Library.CustomControls;
using System.Windows.Data;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;

public class SchemeTable : TableControl<SchemeTable>
{
    /// <summary>
    /// Registered without metadata, so the flag defaults to false until it is set or bound.
    /// </summary>
    public static DependencyProperty IsSimpleProperty = DependencyProperty.Register(nameof(IsSimple), typeof(bool), typeof(SchemeTable));
    public bool IsSimple
    {
        get => (bool)GetValue(IsSimpleProperty);
        set { SetValue(IsSimpleProperty, value); }
    }

    static SchemeTable() => DefaultStyleKeyProperty.OverrideMetadata(typeof(SchemeTable), new FrameworkPropertyMetadata(typeof(SchemeTable)));

    public SchemeTable()
    {
        Settings.RenamableHeaders = false;
        // Sorting uses one column at a time, and headers keep their names.
        Settings.MultiSort = false;
        defaultComparer = new ItemInstanceComparer();
    }

    /// <summary>
    /// Looks up the view by this type and the given id, and yields null if the lookup fails.
    /// </summary>
    public override ViewBase GetView(string res) => TryFindResource(new ComponentResourceKey(typeof(SchemeTable), res)) as ViewBase;

    public override CollectionViewSource GetGroup(string res) => TryFindResource(new ComponentResourceKey(typeof(SchemeTable), res)) as CollectionViewSource;
}
