/*
 * Resolves the VisualInstance behind an element hosted in a tree list view. GetContext climbs the
 * visual tree to the nearest TreeListItem and takes that item's parent node, and a recursive
 * helper then walks up to the root and back down.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.ViewModel.TreeViewModel;
using AlvaVio.Framework.UI.Controls.TreeListView;
using AlvaVio.Framework.UI.Extensions;
using SelbeLia.Scheme.Services.ValueType;
using System.Windows;
using System.Windows.Media;

namespace AlvaVio.Framework.UI.Controls
{
    public class VisualElementTreeList : VisualElement
    {
        /// <summary>
        /// The topmost node resolves its item directly with GetVisualInstance(this). Each lower
        /// level indexes its parent's VisualContainer by its item, where the item passed upward is
        /// the Tag of the node below. A null instance or container at any level makes the whole
        /// result null.
        /// </summary>
        private VisualInstance GetTreeVisualInstance(TreeListViewNode node, ItemInstance inst)
        {
            if (node.Parent != null)
            {
                var parentInst = GetTreeVisualInstance(node.Parent, node.Tag as ItemInstance);

                if (parentInst == null || parentInst.VisualContainer == null)
                    return null;


                return parentInst.VisualContainer[inst];
            }
            else
            {
                return inst.GetVisualInstance(this);
            }
        }

        public override VisualInstance GetContext()
        {
            FrameworkElement current = this;
            TreeListViewNode node =null;

            while (current != null)
            {
                current = VisualTreeHelper.GetParent(current) as FrameworkElement;
                if (current is TreeListItem)
                {
                    node = ((TreeListItem)current).Node.Parent;
                    break;
                }
            }

            return GetTreeVisualInstance(node, ItemInstance);
        }
    }
}
