/*
 * Sizes a tree-node element to its first child and caches the result for each available size. When
 * the node's instance is an array value, it uses the base VisualElement measuring instead.
 * GetContext resolves the element's VisualInstance through the TreeNode in its DataContext.
 */
using System.Windows;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.ViewModel.TreeViewModel;
using AlvaVio.Framework.UI.Extensions;
using SelbeLia.Scheme.Services.ValueType;

namespace AlvaVio.Framework.UI.Controls
{
    public class VisualElementTree : VisualElement
    {
        /// <summary>
        /// These hold the last available size measured and the child size it produced; a null value
        /// here means nothing has been measured yet.
        /// </summary>
        protected Size? prevMeasureSizeTree;
        protected Size prevResultSizeTree;

        protected override Size MeasureOverride(Size availableSize)
        {
            if (DataContext is TreeNode)
            {
                var instance = (DataContext as TreeNode).Instance;
                var service = instance.GetService<ValueTypeService>();
                // Array values skip the single-child sizing and the cache below.
                if (service != null && service.IsArray)
                {
                    return base.MeasureOverride(availableSize);
                }
            }

            if (InternalChildren.Count == 0)
            {
                return new Size(0, 0);
            }

            if ((availableSize.Height == double.PositiveInfinity) && (availableSize.Width == double.PositiveInfinity))
            {
                // fix bug in WPF: ScrollViewer gives contents infinite size ))
                return new Size(0, 0);
            }

            // A repeat measure at the same size skips the child: for example, if the first call at
            // 300x200 gave 120x24, a second call at 300x200 returns 120x24 directly.
            if (prevMeasureSizeTree != null && availableSize == prevMeasureSizeTree.Value)
            {

                return prevResultSizeTree;
            }

            // Only the first child is measured, so any further children do not affect the returned
            // size.
            var child = InternalChildren[0];
            child.Measure(availableSize);

            prevResultSizeTree = child.DesiredSize;
            prevMeasureSizeTree = availableSize;

            return prevResultSizeTree;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            return base.ArrangeOverride(finalSize);
        }

        public override VisualInstance GetContext()
        {
            var node = DataContext as TreeNode;

            return node.GetTreeVisualInstance(ItemInstance, this);
        }
    }
}
