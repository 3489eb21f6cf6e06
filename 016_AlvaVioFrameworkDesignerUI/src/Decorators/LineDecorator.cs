namespace AlvaVio.Framework.Designer.UI.Decorators
{
    using AlvaVio.Framework.Core;
    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Framework.UI.Services;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Графический атрибут для управления размером сущности
    /// </summary>
    public class LineDecorator : Control
    {
        /// <summary>
        /// Ссылка для сервиса линейного масштабирования
        /// </summary>
        private ScaleService _scaleserv;

        /// <summary>
        /// Инициализация статического класса <see cref="T:AlvaVio.Framework.Designer.UI.Decorators.LineDecorator"/>
        /// </summary>
        static LineDecorator()
        {
            // Makes WPF apply the theme style keyed by this type and not the plain Control
            // default.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(LineDecorator),
                new FrameworkPropertyMetadata(typeof(LineDecorator)));
        }

        /// <summary>
        /// Инициализация экземпляра класса <see cref="T:AlvaVio.Framework.Designer.UI.Decorators.LineDecorator"/>
        /// </summary>
        public LineDecorator()
        {
            // The handler stays attached for the control's lifetime and triggers the first service
            // lookup.
            DataContextChanged += ResizeThumbDataContextChanged;
        }

        /// <summary>
        /// Метод обработки события изменения контекста данных
        /// </summary>
        private void ResizeThumbDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateScaleTransform();
        }

        /// <summary>
        /// Обработка сервиса линейного масштабирования
        /// </summary>
        private ScaleService Scaleserv
        {
            // Lazy lookup. Once a service is found it stays cached, and later DataContext changes
            // do not search again. The PropertyChanged handler is attached only at that first
            // successful lookup.
            get
            {
                if (_scaleserv == null)
                {
                    var visualinst = DataContext as VisualInstance;
                    if (visualinst != null)
                    {
                        _scaleserv = visualinst.FindService<ScaleService>(true);
                        if (_scaleserv != null)
                        {
                            _scaleserv.PropertyChanged += ScaleservPropertyChanged;
                            // _scaleserv is already set at this point, so the nested Scaleserv
                            // read inside UpdateScaleTransform returns the cached value and does
                            // not recurse into another lookup.
                            UpdateScaleTransform();
                        }
                    } else _scaleserv = null;
                }
                return _scaleserv;
            }
        }

        /// <summary>
        /// Метод обработки масштабирования
        /// </summary>
        private void UpdateScaleTransform()
        {
            // The transform is always reset to identity whatever InverseScale holds. This handle
            // is therefore not counter-scaled, unlike NameDecorator.
            if (Scaleserv != null)
                RenderTransform = System.Windows.Media.Transform.Identity;
        }

        /// <summary>
        /// Метод обработки изменения масштаба
        /// </summary>
        private void ScaleservPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only InverseScale changes refresh the transform. Other property notifications are
            // ignored.
            if (e.PropertyName == "InverseScale") UpdateScaleTransform();
        }
    }
}
