/*
 * Records a change of one property of a stored item. PropertyDataKey identifies the change by item
 * id and property type, and PropertyData adds the action and the old and new values. Equality and
 * hashing use only the key fields, so two changes to the same property of the same item compare
 * equal whatever their values or action.
 */
using System;
using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.DbStore.Services.Store.DbStore.Actions
{
    public class PropertyDataKey : IEquatable<PropertyDataKey>
    {
        public long            ItemId;
        /// <summary>
        /// Compared by reference in Equals, so equality needs the very same PropertyType instance.
        /// </summary>
        public PropertyType    PropertyType;

        public PropertyDataKey() {}

        public PropertyDataKey(long itemId, PropertyType propertyType)
        {
            ItemId = itemId;
            PropertyType = propertyType;
        }

        public StoreValueType ValueType => PropertyType.StoreValueType;

        #region Equality members
        public bool Equals(PropertyDataKey other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return other.ItemId == ItemId && ReferenceEquals(other.PropertyType, PropertyType);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            
            // The runtime type must be exactly PropertyDataKey; instances of any other type
            // compare unequal.
            if (obj.GetType() != typeof(PropertyDataKey))
            {
                return false;
            }
            
            return Equals((PropertyDataKey)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The cast keeps only the low 32 bits of ItemId; unchecked keeps the
                // multiplication from throwing on overflow.
                return ((int) ItemId * 397) ^ PropertyType.GetHashCode();
            }
        }

        #endregion

        public override string ToString()
        {
            return $"Item={ItemId} {PropertyType.DisplayName} ({PropertyType.TypeName})";
        }
    }

    public class PropertyData : PropertyDataKey
    {
        public object          NewValue;
        public object          OldValue;
        public EntryActionType ActionType;

        public PropertyData() {}

        public PropertyData(EntryActionType actionType, long itemId, PropertyType propertyType, object oldValue, object newValue)
            : base(itemId, propertyType)
        {
            ActionType = actionType;

            // Remove keeps only the old value and Add keeps only the new one; any other action
            // keeps both, so unused fields stay null.
            if (actionType != EntryActionType.Remove)
            {
                NewValue = newValue;
            }
            if (actionType != EntryActionType.Add)
            {
                OldValue = oldValue;
            }
        }

        public override string ToString()
        {
            // Values are left out when both are null or when the property is binary, leaving just
            // the action and the key.
            if (ReferenceEquals(OldValue, null) && ReferenceEquals(NewValue, null) || PropertyType.StoreValueType == StoreValueType.Binary)
            {
                return $"{ActionType} : [{base.ToString()}]";
            }
            return $"{ActionType} : [{base.ToString()}] {OldValue} -> {NewValue}";
        }        
    }
}
