using System;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.ValueProvider;
using AlvaVio.Library;

namespace AlvaVio.Framework.Core.Services.Item
{
    /// <summary>
    /// Значение настройки типа, вычисляемое для элемента: константа или выражение над элементом
    /// </summary>
    public abstract class ItemValueProvider
    {
        public static readonly ItemValueProvider One = new ConstItemValueProvider(1);

        /// <summary>
        /// Значение для элемента
        /// </summary>
        public abstract object GetValue(ItemInstance item);

        /// <summary>
        /// Значение постоянно и равно value
        /// </summary>
        public virtual bool IsConstValue(object value)
        {
            return false;
        }

        /// <summary>
        /// Количество, которое может быть больше единицы
        /// </summary>
        public virtual bool CanBeMultiple
        {
            get { return true; }
        }

        /// <summary>
        /// Свойства, от которых зависит значение (null - ни от каких)
        /// </summary>
        public virtual PropertyType[] PropertyTypes
        {
            get { return null; }
        }

        /// <summary>
        /// Путь к элементу, свойства которого читаются (null - сам элемент)
        /// </summary>
        public virtual ItemXPath Path
        {
            get { return null; }
        }

        /// <summary>
        /// Текст, который приводится к valueType, дает константу; иначе это выражение над элементом (it)
        /// </summary>
        public static ItemValueProvider Parse(string text, Type valueType, ItemType contextItemType)
        {
            if (text == null)
                return null;
            if (valueType == null)
                return new ConstItemValueProvider(text);
            try
            {
                return new ConstItemValueProvider(ConversionUtils.Convert(text, valueType));
            }
            catch (Exception)
            {
                return new ExpressionItemValueProvider(text, valueType, false);
            }
        }
    }

    /// <summary>
    /// Постоянное значение
    /// </summary>
    public class ConstItemValueProvider : ItemValueProvider
    {
        public ConstItemValueProvider(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }

        public override object GetValue(ItemInstance item)
        {
            return Value;
        }

        public override bool IsConstValue(object value)
        {
            return Equals(Value, value);
        }

        public override bool CanBeMultiple
        {
            get { return !(Value is int) || (int)Value > 1; }
        }

        public override string ToString()
        {
            return Convert.ToString(Value);
        }
    }
}
