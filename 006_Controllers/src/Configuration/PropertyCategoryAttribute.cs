using System;

namespace FB.VisualFB.CommonValues
{
    /// <summary>
    /// Категории свойств конфигурации.
    /// </summary>
    public enum CategoryNames
    {
        Controller
    }

    /// <summary>
    /// Относит свойство к категории свойств конфигурации.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class PropertyCategoryAttribute : Attribute
    {
        public PropertyCategoryAttribute(CategoryNames category)
        {
            Category = category;
        }

        public CategoryNames Category { get; }
    }
}
