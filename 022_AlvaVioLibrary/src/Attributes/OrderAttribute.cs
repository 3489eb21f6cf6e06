using System;

namespace AlvaVio.Library.Attributes
{
    /// <summary>
    /// Порядок свойства в сетке свойств (PropertySorterConverter).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class OrderAttribute : Attribute
    {
        private readonly int _order;

        public OrderAttribute(int order)
        {
            _order = order;
        }

        public int Order
        {
            get { return _order; }
        }
    }
}
