/*
 * A resize control type with no members of its own, so its appearance depends entirely on the
 * theme style keyed by this type.
 */
namespace AlvaVio.Framework.Designer.UI.Decorators
{
    using AlvaVio.Framework.Core;
    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Framework.Designer.UI.Thumbs;
    using AlvaVio.Framework.UI.Services;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Графический атрибут для управления размером сущности
    /// </summary>
    public class WidthResizeDecorator : Control
    {
        /// <summary>
        /// Инициализация статического класса <see cref="T:AlvaVio.Framework.Designer.UI.Decorators.WidthResizeDecorator"/>
        /// </summary>
        static WidthResizeDecorator()
        {
            // Points the default style lookup at WidthResizeDecorator rather than at the base
            // Control type.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(WidthResizeDecorator),
                new FrameworkPropertyMetadata(typeof(WidthResizeDecorator)));
        }
    }
}
