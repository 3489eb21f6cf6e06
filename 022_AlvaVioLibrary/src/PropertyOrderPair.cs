using System;

namespace AlvaVio.Library
{
    /// <summary>
    /// Имя свойства с его порядком (OrderAttribute); сортируется по порядку, затем по имени.
    /// </summary>
    public class PropertyOrderPair : IComparable
    {
        private readonly string _name;
        private readonly int _order;

        public PropertyOrderPair(string name, int order)
        {
            _name = name;
            _order = order;
        }

        public string Name
        {
            get { return _name; }
        }

        public int CompareTo(object obj)
        {
            var other = (PropertyOrderPair) obj;
            if (_order != other._order)
                return _order.CompareTo(other._order);
            return string.CompareOrdinal(_name, other._name);
        }
    }
}
