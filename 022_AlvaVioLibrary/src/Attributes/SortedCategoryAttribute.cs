using System;
using System.ComponentModel;

namespace AlvaVio.Library.Attributes
{
    /// <summary>
    /// Категория, которую сетка свойств ставит на место order из maxOrder: перед именем
    /// ставится (maxOrder - order) невидимых символов табуляции, а сетка сортирует категории по имени.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Property | AttributeTargets.Field)]
    public class SortedCategoryAttribute : CategoryAttribute
    {
        private readonly string _originalCategory;
        private readonly int _order;
        private readonly int _maxOrder;

        public SortedCategoryAttribute(string category, int order, int maxOrder)
            : base(category)
        {
            _originalCategory = category;
            _order = order;
            _maxOrder = maxOrder;
        }

        public string OriginalCategory
        {
            get { return _originalCategory; }
        }

        public int Order
        {
            get { return _order; }
        }

        public int MaxOrder
        {
            get { return _maxOrder; }
        }

        protected string GetSortedCategory(string category)
        {
            return new string('\t', Math.Max(0, _maxOrder - _order)) + category;
        }

        protected override string GetLocalizedString(string value)
        {
            return GetSortedCategory(value);
        }
    }
}
