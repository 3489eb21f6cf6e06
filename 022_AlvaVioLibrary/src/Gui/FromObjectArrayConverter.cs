using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace AlvaVio.Library.GUI
{
    /// <summary>
    /// Конвертер свойства со списком стандартных значений; при IsReadonly допустимы только они.
    /// Текст принимается как есть.
    /// </summary>
    public class FromObjectArrayConverter : StringConverter
    {
        private readonly ICollection _values;

        public FromObjectArrayConverter(ICollection values)
        {
            _values = values;
        }

        /// <summary>
        /// Допустимы только значения из списка
        /// </summary>
        public bool IsReadonly { get; set; }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return _values != null;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return IsReadonly;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(_values);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return value is string ? value : base.ConvertFrom(context, culture, value);
        }
    }
}
