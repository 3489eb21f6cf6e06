/*
 * Resolves the VisualInstance objects tied to WPF elements through their DataContext. A parent
 * VisualInstance is found by walking up from an element, first through its templated parent, then
 * the visual tree, then the logical tree. Child visuals are then either created under that parent
 * or looked up in its VisualContainer by item instance and context. The tree overloads apply the
 * same lookup level by level, either recursing up a Node's parent chain or down through the
 * VisualContainer.Childs of each visual.
 */
using System.Windows;
using System.Windows.Media;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Library.Property;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.Core.ViewModel.TreeViewModel;
using AlvaVio.Framework.UI.Controls;
using AlvaVio.Library;
using System.Windows.Controls;
using AlvaVio.Framework.UI.Services;
namespace AlvaVio.Framework.UI.Extensions
{
	public static class VisualInstanceStaticHelper
	{
		/// <summary>
		/// Creates a new visual (it does not look one up) through CreateVisualInstanceByType,
		/// parented to the VisualInstance found from the templated parent; returns null when
		/// VisualType is null.
		/// </summary>
		public static object GetVisualInstance(this FrameworkElement TargetEl, ItemInstance instance, string VisualType, bool AddToContainer = false, string Context = null, FrameworkElement templatedParent = null, bool needDispose = true)
		{
            
            if (VisualType == null)
                return null;

            VisualInstance visual;

            VisualInstance ParentVisual = null;

            // An explicitly passed templatedParent wins; otherwise TargetEl's own TemplatedParent
            // is used, and with neither the new visual gets a null parent.
            if (templatedParent == null && TargetEl != null)
            {
                templatedParent = TargetEl.TemplatedParent as FrameworkElement;
            }

            if (templatedParent != null)
            {
                ParentVisual = templatedParent.DataContext as VisualInstance;

                if (ParentVisual == null)
                {
                    DependencyObject par = templatedParent;
                    // The templated parent's own DataContext was already checked, so the walk
                    // starts with its visual parent and stops at the first ancestor whose
                    // DataContext is a VisualInstance, or at the root with ParentVisual still
                    // null.
                    while (true)
                    {
                        var parForward = VisualTreeHelper.GetParent(par);
                        if (parForward == null)
                            break;
                        ParentVisual = ((FrameworkElement)parForward).DataContext as VisualInstance;
                        if (ParentVisual != null)
                            break;
                        par = parForward;
                    }
                }
            }

            visual = VisualInstance.CreateVisualInstanceByType(TargetEl, VisualType, ParentVisual, instance, AddToContainer, false, Context, needDispose);

            return visual;
        }

        /// <summary>
        /// Searches in three stages (start element, visual ancestors, logical ancestors) and
        /// returns the first DataContext that is a VisualInstance, or null.
        /// </summary>
        public static VisualInstance FindParentVisualInstance(DependencyObject targetObject)
        {
            VisualInstance vis = null;

            DependencyObject par = targetObject;
            FrameworkElement fe = par as FrameworkElement;
            if (fe != null)
            {
                vis = fe.DataContext as VisualInstance;
                // A BitmapElement's DataContext is not accepted here; the search moves to its
                // templated parent when there is one, otherwise it stays on the element and the
                // loop below reads that DataContext again.
                if (vis == null || fe is BitmapElement)
                {
                    vis = null;
                    if (fe.TemplatedParent != null)
                        par = fe.TemplatedParent;
                }
            }

            // The current element is checked before stepping to its visual parent, so the starting
            // element takes part in this walk too.
            while (vis == null && par != null)
            {
                fe = par as FrameworkElement;
                if (fe != null)
                {
                    vis = fe.DataContext as VisualInstance;
                }
                par = VisualTreeHelper.GetParent(par);          
            }

            // Fallback for elements whose visual ancestors give nothing: it restarts from the
            // original target and follows logical parents, skipping BitmapElements and
            // non-FrameworkElements.
            if (vis == null)
            {
                par = targetObject;
                while (vis == null && par != null)
                {
                    if (!(((fe = par as FrameworkElement) == null) || (fe is BitmapElement)))
                        vis = fe.DataContext as VisualInstance;

                    par = LogicalTreeHelper.GetParent(par);        
                }
            }

            return vis;
        }

        /// <summary>
        /// Looks up rather than creates: it returns null for a null instance, when no parent visual
        /// is found, when the parent is disposed, or when it has no container; otherwise it returns
        /// whatever the container indexer gives for (instance, Context), which may be null.
        /// </summary>
        public static VisualInstance GetVisualInstance(this ItemInstance instance, DependencyObject targetObject, bool SetVisualElement = false, string Context = null)
		{
			if (instance != null)
			{
                VisualInstance visinst = FindParentVisualInstance(targetObject);

                if (visinst != null && !visinst.Disposed)
                {
                    VisualContainerService container = visinst.VisualContainer;
                    if (container != null)
                    {
                        VisualInstance visChild = container[instance, Context];
                        if (visChild != null && visChild.ItemInstance != instance)
                            visChild.ItemInstance = instance; //обновление экземпляра
                        if (SetVisualElement && visChild != null)
                        {
                            visChild.VisualCreator.SetVisualElement(targetObject);
                        }

                        return visChild;
                    }
                }

			}
			return null;
		}

        /// <summary>
        /// Recurses to the root node first. For nodes C→B→A, A resolves from the TreeEditor with an
        /// empty context, then A's container is indexed by B.Instance, then B's container by inst.
        /// </summary>
        public static VisualInstance GetTreeVisualInstance(this Node node, ItemInstance inst, DependencyObject visual)
        {
            if (node == null)
                return null;

            if (node.Parent != null)
            {
                Node nodeParent = node.Parent;
                var visinst = GetTreeVisualInstance(nodeParent, nodeParent.Instance, visual);
                if (visinst == null)
                    return null;
                if (visinst.VisualContainer == null)
                    return null;
                VisualInstance visChild = visinst.VisualContainer[inst];
                return visChild;
            }

            // When no TreeEditor ancestor is found, the lookup starts from the given visual
            // itself.
            DependencyObject parent = visual.FindAncestor<TreeEditor>();
            if (parent == null)
                parent = visual;
            return GetVisualInstance(inst, parent, false, "");
        }

        /// <summary>
        /// Depth-first search that returns the first match. At each level the container lookup is
        /// tried only when inst's UngroupedParent is this visual's item.
        /// </summary>
        public static VisualInstance GetTreeVisualInstance(this VisualInstance visinst, ItemInstance inst)
        {
            if (visinst == null)
                return null;
            if (visinst.VisualContainer == null)
                return null;
            if (inst.UngroupedParent == visinst.ItemInstance)
            {
                // A VisualElement that is not a FrameworkElement becomes null here, and the lookup
                // then yields null.
                VisualInstance visChild = GetVisualInstance(inst, visinst.VisualCreator.VisualElement as FrameworkElement, false, "");
                if (visChild != null)
                    return visChild;
            }
            foreach (var item in visinst.VisualContainer.Childs)
            {
                var visChild = GetTreeVisualInstance(item.Value, inst);
                if (visChild != null)
                    return visChild;
            }
            return null;
        }

        /// <summary>
        /// Returns visinst itself when it holds inst, else searches its children depth-first; a
        /// visual without a container yields null even if it holds inst.
        /// </summary>
        public static VisualInstance FindVisualChildInstance(VisualInstance visinst, ItemInstance inst)
        {
            if (visinst == null)
                return null;
            if (visinst.VisualContainer == null)
                return null;
            if (inst == visinst.ItemInstance)
                return visinst;
            foreach (var item in visinst.VisualContainer.Childs)
            {
                var visChild = FindVisualChildInstance(item.Value, inst);
                if (visChild != null)
                    return visChild;
            }
            return null;
        }
    }
}
