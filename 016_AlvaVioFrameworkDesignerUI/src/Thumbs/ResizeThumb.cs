/*
 * Turns Thumb drags on a component border into resize transforms, sent to the ArrangeService found
 * from the VisualInstance in DataContext. The thumb's own HorizontalAlignment and
 * VerticalAlignment pick the edges. Drag start builds the flags, makes sure the instance is
 * selected and starts the transform; each delta is divided by the editor scale and processed;
 * completion ends the transform. A double click sends a fit or shrink operation at once and flags
 * the next drag handler to skip. The thumb is drawn scaled by the scale service's InverseScale.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Designer.UI.Services;
using AlvaVio.Framework.UI.Services;


namespace AlvaVio.Framework.Designer.UI.Thumbs
{
    /// <summary>
    /// Переопределенный класс <see cref="Thumb"/> для перетаскивания границ СДК.
    /// </summary>
    public class ResizeThumb : Thumb
    {
        static ResizeThumb()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ResizeThumb), new FrameworkPropertyMetadata(typeof(ResizeThumb)));
        }

        public ResizeThumb()
        {
            DragStarted += ResizeThumbDragStarted;
            DragDelta += ResizeThumbDragDelta;
            DragCompleted += ResizeThumbDragCompleted;
            DataContextChanged += ResizeThumbDataContextChanged;
        }

        /// <summary>
        /// A new DataContext may supply a scale service, so the transform is retried; the getter
        /// only looks a service up while none is cached.
        /// </summary>
        private void ResizeThumbDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateScaleTransform();
        }

        private ScaleService _scaleserv;

        /// <summary>
        /// Используем двойне свойство, с тем xaml-дизайнер мог открыть ResizeThumb, 
        /// который по конструктору запрашивает у DataContext по сервису масштабирования.
        /// </summary>
        ScaleService Scaleserv
        {
            get
            {
                // Lookup repeats on each read until a service is found and is then kept; a
                // DataContext that is not a VisualInstance leaves the field null, so a later read
                // tries again.
                if (_scaleserv == null)
                {
                    VisualInstance vi = DataContext as VisualInstance;
                    if (vi != null)
                    {
                        _scaleserv = vi.FindService<ScaleService>(true);
                        if (_scaleserv != null)
                        {
                            // The subscription lets later InverseScale changes reapply the render
                            // transform through UpdateScaleTransform.
                            _scaleserv.PropertyChanged += ScaleservPropertyChanged;
                            RenderTransform = new ScaleTransform(_scaleserv.InverseScale, _scaleserv.InverseScale);
                        }
                    }
                    else
                    {
                        _scaleserv = null;
                    }
                }
                return _scaleserv;
            }
        }

        void UpdateScaleTransform()
        {
            if (Scaleserv != null)
            {
                RenderTransform = new ScaleTransform(Scaleserv.InverseScale, Scaleserv.InverseScale);
            }
        }

        void ScaleservPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "InverseScale")
            {
                UpdateScaleTransform();
            }
        }

        /// <summary>
        /// State shared by the double-click and drag handlers: the service and instance found last,
        /// the edge flags, and a flag telling the next drag handler to skip once.
        /// </summary>
        ArrangeService _dragService;
        TransformOperations _operation;
        VisualInstance _inst;
        bool _doubleClicked;

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            _inst = DataContext as VisualInstance;
            if (_inst == null)
                return;
            _dragService = _inst.FindService<ArrangeService>(true);

            if (_dragService == null)
                return;

            // Top shrinks and Bottom fits the height, Left shrinks and Right fits the width;
            // Center or Stretch adds nothing on that axis.
            _operation = TransformOperations.Move;
            if (VerticalAlignment == VerticalAlignment.Top)
                _operation |= TransformOperations.ShrinkToHeight;
            if (VerticalAlignment == VerticalAlignment.Bottom)
                _operation |= TransformOperations.FitToHeight;
            if (HorizontalAlignment == HorizontalAlignment.Left)
                _operation |= TransformOperations.ShrinkToWidth;
            if (HorizontalAlignment == HorizontalAlignment.Right)
                _operation |= TransformOperations.FitToWidth;

            // The mask keeps only the fit and shrink flags, so a bottom-right thumb yields
            // FitToHeight | FitToWidth.
            _operation &= TransformOperations.FitToWidth | TransformOperations.FitToHeight | TransformOperations.ShrinkToWidth | TransformOperations.ShrinkToHeight;

            // The change is applied by EndTransform alone with zero deltas; no StartTransform or
            // ProcessTransform precedes it.
            _dragService.EndTransform(_inst.ItemInstance, new TransformEvents(_operation, 0, 0));

            base.OnMouseDoubleClick(e);
            // The first drag handler to run after this sees the flag, clears it and returns
            // without acting.
            _doubleClicked = true;
        }

        void ResizeThumbDragStarted(object sender, DragStartedEventArgs e)
        {
            if (_doubleClicked)
            {
                _doubleClicked = false;
                return;
            }
            _inst = DataContext as VisualInstance;
            if (_inst == null)
                return;
            _dragService = _inst.FindService<ArrangeService>(true);

            if (_dragService == null)
                return;

            CaptureMouse();

            _operation = TransformOperations.Move;
            if (VerticalAlignment == VerticalAlignment.Top)
                _operation |= TransformOperations.ResizeTop;
            if (VerticalAlignment == VerticalAlignment.Bottom)
                _operation |= TransformOperations.ResizeBottom;
            if (HorizontalAlignment == HorizontalAlignment.Left)
                _operation |= TransformOperations.ResizeLeft;
            if (HorizontalAlignment == HorizontalAlignment.Right)
                _operation |= TransformOperations.ResizeRight;

            // Only resize flags survive the mask: a thumb aligned Top and Left gives ResizeTop |
            // ResizeLeft, while Top with horizontal Stretch gives ResizeTop alone.
            _operation &= TransformOperations.ResizeTop | TransformOperations.ResizeBottom | TransformOperations.ResizeLeft | TransformOperations.ResizeRight;

            // Проверка выделенности текущего компонента.
            SelectionService ss = _inst.ProjectInstance.GetService<SelectionService>();
            // If the instance is missing from either the item selection or the visual selection,
            // the selection becomes this instance alone.
            if (!ss.CurrentSelection.Contains(_inst.ItemInstance) || !ss.CurrentVisualSelection.Contains(_inst))
                ss.SetCurrentVisuals(new VisualInstance[] { _inst });
            foreach (ItemInstance item in ss.CurrentSelection)
            {
                // The press offsets within the thumb are passed unscaled, together with the
                // current selection as a list.
                _dragService.StartTransform(_inst.ItemInstance, new TransformEvents(_operation, e.HorizontalOffset, e.VerticalOffset), _inst, ss.CurrentSelection.ToList());
            }
        }

        void ResizeThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (_dragService == null)
                return;

            if (_inst == null)
                return;

            if (_doubleClicked)
            {
                _doubleClicked = false;
                return;
            }

            // The final change is passed as the Thumb reports it, and capture is released after
            // the transform ends.
            _dragService.EndTransform(_inst.ItemInstance, new TransformEvents(_operation, e.HorizontalChange, e.VerticalChange));
            ReleaseMouseCapture();
        }

        void ResizeThumbDragDelta(object sender, DragDeltaEventArgs e)
        {
            if (_dragService == null)
                return;

            if (_inst == null)
                return;

            if (_doubleClicked)
            {
                _doubleClicked = false;
                return;
            }

            // The scale service is read through the lazy getter, and deltas are divided by
            // Scale to convert them to model units.
            ScaleService scaleserv = Scaleserv;
            // With no scale service the factor is 1 and deltas stay as they are; at Scale 2 a
            // HorizontalChange of 10 becomes 5.
            double ScaleCoef = scaleserv != null ? scaleserv.Scale : 1.0;
            double HorisontalChange = e.HorizontalChange / ScaleCoef;
            double VerticalChange = e.VerticalChange / ScaleCoef;
            _dragService.ProcessTransform(_inst.ItemInstance, new TransformEvents(_operation, HorisontalChange, VerticalChange));
        }
    }
}
