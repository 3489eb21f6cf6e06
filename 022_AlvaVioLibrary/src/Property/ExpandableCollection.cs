using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace AlvaVio.Library.Property
{
    /// <summary>
    /// Список, который окно свойств показывает раскрываемым: каждый элемент - отдельная строка
    /// </summary>
    public class ExpandableCollection<T> : List<T>
    {
        public ExpandableCollection()
        {
        }

        public ExpandableCollection(IEnumerable<T> items) : base(items)
        {
        }
    }

    /// <summary>
    /// Конвертер раскрываемого списка: строка списка - число элементов, подсвойства - элементы [0], [1] ...
    /// </summary>
    public class ExpandableCollectionConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var list = value as IList;
            if (destinationType == typeof(string) && list != null)
                return string.Format("({0})", list.Count);
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            var list = value as IList;
            if (list == null)
                return base.GetProperties(context, value, attributes);
            return new PropertyDescriptorCollection(Enumerable.Range(0, list.Count)
                .Select(index => (PropertyDescriptor)new ItemDescriptor(list, index)).ToArray());
        }

        private class ItemDescriptor : PropertyDescriptor
        {
            private readonly IList _list;
            private readonly int _index;

            public ItemDescriptor(IList list, int index) : base("[" + index + "]", null)
            {
                _list = list;
                _index = index;
            }

            public override Type ComponentType { get { return _list.GetType(); } }
            public override bool IsReadOnly { get { return true; } }
            public override Type PropertyType { get { return _list[_index] != null ? _list[_index].GetType() : typeof(object); } }
            public override bool CanResetValue(object component) { return false; }
            public override object GetValue(object component) { return _list[_index]; }
            public override void ResetValue(object component) { }
            public override void SetValue(object component, object value) { }
            public override bool ShouldSerializeValue(object component) { return false; }
        }
    }
}
