using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Services.Visual;

namespace AlvaVio.Framework.UI.Services
{
    /// <summary>
    /// Элемент, показывающий снимок визуального элемента экземпляра (VisualBitmapCreatorService)
    /// или содержимое, загружаемое отложенно
    /// </summary>
    public class BitmapElement : Panel
    {
        /// <summary>
        /// Свойства, изменение которых не меняет снимок (положение элемента)
        /// </summary>
        public static readonly HashSet<string> ExcludedPropertiesFromCache = new HashSet<string>
        {
            "Designer.Layout.Left",
            "Designer.Layout.Top"
        };

        private ImageSource _imageSource;

        public BitmapElement()
        {
            DataContextChanged += BitmapElementDataContextChanged;
            Loaded += BitmapElementLoaded;
            Unloaded += BitmapElementUnloaded;
        }

        /// <summary>
        /// Элемент контекста данных
        /// </summary>
        public object Inst
        {
            get
            {
                var visual = DataContext as VisualInstance;
                return visual != null ? visual.ItemInstance : DataContext as ItemInstance;
            }
        }

        /// <summary>
        /// Содержимое (единственный дочерний элемент)
        /// </summary>
        public UIElement Content
        {
            get { return InternalChildren.Count > 0 ? InternalChildren[0] : null; }
            set
            {
                Children.Clear();
                if (value != null)
                    Children.Add(value);
            }
        }

        /// <summary>
        /// Снимок, который рисуется, пока нет содержимого
        /// </summary>
        public ImageSource ImageSource
        {
            get { return _imageSource; }
            set
            {
                _imageSource = value;
                InvalidateVisual();
            }
        }

        private VisualBitmapCreatorService BitmapService
        {
            get { return (DataContext as VisualInstance)?.GetService<VisualBitmapCreatorService>(); }
        }

        protected virtual void BitmapElementDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ImageSource = null;
        }

        protected virtual void BitmapElementLoaded(object sender, RoutedEventArgs e)
        {
        }

        protected virtual void BitmapElementUnloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Загружает снимок в очереди диспетчера
        /// </summary>
        public void LazyLoadContent()
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(LoadContent));
        }

        protected virtual void LoadContent()
        {
            var service = BitmapService;
            if (service == null) return;
            service.Enter();
            var cache = service.GetCache();
            if (cache.ImageSource != null)
                ImageSource = cache.ImageSource;
        }

        /// <summary>
        /// Свойства элемента изменились: снимок делается заново
        /// </summary>
        public void PropertiesChanged()
        {
            BitmapService?.UpdateCache();
        }

        /// <summary>
        /// Содержимое загружается заново
        /// </summary>
        public void Reload()
        {
            Content = null;
            LazyLoadContent();
        }

        public virtual double GetWidth(ItemInstance cont)
        {
            return double.IsNaN(Width) ? 0 : Width;
        }

        public virtual double GetHeight(ItemInstance cont)
        {
            return double.IsNaN(Height) ? 0 : Height;
        }

        public virtual double GetAngle(ItemInstance cont)
        {
            return 0;
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            var size = new Size();
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(availableSize);
                size.Width = Math.Max(size.Width, child.DesiredSize.Width);
                size.Height = Math.Max(size.Height, child.DesiredSize.Height);
            }
            if (InternalChildren.Count == 0 && ImageSource != null)
                size = new Size(ImageSource.Width, ImageSource.Height);
            return size;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement child in InternalChildren)
                child.Arrange(new Rect(finalSize));
            return finalSize;
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            if (Content == null && ImageSource != null)
                dc.DrawImage(ImageSource, new Rect(new Size(ImageSource.Width, ImageSource.Height)));
        }
    }
}
