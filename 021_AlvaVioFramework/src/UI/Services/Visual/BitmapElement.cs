/*
 * Renders a WPF element once into a frozen bitmap and shows that shared bitmap in any number of
 * light controls. CacheStruct owns the snapshot (ImageSource), the source element (Original) and
 * the list of BitmapElementOld controls that display it; setting ImageSource invalidates every
 * control in that list so each redraws. Each control adds itself to its cache's list when
 * constructed and removes itself on Unloaded or Dispose, and the last one to leave removes the
 * result of Serv.GetCache() from the static VisualBitmapCreatorService.Bitmaps. The snapshot is
 * retaken when ImageScale changes or when Original raises Loaded.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using AlvaVio.Library;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.UI.Services.Visual
{
    /// <summary>
    /// Has no visual tree of its own; it only paints the cache's current ImageSource and forwards
    /// mouse and drag entry to the service through Enter.
    /// </summary>
    public class BitmapElementOld : ContentControl, IDisposable
    {
        public CacheStruct Cache;
        private readonly VisualBitmapCreatorService Serv;

        public BitmapElementOld(CacheStruct cache, VisualBitmapCreatorService serv)
        {
            Serv = serv;
            Cache = cache;
            MouseEnter += BitmapElement_MouseEnter;
            DragEnter += BitmapElement_DragEnter;
            Unloaded += BitmapElement_Unloaded;
            cache.list.Add(this);
        }

        private bool disposed;

        /// <summary>
        /// Disposing on Unloaded unregisters the control as soon as it leaves the tree, so an
        /// unused cache can be released.
        /// </summary>
        private void BitmapElement_Unloaded(object sender, RoutedEventArgs e)
        {
            if (disposed)
            {
                return;
            }

            Dispose();
        }

        private void BitmapElement_MouseEnter(object sender, MouseEventArgs e)
        {
            Serv.Enter();
        }

        private void BitmapElement_DragEnter(object sender, DragEventArgs e)
        {
            Serv.Enter();
        }

        /// <summary>
        /// Draws at the image's own size from the origin. Because GetRTB sets the DPI from the
        /// pixel count, that size equals the source element's size: a 1000-pixel bitmap at 48 dpi
        /// reports 2000 units wide. A null ImageSource draws nothing.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            ImageSource img = Cache.ImageSource;
            if (img != null)
            {
                double width = img.Width;
                double height = img.Height;
                drawingContext.DrawImage(img, new Rect(new Size(width, height)));
            }
        }

        /// <summary>
        /// The disposed flag makes repeated calls harmless. Only the removal that leaves the list
        /// empty removes the entry from Bitmaps.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            disposed = true;

            Cache.list.Remove(this);
            if (Cache.list.Count == 0)
            {
                VisualBitmapCreatorService.Bitmaps.Remove(Serv.GetCache());
            }
            Content = null;
        }
    }

    public class CacheStruct
    {
        private readonly ItemInstance Instance;
        private readonly VisualBitmapCreatorService Service;

        private bool Cached = false;

        private ImageSource _imageSource;

        public FrameworkElement _original;

        public double ImageScale
        {
            get { return _imageScale; }
            set
            {
                if (_imageScale != value)
                {
                    _imageScale = value;
                    UpdateCache();
                }
            }
        }

        /// <summary>
        /// The first call only takes the element from Service.original, puts it in Service.Bitmap
        /// and forces a layout pass; the capture then happens in original_Loaded. Later calls
        /// capture at once using the current RenderSize.
        /// </summary>
        public void UpdateCache()
        {
            Cached = false;
            if (Original == null)
            {
                Original = Service.original;
                _original.Loaded += original_Loaded;
                Service.Bitmap.Content = Original;
                Original.UpdateLayout();
            }
            else
            {
                CacheVisual(Original, Original.RenderSize);
            }
            Cached = true;
        }

        public ImageSource ImageSource
        {
            get { return _imageSource; }
            set
            {
                _imageSource = value;
                foreach (BitmapElementOld rt in list)
                {
                    rt.InvalidateVisual();
                }
            }
        }

        public FrameworkElement Original
        {
            get { return _original; }
            set
            {
                _original = value;
                _original.Loaded += original_Loaded;
            }
        }

        /// <summary>
        /// The handler unsubscribes itself, so one subscription gives one capture. It clears Cached
        /// itself because UpdateCache has already set it to true.
        /// </summary>
        protected void original_Loaded(object sender, RoutedEventArgs e)
        {
            _original.Loaded -= original_Loaded;
            Cached = false;
            CacheVisual(_original, _original.RenderSize);
            Cached = true;
        }

        public List<BitmapElementOld> list = new List<BitmapElementOld>();
        private double _imageScale = 1;

        public CacheStruct(ItemInstance inst, VisualBitmapCreatorService Serv)
        {
            Instance = inst;
            Service = Serv;
        }

        /// <summary>
        /// Returns early while Cached is true, so callers clear the flag before calling. Original
        /// is visible only for the capture and is Hidden again afterwards. Hidden, unlike
        /// Collapsed, keeps its RenderSize.
        /// </summary>
        public void CacheVisual(FrameworkElement visual, Size size)
        {
            if (Cached)
            {
                return;
            }
            Original.Visibility = Visibility.Visible;
            RenderTargetBitmap source = GetRTB(Original, Original.RenderSize);
            Original.Visibility = Visibility.Hidden;
            ImageSource = source;
        }

        /// <summary>
        /// Returns null for a zero size or a null visual, which leaves the displayed image empty.
        /// </summary>
        private RenderTargetBitmap GetRTB(System.Windows.Media.Visual visual, Size size)
        {
            if (size.Width == 0.0 || size.Height == 0.0)
                return null;
            if (visual == null)
                return null;
            double scalefactor = ImageScale;
            if (scalefactor < 0.1)
                scalefactor = 0.1;
            double dpix = 96.0 * scalefactor;
            double dpiy = 96.0 * scalefactor;
            // The scale is at least 0.1, and each side is capped at 1000 pixels. Example: a
            // 2000x500 size at scale 1 becomes scale 0.5, giving 1000x250 pixels at 48 dpi.
            if (size.Width * scalefactor > 1000)
                scalefactor = 1000 / size.Width;
            if (size.Height * scalefactor > 1000)
                scalefactor = 1000 / size.Height;
            int w = Math.Max(1, (int)(size.Width * scalefactor));
            int h = Math.Max(1, (int)(size.Height * scalefactor));
            dpix = 96.0 * (double)w / size.Width;
            dpiy = 96.0 * (double)h / size.Height;
            RenderTargetBitmap bmp = new RenderTargetBitmap(w,
                                                            h,
                                                            dpix,
                                                            dpiy,
                                                            PixelFormats.Default);
            bmp.Render(visual);
            // Freezing makes the bitmap immutable. It can then be shared by every control in the
            // list.
            bmp.Freeze();
            return bmp;
        }
    }
}
