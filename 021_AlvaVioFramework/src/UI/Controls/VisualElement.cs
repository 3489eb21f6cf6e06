using System;
using System.Windows;
using System.Windows.Controls;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Extensions;

namespace AlvaVio.Framework.UI.Controls
{
    /// <summary>
    /// Панель визуального экземпляра элемента ItemInstance: при загрузке получает визуальный экземпляр
    /// (GetContext) в контекст данных; дочерние элементы занимают всю панель
    /// </summary>
    public class VisualElement : Panel
    {
        public static readonly DependencyProperty ItemInstanceProperty =
            DependencyProperty.Register("ItemInstance", typeof(ItemInstance), typeof(VisualElement),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public ItemInstance ItemInstance
        {
            get { return (ItemInstance)GetValue(ItemInstanceProperty); }
            set { SetValue(ItemInstanceProperty, value); }
        }

        public VisualElement()
        {
            Loaded += VisualElement_Loaded;
            Unloaded += VisualElement_Unloaded;
        }

        /// <summary>
        /// Визуальный экземпляр элемента: из контейнера ближайшего родительского визуального экземпляра
        /// </summary>
        public virtual VisualInstance GetContext()
        {
            return ItemInstance?.GetVisualInstance(this);
        }

        protected virtual void VisualElement_Loaded(object sender, RoutedEventArgs e)
        {
            var context = GetContext();
            if (context != null && !context.Disposed)
            {
                DataContext = context;
                // Элемент на экране - элемент визуального экземпляра (его ищут сервисы визуала, например DragService)
                if (InternalChildren.Count > 0 && context.VisualCreator != null && !context.VisualCreator.IsElementCreated)
                    context.VisualCreator.SetVisualElement(InternalChildren[0]);
            }
        }

        protected virtual void VisualElement_Unloaded(object sender, RoutedEventArgs e)
        {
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
            return size;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement child in InternalChildren)
                child.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
