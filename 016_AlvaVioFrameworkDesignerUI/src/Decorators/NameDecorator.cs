/*
 * Scales a draggable label by the InverseScale of the ScaleService found on its VisualInstance
 * data context. Each data context change drops the subscription to the previous service, looks up
 * the new one, subscribes to its PropertyChanged and applies the transform at once, and later
 * InverseScale changes reapply it.
 */
namespace AlvaVio.Framework.Designer.UI.Decorators
{
    using AlvaVio.Framework.Core;
    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Framework.Designer.UI.Thumbs;
    using AlvaVio.Framework.UI.Services;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Derives from DragThumb and adds only the scale handling below.
    /// </summary>
    public class NameDecorator : DragThumb
    {
        /// <summary>
        /// Ссылка для сервиса линейного масштабирования
        /// </summary>
        private ScaleService _scaleserv;

        /// <summary>
        /// Инициализация статического класса <see cref="T:AlvaVio.Framework.Designer.UI.Decorators.NameDecorator"/>
        /// </summary>
        static NameDecorator()
        {
            // Makes WPF resolve a theme style keyed by this type instead of the DragThumb style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(NameDecorator),
                new FrameworkPropertyMetadata(typeof(NameDecorator)));
        }

        /// <summary>
        /// Инициализация экземпляра класса <see cref="T:AlvaVio.Framework.Designer.UI.Decorators.NameDecorator"/>
        /// </summary>
        public NameDecorator()
        {
            DataContextChanged += ViewNameDecoratorDataContextChanged;
        }

        /// <summary>
        /// Метод обработки события изменения контекста данных
        /// </summary>
        private void ViewNameDecoratorDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Unsubscribing first means the previous service stops updating this element and no
            // longer holds a reference to it.
            if (_scaleserv != null)
                _scaleserv.PropertyChanged -= ScaleservPropertyChanged;
            var visualinst = DataContext as VisualInstance;
            if (visualinst != null)
            {
                // This is overwritten even when the lookup returns null, so a context without the
                // service leaves no subscription.
                _scaleserv = visualinst.FindService<ScaleService>(true);
                if (_scaleserv != null)
                {
                    _scaleserv.PropertyChanged += ScaleservPropertyChanged;
                    // Applies the current scale right away instead of waiting for the next change.
                    UpdateScaleTransform();
                }
            }
            else _scaleserv = null;
        }

        /// <summary>
        /// Метод обработки масштабирования
        /// </summary>
        private void UpdateScaleTransform()
        {
            // For example, an InverseScale of 2 draws the label twice as large on both axes,
            // growing from its top-left corner.
            if (_scaleserv != null)
                RenderTransform = new ScaleTransform(_scaleserv.InverseScale, _scaleserv.InverseScale)
                { CenterX = 0, CenterY = 0 };
        }

        /// <summary>
        /// Метод обработки изменения масштаба
        /// </summary>
        private void ScaleservPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "InverseScale") UpdateScaleTransform();
        }
    }
}
