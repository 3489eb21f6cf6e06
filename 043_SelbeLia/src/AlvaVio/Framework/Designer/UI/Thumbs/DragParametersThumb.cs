/*
 * Moves a designer item by dragging. A press selects the item bound as data context. The first
 * move with the left button held records the start point and the item's current shifts, then
 * captures the mouse. Later moves write the starting shift plus the pointer offset back to the
 * item. The fields carry this state between the handlers, so a press must come before the moves,
 * and losing capture ends the drag through the completion hook. Three empty virtual hooks let
 * subclasses react to the start, each delta and the completion.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Library.Property;
using AlvaVio.Framework.Designer.Common;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AlvaVio.Framework.UI.Editors;
using System.Windows.Controls.Primitives;
using System.ComponentModel.Design;
using System.Windows.Controls;
using System.Windows.Media;

namespace AlvaVio.Framework.Designer.UI.Thumbs
{
    public class DragParametersThumb : System.Windows.Controls.Control
    {
        static DragParametersThumb()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DragParametersThumb), new FrameworkPropertyMetadata(typeof(DragParametersThumb)));
        }

        /// <summary>
        /// Item being dragged, read again from DataContext on every press and move. When the
        /// context is not a VisualInstance it is null, and moves still capture the mouse but change
        /// no property.
        /// </summary>
        VisualInstance Inst;
        /// <summary>
        /// Set only once a move has read the starting shifts; the left-button release checks it
        /// before releasing capture, and a press, or Escape with a hit context, clears it.
        /// </summary>
        bool TransformStarted = false;

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            Inst = this.DataContext as VisualInstance;
            if (Inst != null)
            {
                var selectionService = Inst.ProjectInstance.GetService<SelectionService>();
                if (selectionService != null)
                {                    
                    // Skips reselection when the item is already selected, so pressing one item of
                    // a multiple selection keeps the others selected.
                    if (!selectionService.CurrentSelection.Contains(Inst.ItemInstance))
                    {
                        selectionService.SetCurrentVisuals(new[] { Inst }, SelectionTypes.Replace, true);                       
                    }
                }
            }
            TransformStarted = false;
        }
        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            MouseEventHandler(this, e);
            e.Handled = true;

        }
        /// <summary>
        /// Pointer position relative to the enclosing BaseEditor when the drag began; offsets are
        /// measured from it, and it is zeroed whenever a move arrives with the left button up.
        /// </summary>
        Point OriginThumbPoint;

        double OriginalX = 0d;
        double OriginalY = 0d;
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (e.MouseDevice.LeftButton == MouseButtonState.Pressed)
            {

                var baseEditor = this.FindAncestor<BaseEditor>();

                Point newPos = e.GetPosition( baseEditor );

                double distHorizontal = newPos.X - OriginThumbPoint.X;
                double distVertical = newPos.Y - OriginThumbPoint.Y;

                Inst = DataContext as VisualInstance;

                // No capture yet marks the first move of a drag: the origin and starting shifts
                // are recorded and the mouse captured, so later moves reach this control even
                // outside its bounds.
                if (!this.IsMouseCaptured)
                {
                    OriginThumbPoint = newPos;
                    if (Inst != null)
                    {
                        OriginalX = Inst.ItemInstance.GetPropertyValue<double>(DesignerProperties.HorizontalShift);
                        OriginalY = Inst.ItemInstance.GetPropertyValue<double>(DesignerProperties.VerticalShift);
                        TransformStarted = true;
                    }
                    OnDragStarted();
                    Mouse.AddLostMouseCaptureHandler(this, MouseEventHandler);
                    this.CaptureMouse();

                }
                else
                {
                    if (Inst != null)
                    {
                        // The shift is absolute, from values read at drag start: OriginalX 10,
                        // origin X 100 and pointer X 130 give 10 + 30 = 40. Reads use the
                        // DesignerProperties keys, while writes use these literal names.
                        Inst.ItemInstance.SetProperty("Designer.Layout.HorizontalShift", OriginalX + distHorizontal);
                        Inst.ItemInstance.SetProperty("Designer.Layout.VerticalShift", OriginalY + distVertical);
                    }
                }

                e.Handled = true;

                OnDragDelta(distHorizontal, distVertical);
            }
            else
            {
                if (e.MouseDevice.Captured == this)
                {
                    this.ReleaseMouseCapture();
                }
                OriginThumbPoint.X = 0;
                OriginThumbPoint.Y = 0;
            }
        }
        /// <summary>
        /// Serves both the capture-loss subscription and OnMouseUp, and unsubscribes itself before
        /// calling the completion hook.
        /// </summary>
        private void MouseEventHandler(object sender, MouseEventArgs e)
        {
            Mouse.RemoveLostMouseCaptureHandler(this, MouseEventHandler);
            e.Handled = true;

            OnDragCompleted();
        }

        protected virtual void OnDragStarted()
        {

        }
        protected virtual void OnDragDelta(double horizontalChange, double verticalChange)
        {

        }
        protected virtual void OnDragCompleted()
        {

        }
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // Releasing capture raises the lost-capture path, which reaches MouseEventHandler
            // while it is still subscribed.
            if (TransformStarted) this.ReleaseMouseCapture();
        }
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            this.Cursor = Cursors.SizeAll;
        }
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            this.Cursor = Cursors.Arrow;
        }

        VisualInstance HitContext;
        /// <summary>
        /// Hit-test callback that skips elements without a VisualInstance context and stops at the
        /// first one that has one, keeping it in HitContext.
        /// </summary>
        public HitTestResultBehavior MyCallback(HitTestResult result)
        {
            var fe = result.VisualHit as FrameworkElement;
            if (fe == null) return HitTestResultBehavior.Continue;
            HitContext = fe.DataContext as VisualInstance;
            if (HitContext == null) return HitTestResultBehavior.Continue;
            return HitTestResultBehavior.Stop;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            var key = e.Key;
            if (key == Key.Escape)
            {
                // Escape ends the drag only once a hit context has been recorded; shifts already
                // written keep their values.
                if (HitContext != null)
                {
                    TransformStarted = false;
                    this.ReleaseMouseCapture();
                }
            }
            base.OnPreviewKeyDown(e);
        }
    }
}
