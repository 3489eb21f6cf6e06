using System;
using System.Windows.Forms;

namespace AlvaVio.Library.Types
{
    /// <summary>
    /// Тип значения вывода: системный тип, значение по умолчанию и столбец таблицы для него.
    /// </summary>
    public abstract class PinValueType
    {
        public abstract object CreateNewValue();

        public abstract Type SystemType { get; }

        public virtual bool IsAnalog
        {
            get { return false; }
        }

        public virtual DataGridColumnStyle CreateDataGridColumn()
        {
            return new DataGridTextBoxColumn();
        }

        /// <summary>
        /// Тип вывода для системного типа: строка, время, перечисление или число (аналоговый).
        /// </summary>
        public static PinValueType CreateType(Type type)
        {
            if (type == typeof(string))
                return StringPinValueType.Instance;
            if (type == typeof(DateTime))
                return DateTimePinValueType.Instance;
            if (type.IsEnum)
                return new EnumPinValueType(type);
            if (type.IsPrimitive && type != typeof(bool) && type != typeof(char) || type == typeof(decimal))
                return AnalogPinValueType.Instance;
            throw new ArgumentException("Тип " + type.Name + " не поддерживается");
        }
    }
}
