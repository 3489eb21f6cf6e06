/*
 * Binds a child element to a visual instance for the ItemInstance property and ties both to the
 * project's lifetime. Setting ItemInstance and the Loaded event both lead to UpdateContext.
 * UpdateContext creates or reuses the child's VisualInstance, points it at the item and links a
 * parent visual. When VisualType is set, it also attaches the element and registers it in the
 * parent's container. A project Unloaded event tears all of this down and sets _disposed, after
 * which every entry point returns at once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.UI.Extensions;
using AlvaVio.Library;
using AlvaVio.Library.Property;

namespace AlvaVio.Framework.UI.Controls
{
    public class VisualInstanceBorder : Border, IDisposable
    {
        public static readonly DependencyProperty ItemInstanceProperty =
        DependencyProperty.Register("ItemInstance", typeof(ItemInstance), typeof(VisualInstanceBorder),
        new UIPropertyMetadata(ItemInstanceChanged));

        /// <summary>
        /// An empty or null VisualType selects the item-based creation path in UpdateContext and
        /// skips element attachment and container registration.
        /// </summary>
        public static readonly DependencyProperty VisualTypeProperty =
        DependencyProperty.Register("VisualType", typeof(string), typeof(VisualInstanceBorder),
        new UIPropertyMetadata(null));

        public static readonly DependencyProperty SetVisualElementProperty =
DependencyProperty.Register("SetVisualElement", typeof(bool), typeof(VisualInstanceBorder),
new UIPropertyMetadata(null));
        /// <summary>
        /// This is set after the first UpdateContext pass that finds a loaded child. Afterwards,
        /// ItemInstance changes are ignored unless VisualType is set.
        /// </summary>
        private bool FirstInited = false;
        /// <summary>
        /// It is set only by the project Unloaded handler and is never reset.
        /// </summary>
        private bool _disposed = false;

        public VisualInstanceBorder()
        {
            Loaded += VisualInstanceBorder_Loaded;
        }

        /// <summary>
        /// Property changes made before loading are skipped by UpdateContext, so this call catches
        /// them up.
        /// </summary>
        private void VisualInstanceBorder_Loaded(object sender, RoutedEventArgs e)
        {
            if (_disposed)
                return;
            UpdateContext(ItemInstance);
        }

        public ItemInstance ItemInstance
        {
            get { return (ItemInstance)GetValue(ItemInstanceProperty); }
            set { SetValue(ItemInstanceProperty, value); }
        }

        public string VisualType
        {
            get { return (string)GetValue(VisualTypeProperty); }
            set { SetValue(VisualTypeProperty, value); }
        }

        public bool SetVisualElement
        {
            get { return (bool)GetValue(SetVisualElementProperty); }
            set { SetValue(SetVisualElementProperty, value); }
        }

        private static void ItemInstanceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var border = d as VisualInstanceBorder;
            if (border._disposed)
                return;
            if (border.FirstInited && string.IsNullOrEmpty(border.VisualType))
                return;
            var newInstance = e.NewValue as ItemInstance;
            if (newInstance != null)
            {
                // Removing before adding keeps repeated assignments within one project from
                // subscribing the handler twice.
                newInstance.ProjectInstance.ProjectEvent -= border.ProjectInstance_ProjectEvent;
                newInstance.ProjectInstance.ProjectEvent += border.ProjectInstance_ProjectEvent;
            }
            border?.UpdateContext(newInstance);
        }

        private void ProjectInstance_ProjectEvent(InstanceBase sender, NotifyProjectEventEventArgs e)
        {
            if (e.Action == NotifyProjectAction.Unloaded)
            {
                var prj = sender as ProjectInstance;
                prj.ProjectEvent -= ProjectInstance_ProjectEvent;
                // Clearing Child before ItemInstance matters here. Setting ItemInstance to null
                // fires ItemInstanceChanged while _disposed is still false, and UpdateContext then
                // finds no child and does nothing.
                if (this.Cont != null)
                {
                    var vi = this.Cont.DataContext as VisualInstance;
                    vi?.Dispose();
                    Cont.DataContext = null;
                    Child = null;
                }
                BindingOperations.ClearAllBindings(this);
                ItemInstance = null;
                _disposed = true;
            }
        }
        private void Ne_ItemChanged(ItemInstance sender, NotifyItemChangedEventEventArgs e){}


        /// <summary>
        /// This is null when there is no child or the child is not a FrameworkElement, and
        /// UpdateContext then does nothing.
        /// </summary>
        FrameworkElement Cont { get { return Child as FrameworkElement; } }
        protected virtual void UpdateContext(ItemInstance newInst)
        {
            if (_disposed)
                return;
            if (!IsLoaded)
                return;
            if (Cont != null)
            {
                
                VisualInstance vi = Cont.DataContext as VisualInstance;

                // If the child has no DataContext, it would inherit the border's own, which makes
                // it equal to DataContext. Either case, or a disposed instance, calls for a new
                // VisualInstance.
                if (vi == null 
                    || vi == DataContext 
                    || vi.Disposed)
                {
                    if (!string.IsNullOrEmpty(VisualType))
                    {
                        Cont.DataContext = Cont.GetVisualInstance(ItemInstance, VisualType) as VisualInstance;
                    }
                    else
                    {
                        // Without VisualType, any existing child DataContext ends the pass here,
                        // leaving FirstInited unset. An example is a non-visual object or the
                        // border's inherited one.
                        if (Cont.DataContext != null)
                            return;
                        Cont.DataContext = ItemInstance.GetVisualInstance(Cont);
                    }
                }
                vi = Cont.DataContext as VisualInstance;
                if (vi != null)
                {
                    if(vi.ItemInstance != newInst)
					    vi.ItemInstance = newInst;
                    var parentVisualInstance = VisualHelper.GetParentObject(this) as FrameworkElement;
                    // The border's own DataContext is preferred as the parent, and the visual
                    // parent's DataContext is the fallback.
                    if (DataContext is VisualInstance viDataContext)
                    {
                        vi.Parent = viDataContext;
                    }
                    else if (parentVisualInstance?.DataContext is VisualInstance visi)
                    {
                        vi.Parent = visi;
                    }
                    if (!string.IsNullOrEmpty(VisualType))
                    {
                        vi.VisualCreator.SetVisualElement(Cont);
                        // Where the parent visual has a container (the LD editor), the element's visual is kept
                        // there under its item, as LDConnectionService and the context menu look it up.
                        var container = vi.Parent?.VisualContainer;
                        if (container != null && newInst != null)
                        {
                            // Removing the item's key first makes re-registration replace the
                            // earlier entry.
                            container.Childs.Remove(VisualContainerService.GetKey(newInst));
                            container.AddVisualInstance(vi);
                        }
                    }
                }
                FirstInited = true;
            }
        }

        public void Dispose()
        {
            

        }
    }
}
