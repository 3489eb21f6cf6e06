/*
 * Draws a background grid on a canvas that follows the zoom of a ScaleService and the scroll
 * offsets of a ViewportService, both found through the VisualInstance data context. Redraw
 * requests from scale, viewport, grid-property and arrange changes set a flag and start a
 * background-priority dispatcher timer. Each tick stops the timer, so several requests merge into
 * one rebuild of the grid drawing held by CanvasLinesRenderer. OnRender then draws that cached
 * drawing under a translate transform derived from the viewport offset, so plain scrolling only
 * re-renders without rebuilding the lines.
 */
namespace AlvaVio.Framework.Designer.UI.Panels
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Threading;
    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Framework.Core.Services.Project;
    using AlvaVio.Framework.Core.Services.System;
    using AlvaVio.Framework.UI.Services.Visual;
    using AlvaVio.Library;

    public class CanvasLinesRender : System.Windows.Controls.Canvas, INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// When true, the grid is built only for the visible viewport plus one grid cell, not the
        /// whole canvas.
        /// </summary>
        public bool Endless { get; set; }

        public static DependencyProperty ShowGridProperty = DependencyProperty.Register(
            "ShowGrid",
            typeof(bool),
            typeof(CanvasLinesRender),
            new PropertyMetadata(OnCanvasPropertyChanged));

        public static DependencyProperty GridSizeProperty = DependencyProperty.Register(
            "GridSize",
            typeof(double),
            typeof(CanvasLinesRender),
            new PropertyMetadata(OnCanvasPropertyChanged));

        /// <summary>
        /// Used one-shot: each tick stops it, and every request to redraw simply starts it again.
        /// </summary>
        private readonly DispatcherTimer updateGridTimer;

        private CanvasLinesRenderer canvasLinesRenderer;
        internal AlvaVio.Framework.UI.Services.ScaleService ScaleServ;
        internal ViewportService ViewportServ;

        /// <summary>
        /// oldSize holds the render size of the last rebuild; needToUpdate forces a rebuild even
        /// when that size is unchanged.
        /// </summary>
        private Size oldSize;
        private bool needToUpdate;

        /// <summary>
        /// Shift applied in OnRender; created on the first scale or viewport change and null until
        /// then.
        /// </summary>
        private TranslateTransform Translate;

        #endregion
        #region Properties
        public CanvasLinesRenderer CanvasLinesRenderer
        {
            get
            {
                // Created on first access and bound to this canvas, which it reads for grid size,
                // scale and ShowGrid.
                return canvasLinesRenderer ?? (canvasLinesRenderer = new CanvasLinesRenderer
                    {
                        ParentVisual = this
                    });
            }
        }

        #endregion

        #region Constructors
        public CanvasLinesRender()
        {
            var dispatcher = Dispatcher;
            var uiService = SystemServices.Instance.GetService<IUIService>();
            if (uiService != null)
            {
                // Prefers the application's main visual dispatcher for the timer, falling back to
                // this element's own.
                dispatcher = uiService.MainVisualDispatcher;
            } 
            updateGridTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(10.0), DispatcherPriority.Background, OnUpdateGrid, dispatcher);

            DataContextChanged += CanvasLinesRender_DataContextChanged;
            Unloaded += CanvasLinesRender_Unloaded;
            Loaded += CanvasLinesRender_Loaded;

        }

        void CanvasLinesRender_Loaded(object sender, RoutedEventArgs e)
        {
            updateGridTimer.Start();
        }

        void CanvasLinesRender_Unloaded(object sender, RoutedEventArgs e)
        {
            updateGridTimer.Stop();
        }

        void CanvasLinesRender_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext == null)
            {
                return;
            }
            // Services are looked up again on each non-null data context; a null context leaves
            // the current ones in place.
            ScaleServ = ((VisualInstance)DataContext).FindService<AlvaVio.Framework.UI.Services.ScaleService>(true);
            if (ScaleServ != null)
            {
                ScaleServ.PropertyChanged += ScaleServ_PropertyChanged;
            }
            ViewportServ = ((VisualInstance)DataContext).FindService<ViewportService>(true);

            if (ViewportServ != null)
            {
                ViewportServ.ViewportChanged += ViewportServ_ViewportChanged;
            }

        }

        void ScaleServ_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Scale")
            {
                if (Translate == null)
                {
                    Translate = new TranslateTransform();
                }
                if (ViewportServ != null)
                {
                    // Viewport offsets are in scaled units, so dividing by the scale gives the
                    // canvas-space shift; unlike the viewport handler, this result is not snapped
                    // to the grid.
                    this.Translate.X = ViewportServ.HorizontalOffset / ScaleServ.Scale;
                    this.Translate.Y = ViewportServ.VerticalOffset / ScaleServ.Scale;
                }
                needToUpdate = true;
                this.updateGridTimer.Start();
            }
        }

        void ViewportServ_ViewportChanged(object sender, ViewportEventArgs e)
        {
               if (Translate == null)
                {
                    Translate = new TranslateTransform();
                }
               if (ScaleServ != null)
               {
                   this.Translate.X = ViewportServ.HorizontalOffset / ScaleServ.Scale;
                   this.Translate.Y = ViewportServ.VerticalOffset / ScaleServ.Scale;
               }

               // Snaps the shift down to a whole number of grid cells so the lines stay on the
               // grid; e.g. offset 250 at scale 2 gives 125, and with GridSize 20 that becomes
               // Truncate(6.25)*20 = 120.
               this.Translate.X = Math.Truncate(Translate.X / GridSize)*GridSize;
               this.Translate.Y = Math.Truncate(Translate.Y / GridSize)*GridSize;
               if (e != null)
               {
                   // A pure offset change only re-renders the cached drawing under the new shift;
                   // other viewport changes schedule a rebuild.
                   if (e.Property == "HorizontalOffset" || e.Property == "VerticalOffset")
                   {
                       this.InvalidateVisual();
                       return;
                   }
               }
               needToUpdate = true;
               this.updateGridTimer.Start();

        }
        #endregion
        #region Methods

        private void OnUpdateGrid(object sender, EventArgs e)
        {
            updateGridTimer.Stop();

            // Skips the rebuild when the size is unchanged and no flag was raised, which keeps the
            // frequent starts from ArrangeOverride cheap.
            if (RenderSize == oldSize && !needToUpdate)
            {
                return;
            }
            // Without both services the drawing is left as it was, but the flag is still cleared
            // below.
            if (ViewportServ != null && ScaleServ != null)
            {
                // In Endless mode the bounds are the viewport converted to canvas units plus one
                // cell, capped by the actual size; e.g. ViewportWidth 800, Scale 2, GridSize 20
                // and ActualWidth 5000 give Min(420, 5000) = 420.
                CanvasLinesRenderer.UpdateRenderBounds(
                    new Point(0, 0),
                    Endless
                        ? new Size(
                            Math.Min(ViewportServ.ViewportWidth/ScaleServ.Scale + GridSize, ActualWidth),
                            Math.Min(ViewportServ.ViewportHeight/ScaleServ.Scale + GridSize, ActualHeight))
                        : new Size(ActualWidth, ActualHeight));
            }
            oldSize = RenderSize;
            InvalidateVisual();
            needToUpdate = false;
        }

        public bool ShowGrid
        {
            get { return (bool)GetValue(ShowGridProperty); }
            set 
            {
                SetValue(ShowGridProperty, value);
            }
        }

        public double GridSize
        {
            get { return (double)GetValue(GridSizeProperty); }
            set { SetValue(GridSizeProperty, value); }
        }

        protected static void OnCanvasPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var canvasLines = (CanvasLinesRender)d;
            switch (e.Property.Name)
            {
                case "ShowGrid":
                    canvasLines.needToUpdate = true;
                    canvasLines.updateGridTimer.Start();
                    break;
                case "GridSize":
                    canvasLines.needToUpdate = true;
                    canvasLines.updateGridTimer.Start();
                    break;
            }

            // Raised for either registered property after its rebuild is scheduled.
            canvasLines.NotifyPropertyChanged(e.Property.Name);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // Reports zero desired size, so the canvas adds nothing to its parent's layout
            // measurement.
            return new Size(0, 0);
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            base.ArrangeOverride(arrangeSize);
            // Every arrange restarts the timer; OnUpdateGrid decides from the size whether a
            // rebuild is needed.
            updateGridTimer.Start();

             return arrangeSize;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            if (Translate != null)
            {
                // The transform wraps only the grid drawing and is popped right after it.
                drawingContext.PushTransform(Translate);
            }
            drawingContext.DrawDrawing(CanvasLinesRenderer.Drawing);
            if (Translate != null)
            {
                drawingContext.Pop();
            }
        }
        #endregion

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(String s)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(s));
            }
        }

        #endregion
    }

    /// <summary>
    /// Holds the grid drawing that the parent canvas draws in OnRender; both hit-test overrides
    /// return null, so the grid never takes hits.
    /// </summary>
    public class CanvasLinesRenderer : DrawingVisual
    {
        public CanvasLinesRender ParentVisual;

        protected override GeometryHitTestResult HitTestCore(GeometryHitTestParameters hitTestParameters)
        {
            return null;
        }

        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            return null;
        }

        internal void UpdateRenderBounds(Point point, Size asize)
        {
            try
            {
                // RenderOpen replaces the previous content, so the early returns below leave an
                // empty drawing.
                using (DrawingContext drawingContext = RenderOpen())
                {
                    CanvasLinesRender canvasLines = ParentVisual;
                    double gridSize = ParentVisual.GridSize;
                            
                    if (gridSize<=0)
                    {
                        return;
                    }

                    // ScaleServ is not null here because OnUpdateGrid checks it before calling.
                    double itemsScale = ParentVisual.ScaleServ.Scale;

                    if (itemsScale == 0)
                    {
                        return;
                    }
                    // A thickness of 1/scale keeps lines one unit wide on screen once the zoom
                    // applies; the guideline offset of half that thickness snaps each line to
                    // device pixels.
                    Pen gridPen = new Pen(Brushes.Silver, 1.0 / itemsScale);

                    double guidelineoffset = gridPen.Thickness / 2.0;

                    // Keeps on-screen spacing at least 10: GridSize 20 at scale 0.25 is 5 on
                    // screen, so the spacing becomes 10/0.25 = 40.
                    if (gridSize*itemsScale < 10)
                    {
                        gridSize = 10/itemsScale;
                    }
                    double actualSize = gridSize;
                    // With the (0,0) point passed by OnUpdateGrid, these origins and shifts are
                    // all 0.
                    double postoZero = Math.Truncate((point.X / itemsScale ) / actualSize) * actualSize;
                    double posToZero = Math.Truncate((point.Y / itemsScale) / actualSize) * actualSize;
                    double shiftX = point.X / itemsScale;
                    double shiftY = point.Y / itemsScale;
                    double x1 = postoZero;
                    double y1 = posToZero;
                    double startX = asize.Width + postoZero;
                    double startY = asize.Height + posToZero;

                    // A transparent rectangle makes the drawing's bounds cover the whole area even
                    // where no lines fall.
                    drawingContext.DrawRectangle(Brushes.Transparent, TransparentPen, new Rect(0, 0, startX, startY));
                    // Lines start one cell in, so none is drawn on the origin edge; e.g. a width
                    // of 100 with spacing 20 gives vertical lines at 20, 40, 60 and 80.
                    x1 += gridSize;
                    y1 += gridSize;
                    if (canvasLines != null && canvasLines.ShowGrid)
                    {
                        while (x1 < startX)
                        {
                            if (x1 >= shiftX)
                            {

                                GuidelineSet guidelinesX = new GuidelineSet(new double[] { x1 + guidelineoffset }, null);
                                guidelinesX.Freeze();
                                drawingContext.PushGuidelineSet(guidelinesX);
                                drawingContext.DrawLine(gridPen, new Point(x1, shiftY), new Point(x1, asize.Height + shiftY));
                                drawingContext.Pop();
                            }
                            x1 += actualSize;

                        }

                        while (y1 < startY)
                        {
                            if (y1 >= shiftY)
                            {
                                GuidelineSet guidelinesY = new GuidelineSet(null, new double[] { y1 + guidelineoffset });
                                guidelinesY.Freeze();
                                drawingContext.PushGuidelineSet(guidelinesY);
                                drawingContext.DrawLine(gridPen, new Point(shiftX, y1), new Point(asize.Width + shiftX, y1));
                                drawingContext.Pop();                       

                            }
                            y1 += actualSize;
                        }
                    }
                }
                if (Drawing != null)
                {
                    // Freezing the finished drawing makes it read-only before OnRender draws it.
                    Drawing.Freeze();
                }
            }
            catch (Exception ex)
            {
                // Any failure while building is traced and swallowed, leaving whatever RenderOpen
                // committed.
                TimedTrace.WriteException(ex);
            }
        }
        private static Pen TransparentPen = new Pen(Brushes.Transparent, 1.0);
    }
}
