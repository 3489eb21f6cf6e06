/*
 * Name table control that registers two dependency properties and its own default style. Its
 * constructor turns off header renaming and multi-column sorting, and sorts rows with
 * ItemInstanceComparer. Views and grouping sources are looked up as component resources keyed on
 * the NameTable type.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using AlvaVio.Library.CustomControls;
using AlvaVio.Library.CustomControls.Views;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.UI.Tables
{
    public class NameTable : TableControl<NameTable>
    {
        public static DependencyProperty IsSimpleProperty;
        public static DependencyProperty RefNodeProperty;

        static NameTable()
        {
            // Registered without metadata, so IsSimple defaults to false and RefNode to null.
            IsSimpleProperty = DependencyProperty.Register("IsSimple", typeof(bool), typeof(NameTable));
            RefNodeProperty = DependencyProperty.Register("RefNode", typeof(string), typeof(NameTable));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(NameTable), new FrameworkPropertyMetadata(typeof(NameTable)));
        }

        public NameTable()
        {
            Settings.RenamableHeaders = false;
            Settings.MultiSort = false;
            // Replaces the base table's default comparer, so column sorting reads values through
            // bindings on the row objects.
            defaultComparer = new ItemInstanceComparer();
        }

        public bool IsSimple
        {
            get { return (bool)this.GetValue(NameTable.IsSimpleProperty); }
            set { this.SetValue(NameTable.IsSimpleProperty, value); }
        }

    public string RefNode
    {
      get { return (string)this.GetValue(NameTable.RefNodeProperty); }
      set { this.SetValue(NameTable.RefNodeProperty, value); }
    }

    public override ViewBase GetView(string res)
        {
            // TryFindResource returns null rather than throwing when the key is missing, and the
            // as cast also gives null for a resource of another type.
            return this.TryFindResource(new ComponentResourceKey(typeof(NameTable), res)) as ViewBase;
        }

        public override CollectionViewSource GetGroup(string res)
        {
            // Same lookup as GetView, but the resource must be a CollectionViewSource; callers get
            // null when it is absent.
            return this.TryFindResource(new ComponentResourceKey(typeof(NameTable), res)) as CollectionViewSource;
        }
    }
}
