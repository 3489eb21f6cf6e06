namespace AlvaVio.Framework.Designer.UI.Decorators
{
    using AlvaVio.Framework.Designer.UI.Thumbs;
    using AlvaVio.Framework.UI.Services;
    using System.Windows;

    /// <summary>
    /// Графический атрибут для отображения текста для типов, которых нет в палитре
    /// </summary>
    public class CutnameDecorator : DragThumb
    {
        /// <summary>
        /// Инициализация статического класса <see cref="T:AlvaVio.Framework.Designer.UI.Decorators.CutnameDecorator"/>
        /// </summary>
        static CutnameDecorator()
        {
            // Makes WPF apply the style keyed by this type and not the inherited DragThumb style.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CutnameDecorator),
                new FrameworkPropertyMetadata(typeof(CutnameDecorator)));
        }
    }
}
