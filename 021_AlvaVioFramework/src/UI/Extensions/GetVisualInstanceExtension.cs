using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Helpers;


namespace AlvaVio.Framework.UI.Extensions
{
    /// <summary>
    /// Экстеншин для получения Визуального элемента описания данных.
    /// </summary>
    [MarkupExtensionReturnType(typeof(VisualInstance))]
    public class GetVisualInstanceExtension : MarkupExtension
    {
        /// <summary>
        /// (Новый) Получение визуального элемента, соответствующего контексту.
        /// </summary>
        /// <param name="type">Имя типа визуального элемента.</param>
        public GetVisualInstanceExtension(string type)
        {
            // This constructor leaves SourceLevel at 0, so a Source of TemplatedParent walks no
            // levels unless SourceLevel is set.
            VisualType = type;
        }
        /// <summary>
        /// (Старый) Получение визуального элемента, соответствующего контексту.
        /// </summary>
        public GetVisualInstanceExtension()
        {
            SourceLevel = 1;
        }
        /// <summary>
        /// Имя типа описания визуального элемента. Если задан, используется новый механизм поиска визуального описателя.
        /// </summary>
        public string VisualType { get; set; }
        /// <summary>
        /// Описание элемента, для которого будет искаться визуальное описание.
        /// </summary>
        public string ItemInstance { get; set; }
        /// <summary>
        /// Источник: TemplatedParent, Element или пусто.
        /// </summary>
        public string Source { get; set; }
        /// <summary>
        /// Количество уровней для аттрибута Source. По умолчанию 1.
        /// </summary>
        public int SourceLevel { get; set; }
        /// <summary>
        /// Контекст.
        /// </summary>
        public string Context { get; set; }
        /// <summary>
        /// Новый-устаревший. Необходимость добавить в контейнер.
        /// </summary>
        public bool AddToContainer { get; set; }
        /// <summary>
        /// Новый-устаревший. Устанавливать после построения визуального элемента DataContext.
        /// </summary>
        public bool SetVisualElement { get; set; }

        /// <summary>
        /// Получение данных.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            IProvideValueTarget provideValueTarget = serviceProvider.GetService(typeof(IProvideValueTarget)) as IProvideValueTarget;

            if (provideValueTarget == null || provideValueTarget.TargetObject == null)
                return null;

            // Inside a template the target is the shared placeholder SharedDp. Returning this
            // makes WPF call ProvideValue again for each instantiated element, where a real target
            // exists.
            return provideValueTarget.TargetObject.GetType().FullName == "System.Windows.SharedDp" ? this : GetValue(provideValueTarget.TargetObject as DependencyObject);
        }

        /// <summary>
        /// Получение визуального элемента для целевого объекта.
        /// </summary>
        public object GetValue(DependencyObject TargetObject)
        {
            try
            {
                // A target that is not a FrameworkElement gives null here. With TemplatedParent
                // the walk then throws, and the catch returns null.
                var targetElement = TargetObject as FrameworkElement;

                var iInstancePath = new PropertyPath("");
                iInstancePath.Path = ItemInstance;

                var currentSourceElement = targetElement;
                if (Source == "TemplatedParent")
                {
                    // With SourceLevel 2, for example, this moves to the templated parent of the
                    // templated parent. Any missing level returns null.
                    for (int i = SourceLevel; i > 0; i--)
                    {
                        currentSourceElement = currentSourceElement.TemplatedParent as FrameworkElement;
                        if (currentSourceElement == null)
                            return null;
                    }
                }

                // Climbs to the first ancestor that has a DataContext. If none has one, the
                // binding source is null.
                while (currentSourceElement != null && currentSourceElement.DataContext == null)
                    currentSourceElement = VisualTreeHelper.GetParent(currentSourceElement) as FrameworkElement;

                // Because Source is the element itself, the ItemInstance path is resolved against
                // the element, not against its DataContext.
                var iInstanceBinding = new Binding()
                {
                    Path = iInstancePath,
                    Source = currentSourceElement,
                    Mode = BindingMode.OneTime
                };
                // A result that is not an ItemInstance becomes null and is still passed on.
                var iInstance = BindingEvaluator.Calc(iInstanceBinding) as ItemInstance;

                // Setting VisualType selects the lookup that also takes the source element and
                // AddToContainer. Otherwise SetVisualElement applies.
                if (VisualType != null)
                    return VisualInstanceStaticHelper.GetVisualInstance(targetElement, iInstance, VisualType, AddToContainer, Context, currentSourceElement);
                else
                    return VisualInstanceStaticHelper.GetVisualInstance(iInstance, TargetObject, SetVisualElement, Context);

            }
            catch
            {
                // Any exception yields null, so the property is left without a visual instance.
                return null;
            }
        }
    }
}
