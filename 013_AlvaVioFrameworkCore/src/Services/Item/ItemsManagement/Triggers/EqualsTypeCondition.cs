/*
 * Checks an item's type against a configured item type: Equal or NotEqual by reference comparison,
 * or Contains through ItemType.Is. The value is kept as text. SetValue stores a type's TypeName or
 * a raw string. GetValue turns that text back into a type, trying it first as a type name and then
 * as a display name, and logs any exception and returns null. Check compares the found item's
 * ItemType with that type, and a value that does not resolve to an ItemType yields null rather
 * than false.
 */
using System;
using System.Linq;
using AlvaVio.Library;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers
{
    /// <summary>
    /// Проверяет что элемент указанного типа.
    /// </summary>
    public class EqualsTypeCondition : ConditionBase
    {
        public override string GetName()
        {
            return Properties.Resources.EqualsTypeCondition_GetName_Тип_элемента;
        }

        /// <summary>
        /// Значение для проверки, либо название типа, либо сам тип.
        /// </summary>
        protected override object GetValue()
        {
            try
            {
                if (_valueSave == null)
                    return null;
                // The saved text is tried as an Item type name first. Only if that returns null is
                // it searched by display name, taking the first ItemType among the matches.
                TypeBase result = TypesManager.Instance.TryGetType(TypeKind.Item, _valueSave.ToString());
                if (result != null)
                    return result;
                result = TypesManager.Instance.GetTypeByDisplay(TypeKind.Item, _valueSave.ToString()).OfType<ItemType>().FirstOrDefault();
                return result;
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
                return null;
            }
        }

        /// <summary>
        /// Значение для проверки, либо название типа, либо сам тип.
        /// </summary>
        protected override void SetValue(object value)
        {
            // Values that are neither an ItemType nor a string are ignored, which leaves the
            // previous saved value in place.
            ItemType val = value as ItemType;
            if (val != null)
            {
                ValueSave = val.TypeName;
            }
            else
            {
                if (value is string)
                    ValueSave = value.ToString();
            }
        }

        /// <summary>
        /// Returns false for a null Value or a missing item, null when Value is not an ItemType or
        /// an exception occurs, and otherwise the type comparison.
        /// </summary>
        protected override bool? Check(ItemInstance contextItem, ItemInstance otherItem)
        {
            try
            {
                LastMatch = null;
                object value = Value;
                if (value == null)
                    return false;
                // A saved name that resolves to nothing, or to a type that is not an ItemType,
                // reads as unknown (null) rather than as no match.
                var obj2 = value as ItemType;
                if (obj2 == null)
                    return null;
                var item = GetItem(contextItem);
                if (item == null)
                    return false;
                return Compare(_compareLogic, item.ItemType, obj2);
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Records the match text using the _compareLogic field and the first argument's TypeName,
        /// but only when the comparison is true.
        /// </summary>
        public bool? LastMatchCompare(CompareLogic сompareLogic, ItemType name, ItemType value)
        {
            var kind = Compare(сompareLogic, name, value);
            if (kind.HasValue && kind.Value)
                LastMatch = string.Format("Тип {0} {1}", _compareLogic, name.TypeName);
            return kind;
        }

        protected override CompareLogic[] GetAvailableCompares()
        {
            return new CompareLogic[] { CompareLogic.Contains, CompareLogic.Equal, CompareLogic.NotEqual };
        }

        /// <summary>
        /// Equal and NotEqual use ==, and Contains calls Is on the item's own type with the
        /// configured type as argument. Other logic values give false.
        /// </summary>
        protected bool? Compare(CompareLogic compareLogic, ItemType obj1, ItemType obj2)
        {
            switch (compareLogic)
            {
                case CompareLogic.Equal:
                    return obj1 == obj2;
                case CompareLogic.NotEqual:
                    return obj1 != obj2;
                case CompareLogic.Contains:
                    return obj1.Is(obj2);
                default:
                    return false;
            }
        }

        public override ConditionBase Clone()
        {
            return BaseClone();
        }
    }
}
