using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Designer.UI.Services;
using AlvaVio.Framework.UI.Controls;
using AlvaVio.Framework.UI.Services;


namespace AlvaVio.Framework.Designer.UI.Thumbs
{
    /// <summary>
    /// Represents a control that can be dragged with the mouse.
    /// </summary>
    public class DragThumb : Control
    {
        static DragThumb()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DragThumb), new FrameworkPropertyMetadata(typeof(DragThumb)));
        }

        VisualInstance Inst;

        ArrangeService DragService;

        bool TransformStarted;

        Point OriginThumbPoint;

        /// <summary>
        /// Контекст, над которым идет перетаскивание.
        /// </summary>
        VisualInstance HitContext;

        /// <summary>
        /// Starting a press only selects this instance and resets the drag state, so each drag
        /// begins with a fresh StartTransform on the first move. DenySelect is raised around the
        /// selection call and then cleared.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // Inst is taken again from DataContext on every press, so a rebinding between drags
            // takes effect.
            Inst = this.DataContext as VisualInstance;
            // Выделяем текущий инстанс
            BaseDelayUpdateEditor.DenySelect = true;
            if (Inst != null)
            {
                SelectionService selserv = Inst.ProjectInstance.GetService<SelectionService>();
                if (selserv != null)
                {
                    selserv.SetCurrentVisuals(new[] { Inst });
                }
            }
            BaseDelayUpdateEditor.DenySelect = false;

            TransformStarted = false;
            OriginThumbPoint = e.GetPosition(this);
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            // A button release ends the drag through the same handler as losing capture. That
            // handler unsubscribes itself first and ends only a running drag, so the drop is not
            // run twice and a plain click drops nothing.
            MouseEventHandler(this, e);
            e.Handled = true;
        }


        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            // This calls the bubbling OnMouseMove base, not OnPreviewMouseMove.
            base.OnMouseMove(e);
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Offsets are measured from OriginThumbPoint in this control's coordinates, which
                // are zoomed screen pixels.
                Point NewPoint = e.GetPosition(this);
                double horChange = NewPoint.X - OriginThumbPoint.X;
                double verChange = NewPoint.Y - OriginThumbPoint.Y;

                Inst = this.DataContext as VisualInstance;

                // Получаем сервис масштабирования
                if (Inst != null)
                {
                    ScaleService scalserv = Inst.FindService<ScaleService>(true);
                    if (scalserv != null)
                    {
                        double scale = scalserv.Scale;
                        // This converts screen pixels to model units at the current zoom. For
                        // example, at Scale 2 a 10 px drag becomes 5 units. If no ScaleService is
                        // found the change is left unscaled.
                        horChange /= scale;
                        verChange /= scale;
                    }
                }

                if (!TransformStarted)
                {
                    // The origin is the press point, taken in OnMouseDown, so this move's delta
                    // is the whole offset since the press.
                    // Начали DnD
                    if (Inst != null)
                    {
                        DragService = Inst.FindService<ArrangeService>(true);
                        if (DragService != null)
                        {
                            // The drag counts as started only when an ArrangeService exists.
                            // Without one, this block runs again on every move, and capture and
                            // OnDragStarted are repeated.
                            TransformStarted = true;
                            DragService.StartTransform(Inst.ItemInstance, new TransformEvents(TransformOperations.Move, horChange, verChange));
                        }
                    }

                    OnDragStarted();

                    // If capture is lost, for example to another window, the drag is finished as
                    // if the button were released.
                    Mouse.AddLostMouseCaptureHandler(this, MouseEventHandler);
                    Mouse.Capture(this);
                }

                if (DragService != null && Inst != null)
                {
                    TransformEvents tev = new TransformEvents(TransformOperations.Move, horChange, verChange);
                    // YDelta is forced to 20 on every move event sent to ProcessTransform.
                    tev.YDelta = 20;
                    DragService.ProcessTransform(Inst.ItemInstance, tev);
                }

                e.Handled = true;
                // Subclasses get the zoom-corrected delta even when no ArrangeService handled the
                // move.
                OnDragDelta(horChange, verChange);
            }
            else
            {
                if (this.IsMouseCaptured)
                {
                    Mouse.Capture(null);
                }

                // Once the button is up, the origin goes back to (0,0) until the next drag sets it
                // again.
                OriginThumbPoint.X = 0;
                OriginThumbPoint.Y = 0;
            }
        }


        void MouseEventHandler(object sender, MouseEventArgs e)
        {
            Mouse.RemoveLostMouseCaptureHandler(this, MouseEventHandler);

            // Завершение DnD

            if (!TransformStarted)
            {
                return;
            }
            // Находим первую панель, которая может обрабатываться как таковая
            // Перебираем панели вверх по дереву пока не найдем последнюю активную панель
            VisualInstance pnl = Inst.Parent;
            VisualInstance lastpnl = pnl;
            while (pnl != null)
            {
                if (pnl.TypeBase.Is(UITypes.EditorPanel))
                {
                    lastpnl = pnl;
                }

                pnl = pnl.Parent;
            }
            // Получаем список всех компонентов под мышью
            pnl = lastpnl;
            FrameworkElement parentElement = pnl.VisualCreator.VisualElement as FrameworkElement;
            Point platformPosition = Mouse.GetPosition(parentElement);
            // Hit-testing stops at the first visual whose DataContext is a VisualInstance, and
            // that instance becomes the drop target.
            HitContext = null;
            if (parentElement != null)
                VisualTreeHelper.HitTest(parentElement, null, MyCallback, new PointHitTestParameters(platformPosition));

            // When nothing is hit, the drop goes to the dragged item's parent.
            if (HitContext == null)
            {
                HitContext = Inst.Parent;
            }

            // The transform is ended on the drop target's item, not on the dragged one, and the
            // delta is zero.
            DragService.EndTransform(HitContext.ItemInstance, new TransformEvents(TransformOperations.Move, 0, 0));
            TransformStarted = false;
            e.Handled = true;
            OnDragCompleted();
        }

        protected virtual void OnDragStarted()
        { }

        protected virtual void OnDragDelta(double horizontalChange, double verticalChange)
        { }

        protected virtual void OnDragCompleted()
        { }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (TransformStarted)
            {
                // Releasing capture raises LostMouseCapture, which finishes the drag.
                Mouse.Capture(null);
            }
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

        /// <summary>
        /// Проверяет. есть ли над курсором компоненты, и записывает в контекст первый из них.
        /// </summary>
        public HitTestResultBehavior MyCallback(HitTestResult result)
        {
            FrameworkElement fe = result.VisualHit as FrameworkElement;
            if (fe != null)
            {
                HitContext = fe.DataContext as VisualInstance;
                if (HitContext != null)
                {
                    return HitTestResultBehavior.Stop;
                }
            }

            return HitTestResultBehavior.Continue;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Escape:
                    // Only a running drag is cancelled, on the dragged item that started it.
                    if (TransformStarted)
                    {
                        DragService.EndTransform(Inst.ItemInstance, new TransformEvents(TransformOperations.Move, 0, 0) { Canceled = true });
                        TransformStarted = false;
                        // The drag is cancelled, so releasing capture must not finish it again.
                        Mouse.RemoveLostMouseCaptureHandler(this, MouseEventHandler);
                        Mouse.Capture(null);
                    }
                    break;
            }
            base.OnPreviewKeyDown(e);
        }
    }
}
