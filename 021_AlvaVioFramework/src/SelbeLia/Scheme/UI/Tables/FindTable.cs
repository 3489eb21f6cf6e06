/*
 * Shows find results in a table and a list view. FindTable turns off header renaming and
 * multi-column sorting, sorts with an item instance comparer by default, and looks up its views
 * and grouping sources as resources keyed by its own type. FindListView takes the VisualInstance
 * from its DataContext. A left click on a row scrolls the editor to the item behind the first
 * selected FindResult. A double-click or the Properties command passes a result to
 * EditorHelper.GotoFindResult.
 */
#region Using directives

using System.Windows;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Library.CustomControls;

using System.Windows.Controls;
using System.Windows.Data;
using AlvaVio.Framework.Core.DataModel.Instances;
using System.Linq;
using System.Windows.Input;
using AlvaVio.Library.Property;
using AlvaVio.Framework.UI.Helpers;

#endregion

namespace SelbeLia.Scheme.UI.Tables
{
    public class FindTable : TableControl<FindTable>
    {
        #region Constructors

        /// <summary>
        /// Overriding the default style key makes the theme style keyed to FindTable apply instead
        /// of the base control's style.
        /// </summary>
        static FindTable()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FindTable),
                new FrameworkPropertyMetadata(typeof(FindTable)));
        }

        public FindTable()
        {
            Settings.RenamableHeaders = false;
            Settings.MultiSort = false;
            defaultComparer = new AlvaVio.Framework.UI.Tables.ItemInstanceComparer();
        }
        #endregion

        #region OmegaTable Members
        /// <summary>
        /// Looks up res as a ComponentResourceKey scoped to FindTable and returns null if the
        /// resource is missing or is not a ViewBase.
        /// </summary>
        public override ViewBase GetView(string res)
        {
            return TryFindResource(new ComponentResourceKey(typeof(FindTable),
                res)) as ViewBase;
        }
        public override CollectionViewSource GetGroup(string res)
        {
            return TryFindResource(new ComponentResourceKey(typeof(FindTable),
                res)) as CollectionViewSource;
        }
        #endregion
    }

    public class FindListView : ListView
    {
        private static void Properties_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var listView = (FindListView)sender;
            EditorHelper.GotoFindResult(listView.DataContext as VisualInstance, listView.SelectedItem as FindResult);
        }

        /// <summary>
        /// Properties stays disabled until a row is selected, so Properties_Executed always has a
        /// SelectedItem to navigate to.
        /// </summary>
        private static void Properties_Enabled(object sender, CanExecuteRoutedEventArgs e)
        {
            var listView = (FindListView)sender;
            e.CanExecute = listView.SelectedItem != null;
        }

        public FindListView()
        {
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Properties, Properties_Executed, Properties_Enabled));
        }
        #region Mouse handling

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            e.Handled = true;
            base.OnMouseLeftButtonDown(e);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // Only clicks that land inside a row act; clicks on empty space find no ListViewItem
            // and skip the scroll.
            var listViewItem = VisualHelper.FindAncestor<ListViewItem>(e.OriginalSource);

            if (listViewItem != null)
            {
                var listView = VisualHelper.FindAncestor<ListView>(listViewItem);
                var vi = (DataContext as VisualInstance);
                var proj=vi.ProjectInstance;
                // Uses the Id of the first selected FindResult to look up the item in the project
                // with RequestMode.NoRequest; yields null when no FindResult is selected.
                var item = listView.SelectedItems.OfType<FindResult>().Select(c => proj.ItemById(c.Id, RequestMode.NoRequest)).FirstOrDefault<ItemInstance>();
                EditorHelper.ScrollTo(vi, item, false, true);
            }
            e.Handled = true;
            base.OnMouseLeftButtonUp(e);
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            var listViewItem = VisualHelper.FindAncestor<ListViewItem>(e.OriginalSource);

            if (listViewItem != null)
            {
                // Navigates to the clicked row's own FindResult, not the list's SelectedItem.
                EditorHelper.GotoFindResult(DataContext as VisualInstance, listViewItem.DataContext as FindResult);

                e.Handled = true;
            }
            base.OnMouseDoubleClick(e);
        }
        #endregion
    }
}
