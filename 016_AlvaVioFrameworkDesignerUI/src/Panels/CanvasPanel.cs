/*
 * Lays out designer items on a canvas at the positions stored in each item's Designer.Layout.X and
 * Designer.Layout.Y properties, and sizes itself to the farthest item edge plus FreePlaceX and
 * FreePlaceY. CanvasPanel follows its DataContext: it listens to the VisualInstance's
 * InstanceChanged and to the current ItemInstance's ChildItemPropertyChanged. When an item's
 * position changes, it queues a re-measure through the project's IUIService. Layout stays
 * disabled, returning an empty size, until the first Loaded event.
 */
using AlvaVio.Framework.Core;
using AlvaVio.Framework.Core.DataModel.Instances;
using System;
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.Designer.UI.Panels
{
    /// <summary>
    /// Handles RequestBringIntoView raised by the canvas or any descendant, so the bubbling request
    /// stops here and an enclosing ScrollViewer does not scroll to show a focused child.
    /// </summary>
    public class NonScrollCanvas : Canvas
    {
        public NonScrollCanvas()
        {
            RequestBringIntoView += CanvasPanel_RequestBringIntoView;
        }

        static void CanvasPanel_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }
    }

    public class CanvasPanel : NonScrollCanvas, IDisposable
    {
        /// <summary>
        /// True until the first Loaded event; while set, MeasureOverride and ArrangeOverride return
        /// 0x0 without touching any child.
        /// </summary>
        private bool disableMeasureArrange = true;
        private const Int32 LoadBlockCount = 5;

        public Double FreePlaceX { get; set; }

        public Double FreePlaceY { get; set; }

        /// <summary>
        /// Type name an item must have to be placed at its stored X and Y in ArrangeOverride; while
        /// null, every item child is arranged at 0,0.
        /// </summary>
        public String ElementType { get; set; }

        public CanvasPanel()
        {
            DataContextChanged += CanvasPanel_DataContextChanged;
            Loaded += CanvasPanel_Loaded;
        }

        /// <summary>
        /// Unhooks both handlers from the old VisualInstance and its ItemInstance before hooking
        /// the new one, so the panel stops listening to a context it has left; a new context
        /// already marked Disposed gets no handlers.
        /// </summary>
        void CanvasPanel_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldCont = e.OldValue as VisualInstance;
            if (oldCont != null)
            {
                oldCont.InstanceChanged -= OldCont_InstanceChanged;

                if (oldCont.ItemInstance != null)
                {
                    oldCont.ItemInstance.ChildItemPropertyChanged -= OnChildItemPropertyChanged;
                }
            }

            var newCont = e.NewValue as VisualInstance;
            if (newCont != null && !newCont.Disposed)
            {
                newCont.InstanceChanged += OldCont_InstanceChanged;

                if (newCont.ItemInstance != null)
                {
                    newCont.ItemInstance.ChildItemPropertyChanged += OnChildItemPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Raised when the VisualInstance swaps its ItemInstance: moves the child-property
        /// subscription from the old item to the new one, either of which may be null.
        /// </summary>
        void OldCont_InstanceChanged(InstanceBase sender, NotifyItemInstanceChangedEventArgs e)
        {
            var oldValue = e.OldValue;
            if (oldValue != null)
            {
                oldValue.ChildItemPropertyChanged -= OnChildItemPropertyChanged;
            }
            var newValue = e.NewValue;
            if (newValue != null)
            {
                newValue.ChildItemPropertyChanged += OnChildItemPropertyChanged;
            }
        }

        /// <summary>
        /// Runs once, since it removes itself first. It enables layout, then queues both
        /// invalidations through IUIService.LazyInvoke so a layout pass follows now that measuring
        /// is on; with no VisualInstance or no service nothing is queued.
        /// </summary>
        void CanvasPanel_Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= CanvasPanel_Loaded;

            disableMeasureArrange = false;

            var visInst = DataContext as VisualInstance;
            var uiService = visInst?.ProjectInstance.GetService<Core.Services.Project.IUIService>();

            uiService?.LazyInvoke((Action)(() =>
            {
                InvalidateMeasure();
                InvalidateArrange();
            }));
        }

        /// <summary>
        /// A null PropertyType or a change to X or Y means an item may have moved, so a re-measure
        /// is queued; other property changes are ignored.
        /// </summary>
        protected void OnChildItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            if (e.PropertyType == null || e.PropertyType.TypeName == "Designer.Layout.X" || e.PropertyType.TypeName == "Designer.Layout.Y")
            {
                var visInst = DataContext as VisualInstance;
                var uiService = visInst?.ProjectInstance.GetService<Core.Services.Project.IUIService>();

                uiService?.LazyInvoke((Action)InvalidateMeasure);
            }
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            if (disableMeasureArrange)
                return new Size(0, 0);

            foreach (FrameworkElement elem in InternalChildren)
            {
                ItemInstance inst = elem.DataContext as ItemInstance;
                if (inst != null)
                {
                    double x = inst.GetPropertyValue<double>("Designer.Layout.X");
                    double y = inst.GetPropertyValue<double>("Designer.Layout.Y");
                    // Items whose type differs from ElementType, or any item while ElementType is
                    // null, are pinned to the origin; children whose DataContext is not an
                    // ItemInstance are not arranged here at all.
                    if (ElementType == null || inst.ItemType.TypeName != ElementType)
                    {
                        x = 0;
                        y = 0;
                    }
                    elem.Arrange(new Rect(x, y, elem.DesiredSize.Width, elem.DesiredSize.Height));
                }
            }   
            
            return arrangeSize;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            if (disableMeasureArrange)
                return new Size(0, 0);

            double maxWidth = 0;
            double maxHeight = 0;

            foreach (FrameworkElement elem in InternalChildren)
            {
                elem.Measure(constraint);

                ItemInstance inst = elem.DataContext as ItemInstance;
                if (inst != null)
                {
                    // The extent counts each ItemInstance child's stored position, whatever its
                    // type: a child at X 30 that is 100 wide reaches 130, and the widest such
                    // reach becomes maxWidth.
                    double x = inst.GetPropertyValue<double>("Designer.Layout.X");
                    if (elem.DesiredSize.Width + x > maxWidth)
                        maxWidth = elem.DesiredSize.Width + x;
                    double y = inst.GetPropertyValue<double>("Designer.Layout.Y");
                    if (elem.DesiredSize.Height + y > maxHeight)
                        maxHeight = elem.DesiredSize.Height + y;
                }
            }

            // Continuing the example, maxWidth 130 and FreePlaceX 50 give a desired width of 180,
            // whatever the constraint.
            return new Size(maxWidth + FreePlaceX, maxHeight + FreePlaceY);
        }

        private Boolean _disposed;

        private void CalcElement(FrameworkElement element1, Size constraint)
        {
            if (_disposed)
                return;

            element1.Measure(constraint);
            ItemInstance inst = (ItemInstance)element1.DataContext;
            double x = inst.GetPropertyValue<double>("Designer.Layout.X");
            double y = inst.GetPropertyValue<double>("Designer.Layout.Y");

            element1.Arrange(new Rect(x, y, element1.DesiredSize.Width, element1.DesiredSize.Height));
        }

        #region IDisposable Members

        public void Dispose()
        {
            _disposed = true;
        }

        #endregion

        void bg()
        {
            InvalidateMeasure();
            InvalidateArrange();
        }
    }
}
