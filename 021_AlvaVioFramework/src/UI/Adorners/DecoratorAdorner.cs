using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlvaVio.Framework.Designer.UI.Services.Persistance;

namespace AlvaVio.Framework.UI.Adorners
{
    /// <summary>
    /// Адорнер, показывающий декоратор элемента (загруженный из конфигурации сервиса адорнеров) у
    /// украшаемого элемента: по размеру элемента (Stretch), внутри у одной из его сторон (…Inner)
    /// или снаружи рядом с ней (…Outer). ZIndex - порядок адорнера в слое.
    /// </summary>
    public class DecoratorAdorner : Adorner
    {
        private FrameworkElement _decorator;

        public DecoratorAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
        }

        /// <summary>
        /// Расположение декоратора относительно элемента
        /// </summary>
        public Placement Placement { get; set; }

        /// <summary>
        /// Порядок адорнера в слое: адорнер с большим значением рисуется поверх
        /// </summary>
        public int ZIndex { get; set; }

        /// <summary>
        /// Декоратор - единственный визуальный потомок адорнера
        /// </summary>
        public FrameworkElement Decorator
        {
            get { return _decorator; }
            set
            {
                if (_decorator != null)
                {
                    RemoveVisualChild(_decorator);
                    RemoveLogicalChild(_decorator);
                }
                _decorator = value;
                if (_decorator != null)
                {
                    AddLogicalChild(_decorator);
                    AddVisualChild(_decorator);
                }
                InvalidateMeasure();
            }
        }

        protected override int VisualChildrenCount
        {
            get { return _decorator == null ? 0 : 1; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return _decorator;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            if (_decorator != null)
                _decorator.Measure(Placement == Placement.Stretch ? AdornedElement.RenderSize : new Size(double.PositiveInfinity, double.PositiveInfinity));
            return AdornedElement.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            if (_decorator != null)
                _decorator.Arrange(GetDecoratorRect(AdornedElement.RenderSize, _decorator.DesiredSize));
            return finalSize;
        }

        /// <summary>
        /// Место декоратора: у сторон - по центру стороны; без расположения - в левом верхнем углу
        /// </summary>
        private Rect GetDecoratorRect(Size element, Size size)
        {
            var centerX = (element.Width - size.Width) / 2;
            var centerY = (element.Height - size.Height) / 2;
            switch (Placement)
            {
                case Placement.Stretch:
                    return new Rect(element);
                case Placement.TopInner:
                    return new Rect(new Point(centerX, 0), size);
                case Placement.RightInner:
                    return new Rect(new Point(element.Width - size.Width, centerY), size);
                case Placement.BottomInner:
                    return new Rect(new Point(centerX, element.Height - size.Height), size);
                case Placement.LeftInner:
                    return new Rect(new Point(0, centerY), size);
                case Placement.TopOuter:
                    return new Rect(new Point(centerX, -size.Height), size);
                case Placement.RightOuter:
                    return new Rect(new Point(element.Width, centerY), size);
                case Placement.BottomOuter:
                    return new Rect(new Point(centerX, element.Height), size);
                case Placement.LeftOuter:
                    return new Rect(new Point(-size.Width, centerY), size);
                default:
                    return new Rect(size);
            }
        }
    }
}
