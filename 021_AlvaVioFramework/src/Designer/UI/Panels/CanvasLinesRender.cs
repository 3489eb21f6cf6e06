/*
 * Draws a background grid for a scrollable, zoomable designer surface by painting a Drawing
 * supplied by a lazily created CanvasLinesRenderer. Changes to scale, grid size, viewport size,
 * brush or visibility only raise a flag and start a short dispatcher timer; the timer tick then
 * resizes the renderer's bounds and snaps the canvas's translation to whole grid cells before
 * asking WPF to re-render. Scroll offset changes skip the timer and move the shared
 * TranslateTransform at once. Every registered property change is also re-raised through
 * INotifyPropertyChanged.
 */
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.System;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace AlvaVio.Framework.Designer.UI.Panels
{
  public class CanvasLinesRender : System.Windows.Controls.Canvas, INotifyPropertyChanged
  {
    public static DependencyProperty ShowGridProperty = DependencyProperty.Register("ShowGrid", typeof (bool), typeof (CanvasLinesRender), new PropertyMetadata(new PropertyChangedCallback(CanvasLinesRender.OnCanvasPropertyChanged)));
    public static DependencyProperty GridBrushProperty = DependencyProperty.Register("GridBrush", typeof (Brush), typeof (CanvasLinesRender), new PropertyMetadata(Brushes.Black, new PropertyChangedCallback(CanvasLinesRender.OnCanvasPropertyChanged)));
    public static DependencyProperty CurrentScaleProperty = DependencyProperty.Register("CurrentScale", typeof (double), typeof (CanvasLinesRender), new PropertyMetadata(1.0, new PropertyChangedCallback(CanvasLinesRender.OnCanvasPropertyChanged)));
    public static DependencyProperty GridSizeProperty = DependencyProperty.Register("GridSize", typeof (double), typeof (CanvasLinesRender), new PropertyMetadata(new PropertyChangedCallback(CanvasLinesRender.OnCanvasPropertyChanged)));
    public static DependencyProperty ViewportWidthProperty = DependencyProperty.Register(nameof (ViewportWidth), typeof (double), typeof (CanvasLinesRender), new PropertyMetadata(new PropertyChangedCallback(CanvasLinesRender.OnCanvasPropertyChanged)));
    public static DependencyProperty ViewportHeightProperty = DependencyProperty.Register(nameof (ViewportHeight), typeof (double), typeof (CanvasLinesRender), new PropertyMetadata(new PropertyChangedCallback(CanvasLinesRender.OnCanvasPropertyChanged)));
    public static DependencyProperty HorizontalOffsetProperty = DependencyProperty.Register(nameof (HorizontalOffset), typeof (double), typeof (CanvasLinesRender), new PropertyMetadata(new PropertyChangedCallback(CanvasLinesRender.OnCanvasPropertyChanged)));
    public static DependencyProperty VerticalOffsetProperty = DependencyProperty.Register(nameof (VerticalOffset), typeof (double), typeof (CanvasLinesRender), new PropertyMetadata(new PropertyChangedCallback(CanvasLinesRender.OnCanvasPropertyChanged)));
    /// <summary>
    /// Used as a one-shot debounce: it is started by Loaded, arrange passes and property changes,
    /// and its tick handler stops it first.
    /// </summary>
    private readonly DispatcherTimer _updateGridTimer;
    private CanvasLinesRenderer _canvasLinesRenderer;
    /// <summary>
    /// RenderSize seen at the last completed grid update, so a tick can tell whether the control
    /// was resized since then.
    /// </summary>
    private Size _oldSize;
    /// <summary>
    /// Set by property changes that need the renderer bounds recomputed even when the size has not
    /// changed; cleared after each update.
    /// </summary>
    private bool _needToUpdate;
    /// <summary>
    /// One instance shared by the timer tick and the offset handlers, so mutating X or Y after it
    /// becomes the RenderTransform shifts the canvas without reassigning it.
    /// </summary>
    private TranslateTransform _translate = new TranslateTransform(0.0, 0.0);

    public CanvasLinesRenderer CanvasLinesRenderer
    {
      get
      {
        // Created on first access and pointed back at this canvas through ParentVisual.
        return this._canvasLinesRenderer ?? (this._canvasLinesRenderer = new CanvasLinesRenderer()
        {
          ParentVisual = this
        });
      }
    }

    public CanvasLinesRender()
    {
      // The timer runs on the main visual dispatcher when an IUIService is registered, otherwise
      // on this control's own dispatcher.
      Dispatcher dispatcher = this.Dispatcher;
      IUIService service = SystemServices.Instance.GetService<IUIService>();
      if (service != null)
        dispatcher = service.MainVisualDispatcher;
      this._updateGridTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(10.0), DispatcherPriority.Background, new EventHandler(this.OnUpdateGrid), dispatcher);
      this.Unloaded += new RoutedEventHandler(this.CanvasLinesRender_Unloaded);
      this.Loaded += new RoutedEventHandler(this.CanvasLinesRender_Loaded);
    }

    private void CanvasLinesRender_Loaded(object sender, RoutedEventArgs e)
    {
      this._updateGridTimer.Start();
    }

    private void CanvasLinesRender_Unloaded(object sender, RoutedEventArgs e)
    {
      this._updateGridTimer.Stop();
    }

    private void OnUpdateGrid(object sender, EventArgs e)
    {
      this._updateGridTimer.Stop();
      // Nothing to do when neither the size changed nor a property flagged an update.
      if (this.RenderSize == this._oldSize && !this._needToUpdate)
        return;
      // Bounds are in unscaled units: a 800x600 viewport at scale 2 gives a 400x300 area starting
      // at the origin.
      this.CanvasLinesRenderer.UpdateRenderBounds(new Point(0.0, 0.0), new Size(this.ViewportWidth / this.CurrentScale, this.ViewportHeight / this.CurrentScale));
      this._oldSize = this.RenderSize;
      double cellSize = this.GridSize * this.CurrentScale;
      // The offset is converted to whole cells and truncated, so the grid moves in cell steps.
      // With GridSize 10 and scale 2, cellSize is 20; VerticalOffset 130 gives 130/2/20 = 3.25,
      // truncated to 3, so Y = 60.
      this._translate.Y = (double) (int) (this.VerticalOffset / this.CurrentScale / cellSize) * cellSize;
      this._translate.X = (double) (int) (this.HorizontalOffset / this.CurrentScale / cellSize) * cellSize;
      this._needToUpdate = false;
      this.RenderTransform = this._translate;
      this.InvalidateVisual();
    }

    public bool ShowGrid
    {
      get
      {
        return (bool) this.GetValue(CanvasLinesRender.ShowGridProperty);
      }
      set
      {
        this.SetValue(CanvasLinesRender.ShowGridProperty, value);
      }
    }

    public Brush GridBrush
    {
      get
      {
        return (Brush) this.GetValue(CanvasLinesRender.GridBrushProperty);
      }
      set
      {
        this.SetValue(CanvasLinesRender.GridBrushProperty, value);
      }
    }

    public double CurrentScale
    {
      get
      {
        return (double) this.GetValue(CanvasLinesRender.CurrentScaleProperty);
      }
      set
      {
        this.SetValue(CanvasLinesRender.CurrentScaleProperty, value);
      }
    }

    public double GridSize
    {
      get
      {
        return (double) this.GetValue(CanvasLinesRender.GridSizeProperty);
      }
      set
      {
        this.SetValue(CanvasLinesRender.GridSizeProperty, value);
      }
    }

    public double ViewportWidth
    {
      get
      {
        return (double) this.GetValue(CanvasLinesRender.ViewportWidthProperty);
      }
      set
      {
        this.SetValue(CanvasLinesRender.ViewportWidthProperty, value);
      }
    }

    public double ViewportHeight
    {
      get
      {
        return (double) this.GetValue(CanvasLinesRender.ViewportHeightProperty);
      }
      set
      {
        this.SetValue(CanvasLinesRender.ViewportHeightProperty, value);
      }
    }

    public double HorizontalOffset
    {
      get
      {
        return (double) this.GetValue(CanvasLinesRender.HorizontalOffsetProperty);
      }
      set
      {
        this.SetValue(CanvasLinesRender.HorizontalOffsetProperty, value);
      }
    }

    public double VerticalOffset
    {
      get
      {
        return (double) this.GetValue(CanvasLinesRender.VerticalOffsetProperty);
      }
      set
      {
        this.SetValue(CanvasLinesRender.VerticalOffsetProperty, value);
      }
    }

    protected static void OnCanvasPropertyChanged(
      DependencyObject d,
      DependencyPropertyChangedEventArgs e)
    {
      CanvasLinesRender canvasLinesRender = (CanvasLinesRender) d;
      string name = e.Property.Name;
      double cellSize;
      switch (name)
      {
        // Offsets update the translation immediately using the incoming value, with the same cell
        // snapping as OnUpdateGrid, and do not set the update flag.
        case "VerticalOffset":
          cellSize = canvasLinesRender.GridSize * canvasLinesRender.CurrentScale;
          canvasLinesRender._translate.Y = (double) (int) ((double) e.NewValue / canvasLinesRender.CurrentScale / cellSize) * cellSize;
          break;
        case "HorizontalOffset":
          cellSize = canvasLinesRender.GridSize * canvasLinesRender.CurrentScale;
          canvasLinesRender._translate.X = (double) (int) ((double) e.NewValue / canvasLinesRender.CurrentScale / cellSize) * cellSize;
          break;
        // These cases only mark the grid as stale and defer the rework to the timer tick.
        case "ShowGrid":
          canvasLinesRender._needToUpdate = true;
          canvasLinesRender._updateGridTimer.Start();
          break;
        case "GridSize":
        case "ViewportWidth":
        case "ViewportHeight":
        case "CurrentScale":
        case "GridBrush":
          canvasLinesRender._needToUpdate = true;
          canvasLinesRender._updateGridTimer.Start();
          break;
      }
      // Raised for every property routed here, including offsets.
      canvasLinesRender.NotifyPropertyChanged(e.Property.Name);
    }

    protected override Size MeasureOverride(Size constraint)
    {
      // Reports a zero desired size whatever the constraint or children, so the canvas claims no
      // layout space from its parent.
      return new Size(0.0, 0.0);
    }

    protected override Size ArrangeOverride(Size arrangeSize)
    {
      base.ArrangeOverride(arrangeSize);
      // Restarting the timer after each arrange lets the tick notice a changed RenderSize.
      this._updateGridTimer.Start();
      return arrangeSize;
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
      base.OnRender(drawingContext);
      // The renderer's Drawing is painted over whatever the base Canvas renders.
      drawingContext.DrawDrawing(this.CanvasLinesRenderer.Drawing);
    }

    public event PropertyChangedEventHandler PropertyChanged;

    protected void NotifyPropertyChanged(string s)
    {
      if (this.PropertyChanged == null)
        return;
      this.PropertyChanged(this, new PropertyChangedEventArgs(s));
    }
  }
}
