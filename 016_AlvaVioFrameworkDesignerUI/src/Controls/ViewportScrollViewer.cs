/*
 * Keeps a ScrollViewer and the ViewportService of its VisualInstance data context in two-way sync.
 * Scroll, content and data-context changes copy the viewer's viewport size, offsets, extent and
 * content into the service. Offset changes raised by the service are applied back as scroll
 * positions. The service is resolved on Loaded or DataContextChanged and released on Unloaded,
 * where every handler attached on Loaded is detached, so a reloaded control does not subscribe
 * twice.
 */
namespace AlvaVio.Framework.Designer.UI.Controls
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Framework.UI.Services.Visual;

    public class ViewportScrollViewer : ScrollViewer
    {
        #region Fields

        /// <summary>
        /// Service taken from the VisualInstance data context; null while unloaded or when no
        /// service is found, and then every sync step does nothing.
        /// </summary>
        private ViewportService _viewport;

        #endregion

        #region Constructors

        public ViewportScrollViewer()
        {
            Loaded += ViewportScrollViewerLoaded;
            Unloaded += ViewportScrollViewerUnloaded;
        }

        #endregion

        #region Override visual handlers

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            // Pushes the new content and current measurements to the service at once instead of
            // waiting for a scroll event; the handler ignores its event args, so null is passed.
            ViewportScrollViewerScrollChanged(this, null);
        }

        #endregion

        #region Events

        private void ViewportScrollViewerLoaded(object sender, RoutedEventArgs e)
        {
            // The service is looked up only when none is held; Unloaded clears it, so each load
            // after an unload looks it up again.
            if (_viewport == null)
            {
                var visualInstance = DataContext as VisualInstance;
                if (visualInstance != null)
                {
                    _viewport = visualInstance.GetService<ViewportService>();
                }
            }
            if (_viewport != null)
            {
                _viewport.PropertyChanged += ViewportPropertyChanged;
            }
            ScrollChanged += ViewportScrollViewerScrollChanged;
            DataContextChanged += ViewportScrollViewerDataContextChanged;
            // Seeds the service with the current sizes and offsets right after attaching.
            ViewportScrollViewerScrollChanged(this, null);
        }

        private void ViewportScrollViewerUnloaded(object sender, RoutedEventArgs e)
        {
            if (_viewport != null)
            {
                _viewport.PropertyChanged -= ViewportPropertyChanged;
            }
            ScrollChanged -= ViewportScrollViewerScrollChanged;
            DataContextChanged -= ViewportScrollViewerDataContextChanged;
            _viewport = null;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Arrow keys are marked handled so the event stops routing; base OnKeyDown is not
            // called, so the ScrollViewer's own key scrolling does not run.
            if (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down)
            {
                e.Handled = true;
            }
        }

        private void ViewportScrollViewerDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Detaches from the previous service before looking up the one for the new data
            // context.
            if (_viewport != null)
            {
                _viewport.PropertyChanged -= ViewportPropertyChanged;
            }
            var visualInstance = DataContext as VisualInstance;

            if (visualInstance != null)
            {
                _viewport = visualInstance.GetService<ViewportService>();
                ViewportScrollViewerScrollChanged(this, null);
                if (_viewport != null)
                {
                    _viewport.PropertyChanged += ViewportPropertyChanged;
                }
            }
        }


        private void ViewportPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_viewport != null)
            {

                switch (e.PropertyName)
                {
                    case "HorizontalOffset":
                        // A NaN offset from the service is ignored rather than passed to the
                        // scroll call.
                        if (double.IsNaN(_viewport.HorizontalOffset))
                        {
                            break;
                        }
                        ScrollToHorizontalOffset(_viewport.HorizontalOffset);
                        break;
                    case "VerticalOffset":
                        if (double.IsNaN(_viewport.VerticalOffset))
                        {
                            break;
                        }
                        ScrollToVerticalOffset(_viewport.VerticalOffset);
                        break;
                }
            }
        }


        private void ViewportScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (_viewport != null)
            {
                _viewport.ViewportWidth = ViewportWidth;
                _viewport.ViewportHeight = ViewportHeight;

                _viewport.HorizontalOffset = HorizontalOffset;
                _viewport.VerticalOffset = VerticalOffset;

                // The scroll extent is reported as the content size, and Content as the visual
                // being viewed.
                _viewport.ContentHeight = ExtentHeight;
                _viewport.ContentWidth = ExtentWidth;
                _viewport.Visual = Content;
            }
        }


        #endregion
    }
}
