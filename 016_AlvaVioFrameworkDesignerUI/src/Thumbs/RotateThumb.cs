/*
 * Rotates the VisualInstance in DataContext through the ArrangeService found from it. A drag
 * starts a Rotate transform with the press offsets, processes each delta and ends it with the
 * final change, all unscaled. A double click instead sends ResetRotate straight to EndTransform.
 * DoubleClicked then makes the first drag handler that runs afterwards return without acting.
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
    /// Переопределенный класс <see cref="Thumb"/> для поворота компонента.
    /// </summary>
    public class RotateThumb : Thumb
    {
        static RotateThumb()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RotateThumb), new FrameworkPropertyMetadata(typeof(RotateThumb)));
        }

        public RotateThumb()
        {
            DragStarted += ResizeThumb_DragStarted;
            DragDelta += ResizeThumb_DragDelta;
            DragCompleted += ResizeThumb_DragCompleted;
        }

        /// <summary>
        /// Filled by the double-click and drag-start handlers; the other drag handlers stop early
        /// while the service or the instance is null.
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

            // ResetRotate is applied with zero deltas through EndTransform only, with no transform
            // started before it.
            Operation = TransformOperations.ResetRotate;

            DragService.EndTransform(Inst.ItemInstance, new TransformEvents(Operation, 0, 0));

            base.OnMouseDoubleClick(e);
            DoubleClicked = true;
        }

        void ResizeThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            // A set flag is cleared here and the drag start returns, so no Rotate transform begins
            // for this press.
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

            Operation = TransformOperations.Rotate;
            DragService.StartTransform(Inst.ItemInstance, new TransformEvents(Operation, e.HorizontalOffset, e.VerticalOffset));

            // Capture is taken after StartTransform has run and is released once EndTransform has
            // completed the drag.
            CaptureMouse();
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

            // Changes go to ProcessTransform exactly as the Thumb reports them, with no division
            // by the editor scale.
            DragService.ProcessTransform(Inst.ItemInstance, new TransformEvents(Operation, e.HorizontalChange, e.VerticalChange));
        }
    }
}
