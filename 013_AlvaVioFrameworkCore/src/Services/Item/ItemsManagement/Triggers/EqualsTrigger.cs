using System;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers
{
    /// <summary>
    /// Сравнивает два значения
    /// </summary>
    public class EqualsTrigger : TriggerBase
    {
        public static EqualsTrigger TrueTrigger = new EqualsTrigger { Value1 = ItemValueProvider.One, Value2 = ItemValueProvider.One };

        /// <summary>
        /// Первое значение
        /// </summary>
        public ItemValueProvider Value1 { get; set; }

        /// <summary>
        /// Второе значение
        /// </summary>
        public ItemValueProvider Value2 { get; set; }

        /// <summary>
        /// Проверяет, возможно ли вставить вставляемой объект
        /// </summary>
        /// <remarks>
        /// Если значения равны, возвращает true, иначе - false 
        /// </remarks>
        public override bool CanInsert(DataModel.Instances.ItemInstance contextItem, DataModel.Instances.ItemInstance parentItem, DataModel.Instances.ItemInstance source, ChildItemDef childItemDef)
        {
            // A missing provider counts as a null value, and two nulls are equal.
            var val1 = Value1 != null ? Value1.GetValue(contextItem) : null;
            var val2 = Value2 != null ? Value2.GetValue(contextItem) : null;

            if (val1 == null && val2 == null)
                return true;
            if (val1 == null || val2 == null)
                return false;
            // Only a bool on the second value triggers a boolean comparison, so the first value
            // must be convertible to bool. Everything else is compared as text, ignoring case.
            if (val2 is bool)
                return ((bool)val2) == Convert.ToBoolean(val1);
            return String.Compare(val1.ToString(), val2.ToString(), true) == 0;
        }
    }
}
