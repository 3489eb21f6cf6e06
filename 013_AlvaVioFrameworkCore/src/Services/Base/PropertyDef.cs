using System;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Core.Services.Base
{
    /// <summary>
    /// Определение свойства для визуального представления
    /// </summary>
    public class PropertyDef
    {
        /// <summary>
        /// Определение типа свойства
        /// </summary>
        public PropertyType PropertyType;

        /// <summary>
        /// Значение свойства
        /// </summary>
        public object Value;

        /// <summary>
        /// Минимальное значение для числовых свойств
        /// </summary>
        public double? MinValue;

        /// <summary>
        /// Максимальное значение для числовых свойств
        /// </summary>
        public double? MaxValue;

        /// <summary>
        /// Доступно для заполнения
        /// </summary>
        public bool Browsable;

        /// <summary>
        /// Доступно для чтения
        /// </summary>
        public bool? ReadOnly;

        /// <summary>
        /// Признак сложного типа значения свойства
        /// </summary>
        public bool IsComplex;

        /// <summary>
        /// Путь от объекта, для которого создается представление, до объекта, у которого находится свойство
        /// </summary>
        public ItemXPath Path;

        /// <summary>
        /// Путь от объекта, к которому применеятся значение из источника, до приемника значения
        /// </summary>
        public ItemXPath TargetPath;

        /// <summary>
        /// Тип родительского экземпляра, для которого создается представление
        /// </summary>
        public ItemType InheritParentType;

        /// <summary>
        /// Условия отображения
        /// </summary>
        public MultiCondition Conditions;

        /// <summary>
        /// Отображаемое имя
        /// </summary>
        public string DisplayName;

        /// <summary>
        /// Имя категории
        /// </summary>
        public string Category;

        /// <summary>
        /// Принудительное копироание (если либо свойство базового типа не задано, либо задано как ReadOnly и текущее
        /// свойство в производном типе тоже помечено ReadOnly), но очень хочется
        /// </summary>
        public bool ForceCopy;

        public string GetCategoryName()
        {
            // An empty category or display name falls back to the property type's value.
            if (!String.IsNullOrEmpty(Category)) return Category;
            return PropertyType.CategoryName;
        }
        public string GetDisplayName()
        {
            if (!String.IsNullOrEmpty(DisplayName)) return DisplayName;
            return PropertyType.DisplayName;
        }

        private bool? _effectiveReadOnly;
        /// <summary>
        /// Установка режима только для чтения
        /// </summary>
        public bool EffectiveReadOnly
        {
            // An explicitly set value wins, then this definition's ReadOnly, then the property
            // type's default.
            get { if (_effectiveReadOnly.HasValue) return _effectiveReadOnly.Value; return ReadOnly ?? PropertyType.ReadOnly; }
            set
            {
                _effectiveReadOnly = value;
            }
        }

        public bool IsBrowsable(ItemInstance item)
        {
            if (!Browsable) return false;
            // Complex properties are hidden whenever the global simple-properties mode is on.
            if (CommonSettings.SimpleProperties && IsComplex) return false;
            if (Conditions != null)
            {
                // Only an explicit false hides the property; a null result leaves it visible.
                bool? inheritChild = this.Conditions.CheckItem(item);
                if (inheritChild == false)
                    return false;
            }
            return true;
        }

        public override string ToString()
        {
            return $"{PropertyType.TypeName}={Value}";
        }
    }
}
