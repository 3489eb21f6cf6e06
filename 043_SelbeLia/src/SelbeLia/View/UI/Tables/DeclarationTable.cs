/*
 * A declarations table that uses the same setup as the connections table but adds no commands. It
 * fixes the default style key to this type, turns off header renaming and multi-sort, and sorts
 * with ItemInstanceComparer. Views and groups are looked up as component resources keyed by this
 * type, and null is returned when none match.
 */
using AlvaVio.Framework.Core.DataModel;
using System.Windows;
using AlvaVio.Framework.UI.Tables;
using System.Windows.Controls;
using System.Windows.Data;
using AlvaVio.Library.CustomControls;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace SelbeLia.View.UI.Tables
{
    public class DeclarationTable : TableControl<DeclarationTable>
    {
        static DeclarationTable()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DeclarationTable), new FrameworkPropertyMetadata(typeof(DeclarationTable))); 
        }

        public DeclarationTable()
        {
            Settings.RenamableHeaders = false;
            Settings.MultiSort = false;
            defaultComparer = new ItemInstanceComparer();
        }

        public override System.Windows.Controls.ViewBase GetView(string res)
        {
            return TryFindResource(new ComponentResourceKey(typeof(DeclarationTable), res)) as ViewBase;
        }

        public override CollectionViewSource GetGroup(string res)
        {
            return TryFindResource(new ComponentResourceKey(typeof(DeclarationTable), res)) as CollectionViewSource;
        }
    }
}
