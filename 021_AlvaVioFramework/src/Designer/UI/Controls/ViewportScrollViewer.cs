/*
 * Keeps a scroll viewer and the ViewportService of its DataContext, a VisualInstance, in step in
 * both directions. Each load, content change and scroll change copies the viewport size, offsets,
 * extent and content into the service. Offset changes raised by the service scroll the viewer
 * back. Hooks are made on Loaded and removed on Unloaded, and a DataContext change moves the
 * PropertyChanged hook to the new instance's service. On Loaded the control also sets itself as
 * Scroll of the instance's ItemSelectionService.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Framework.Core.DataModel.Instances;
using System.Windows.Input;
using AlvaVio.Library;
using AlvaVio.Framework.Designer.UI.Panels;
using AlvaVio.Framework.Core.Services;
using System.Windows.Media;

namespace AlvaVio.Framework.Designer.UI.Controls
{
  public class ViewportScrollViewer : ScrollViewer
  {
    /// <summary>
    /// Service of the current DataContext; null until Loaded or a DataContext change finds one, and
    /// reset to null on Unloaded.
    /// </summary>
    private ViewportService _viewport;


    public static DependencyProperty CanvasLineRendererProperty = DependencyProperty.Register("CanvasLineRenderer", typeof(CanvasLinesRender), typeof(ViewportScrollViewer));

    public CanvasLinesRender CanvasLineRenderer
    {
      get { return (CanvasLinesRender)GetValue(CanvasLineRendererProperty); }
      set { SetValue(CanvasLineRendererProperty, value); }
    }

    public ViewportScrollViewer()
    {
      Loaded += ViewportScrollViewerLoaded;
      Unloaded += ViewportScrollViewerUnloaded;
      // This handler is empty; the one that rebinds the service is attached in Loaded and removed
      // in Unloaded.
      DataContextChanged += ViewportScrollViewer_DataContextChanged;
    }

    void ViewportScrollViewer_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
    }

    protected override void OnContentChanged(object oldContent, object newContent)
    {
      base.OnContentChanged(oldContent, newContent);
      // New content changes the extent, so the service is refreshed at once; with no service yet
      // this does nothing.
      ViewportScrollViewerScrollChanged(this, null);
    }

    void ViewportScrollViewerLoaded(object sender, RoutedEventArgs e)
    {
      if (_viewport == null)
      {
        VisualInstance visual = DataContext as VisualInstance;
        if (visual != null)
        {
          _viewport = visual.GetService<ViewportService>();
        }
      }
      if (_viewport != null)
      {
        _viewport.PropertyChanged += ViewportPropertyChanged;
      }
      // The editor's scrolling element, through which the designer services find its panel (ArrangeService.GetPanel)
      var selection = (DataContext as VisualInstance)?.GetService<AlvaVio.Framework.UI.Services.ItemSelectionService>();
      if (selection != null)
        selection.Scroll = this;

      ScrollChanged += ViewportScrollViewerScrollChanged;
      DataContextChanged += ViewportScrollViewerDataContextChanged;

      // Initial push, so the service holds the sizes before the first ScrollChanged.
      ViewportScrollViewerScrollChanged(this, null);
    }

    void ViewportScrollViewerUnloaded(object sender, RoutedEventArgs e)
    {
      if (_viewport != null)
      {
        _viewport.PropertyChanged -= ViewportPropertyChanged;
      }

      ScrollChanged -= ViewportScrollViewerScrollChanged;
      DataContextChanged -= ViewportScrollViewerDataContextChanged;

      _viewport = null;
    }


    /// <summary>
    /// Arrow keys are marked handled so they stop routing; base OnKeyDown is not called for any
    /// key, so the ScrollViewer's own key handling does not run here.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down)
      {
        e.Handled = true;
        return;
      }
    }

    void ViewportScrollViewerDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      if (_viewport != null)
      {
        _viewport.PropertyChanged -= ViewportPropertyChanged;
      }

      VisualInstance visual = DataContext as VisualInstance;
      if (visual != null)
      {
        _viewport = visual.GetService<ViewportService>();
        // State is written into the new service before its PropertyChanged is hooked, so these
        // writes don't come back through ViewportPropertyChanged.
        ViewportScrollViewerScrollChanged(this, null);

        if (_viewport != null)
        {
          _viewport.PropertyChanged += ViewportPropertyChanged;
        }
      }
    }

    /// <summary>
    /// Only the two offset names are acted on; a NaN offset is ignored rather than passed to the
    /// scroll calls.
    /// </summary>
    void ViewportPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (_viewport != null)
      {
        switch (e.PropertyName)
        {
          case "HorizontalOffset":
            if (!double.IsNaN(_viewport.HorizontalOffset))
            {
              ScrollToHorizontalOffset(_viewport.HorizontalOffset);
            }
            break;

          case "VerticalOffset":
            if (!double.IsNaN(_viewport.VerticalOffset))
            {
              ScrollToVerticalOffset(_viewport.VerticalOffset);
            }

            break;
        }
      }
    }

    /// <summary>
    /// Also called directly with null event args, which is fine since e is never read.
    /// </summary>
    void ViewportScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
    {
      if (_viewport != null)
      {
        _viewport.ViewportWidth = ViewportWidth;
        _viewport.ViewportHeight = ViewportHeight;
        _viewport.HorizontalOffset = HorizontalOffset;
        _viewport.VerticalOffset = VerticalOffset;
        _viewport.ContentHeight = ExtentHeight;
        _viewport.ContentWidth = ExtentWidth;
        _viewport.Visual = Content;
      }
    }
  }
}
