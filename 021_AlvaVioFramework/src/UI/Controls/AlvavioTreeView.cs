/*
 * Lets a tree item's bring-into-view request scroll the tree only when the item is at least partly
 * outside the scroll viewer's viewport. Fully visible items have the request marked handled, so
 * clicking them does not jump the view. Each item container is hooked when it is prepared and
 * unhooked when it is cleared. When the SyncTrees setting is on, requests are passed on untouched.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AlvaVio.Framework.UI.Settings;

namespace AlvaVio.Framework.UI.Controls
{
    public class AlvavioTreeView : TreeView
    {
        private bool mSuppressRequestBringIntoView;

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            if (element is TreeViewItem treeViewItem)
            {
                // Recycled or virtualized containers come back through here, so the handler is
                // attached once per preparation.
                treeViewItem.RequestBringIntoView += TreeViewItem_RequestBringIntoView;
            }
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);
            if (element is TreeViewItem treeViewItem)
            {
                // Detaching here keeps cleared containers from holding the handler.
                treeViewItem.RequestBringIntoView -= TreeViewItem_RequestBringIntoView;
            }
        }

        private void TreeViewItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Returning without setting Handled lets the default scrolling happen.
            if (AlvaVio.Framework.UI.Settings.ProjectEditorSettings.Instance.SyncTrees)
                return;
            TreeViewItem item = e.TargetObject as TreeViewItem ?? (TreeViewItem)sender;
            ScrollViewer scrollViewer = Template.FindName("_tv_scrollviewer_", this) as ScrollViewer;
            if (scrollViewer != null)
            {
                GeneralTransform transform = item.TransformToAncestor(this);
                Point rootPoint = transform.Transform(new Point(0, 0));

                double itemTop = rootPoint.Y;
                // The item's top is measured against the tree view, not the scroll viewer. With a
                // 200 viewport, an item at 190 with height 20 ends at 210, so scrolling proceeds.
                if (itemTop < 0 || itemTop + item.ActualHeight > scrollViewer.ViewportHeight || item.ActualHeight > scrollViewer.ViewportHeight)
                {
                    return;
                }
            }
            // If the template has no scroll viewer of that name, every request is suppressed.
            e.Handled = true;
        }
    }
}
