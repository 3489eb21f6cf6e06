/*
 * Lets the user move the rotation center of the VisualInstance in DataContext through the
 * ArrangeService found from it. A drag starts, processes and ends a MoveRotateCenter transform,
 * holding mouse capture in between. The Thumb's offsets and changes are passed unscaled. A double
 * click sends ResetRotateCenter straight to EndTransform and sets DoubleClicked, so the first drag
 * handler that runs afterwards returns without acting.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Designer.UI.Services;

namespace AlvaVio.Framework.Designer.UI.Thumbs
{
    /// <summary>
    /// Переопределенный класс <see cref="Thumb"/>
    /// </summary>
    public class RotateCenterThumb : Thumb
    {
        static RotateCenterThumb()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RotateCenterThumb), new FrameworkPropertyMetadata(typeof(RotateCenterThumb)));
        }

        public RotateCenterThumb()
        {
            DragStarted += ResizeThumb_DragStarted;
            DragDelta += ResizeThumb_DragDelta;
            DragCompleted += ResizeThumb_DragCompleted;
        }

        /// <summary>
        /// Set by the double-click and drag-start handlers; the delta and completed handlers do
        /// nothing while the service or the instance is null.
        /// </summary>
        ArrangeService DragService;
        TransformOperations Operation;
        VisualInstance Inst;
        bool DoubleClicked;


        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            Inst = this.DataContext as VisualInstance;
            if (Inst == null)
                return;

            DragService = Inst.FindService<ArrangeService>(true);

            if (DragService == null)
                return;

            Operation = TransformOperations.ResetRotateCenter;

            // The reset is applied with zero deltas through EndTransform alone, with no transform
            // started before it.
            DragService.EndTransform(Inst.ItemInstance, new TransformEvents(Operation, 0, 0));

            base.OnMouseDoubleClick(e);
            DoubleClicked = true;
        }

        void ResizeThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            // Each handler that finds the flag set clears it and returns, so only one drag event
            // after a double click is skipped.
            if (DoubleClicked)
            {
                DoubleClicked = false;
                return;
            }
            Inst = this.DataContext as VisualInstance;
            if (Inst == null)
                return;

            DragService = Inst.FindService<ArrangeService>(true);

            if (DragService == null)
                return;

            // Capture is taken before the transform starts and is released in the completed
            // handler after EndTransform.
            CaptureMouse();

            Operation = TransformOperations.MoveRotateCenter;
            DragService.StartTransform(Inst.ItemInstance, new TransformEvents(Operation, e.HorizontalOffset, e.VerticalOffset));

        }

        void ResizeThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (DragService == null)
                return;

            if (Inst == null)
                return;

            if (DoubleClicked)
            {
                DoubleClicked = false;
                return;
            }

            // The final change from the Thumb is passed without division by any editor scale.
            DragService.EndTransform(Inst.ItemInstance, new TransformEvents(Operation, e.HorizontalChange, e.VerticalChange));
            ReleaseMouseCapture();
        }

        void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (DragService == null)
                return;

            if (Inst == null)
                return;

            if (DoubleClicked)
            {
                DoubleClicked = false;
                return;
            }

            DragService.ProcessTransform(Inst.ItemInstance, new TransformEvents(Operation, e.HorizontalChange, e.VerticalChange));
        }
    }
}
