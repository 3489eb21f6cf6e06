using SelbeLia.Resources.Properties;

namespace SelbeLia.Attributes
{
    using System.ComponentModel;
    using System;

    /// <summary>
    /// Локализируемоый DisplayName
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Property | AttributeTargets.Field)]
    public class LDisplayNameAttribute : DisplayNameAttribute
    {
        /// <summary>
        /// Имя для отображения.
        /// </summary>
        public override string DisplayName
        {
            
            // The raw name is the resource key, and a missing resource falls back to the key
            // itself. ResourceManager.GetString throws on a null key.
            get { return SelbeLia.Resources.Properties.Resources.ResourceManager.GetString(base.DisplayName) ?? base.DisplayName; }
        }

        /// <summary>
        /// Конструктор класса <see cref="LDisplayNameAttribute"/>.
        /// </summary>
        /// <param name="displayName">DisplayName</param>
        public LDisplayNameAttribute(string displayName)
            : base(displayName)
        {

        }
    }

    /// <summary>
    /// Локализируемое Description
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Property | AttributeTargets.Field)]
    public class LDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Описание.
        /// </summary>
        public override string Description
        {
            // The raw description is the resource key, and a missing resource falls back to the
            // text itself.
            get { return SelbeLia.Resources.Properties.Resources.ResourceManager.GetString(base.Description) ?? base.Description; }
        }

        /// <summary>
        /// Конструктор класса <see cref="LDescriptionAttribute"/>.
        /// </summary>
        /// <param name="category">Описание</param>
        public LDescriptionAttribute(string category)
            : base(category)
        {
        }
    }

    /// <summary>
    /// Локализируемая Category
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Property | AttributeTargets.Field)]
    public class LCategoryAttribute : CategoryAttribute
    {
        /// <summary>
        /// Конструктор класса <see cref="LCategoryAttribute"/>.
        /// </summary>
        /// <param name="category">категория</param>
        public LCategoryAttribute(string category) : base(category)
        {
        }

        /// <summary>
        /// Получить локализацию
        /// </summary>
        /// <param name="value">Не локализованная категория.</param>
        /// <returns>Категория.</returns>
        protected override string GetLocalizedString(string value)
        {
            // CategoryAttribute calls this when Category is first read and keeps the result. The
            // raw name is kept when no resource exists.
            return SelbeLia.Resources.Properties.Resources.ResourceManager.GetString(value) ?? value;
        }
    }
    
    /// <summary>
    /// Категория упорядоченная и локализованная. Обертка  <see cref="AlvaVio.Library.Attributes.SortedCategoryAttribute"/> .
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Property | AttributeTargets.Field)]
    public class LSortedCategoryAttribute : AlvaVio.Library.Attributes.SortedCategoryAttribute
    {
        /// <summary>
        /// Конструктор класса <see cref="LSortedCategoryAttribute"/>.
        /// </summary>
        /// <param name="category">Категория</param>
        /// <param name="order">Порядок</param>
        /// <param name="maxOrder">Число порядков максимальное</param>
        public LSortedCategoryAttribute(string category, int order, int maxOrder) : base(category, order, maxOrder)
        {
        }


        /// <summary>
        /// Получить локализацию.
        /// </summary>
        /// <param name="value">Категория, возвращаемая при отсутствии локализации.</param>
        /// <returns>Локализованная категория с упорядочиванием.</returns>
        protected override string GetLocalizedString(string value)
        {
            // The lookup uses OriginalCategory, not value. A missing or empty localization returns
            // value as is, without GetSortedCategory.
            var localized = SelbeLia.Resources.Properties.Resources.ResourceManager.GetString(OriginalCategory);
            return String.IsNullOrEmpty(localized) ? value : GetSortedCategory(localized);
        }
    }

}
