/*
 * Checks item property values against the condition's Value, either for the one chosen Property
 * or, when Property is null, for every property the context item reports, succeeding on the first
 * match. CheckProperty finds the item and rejects a property that the item's properties-set
 * service does not define. It then compares. Contains works on string forms, upper-cased unless
 * RegistrMatch is set. Every other logic first converts Value to the runtime type of the property
 * value and compares the objects. Ordering comparisons are offered only for numeric value types,
 * and they succeed only when both sides have the same boxed type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using AlvaVio.Library;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Item.PropertiesSet;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers
{
    /// <summary>
    /// Проверяет значения свойств.
    /// </summary>
    public class EqualsPropertyCondition : ConditionBase
    {
        public override string GetName()
        {
            return Properties.Resources.EqualsPropertyCondition_GetName_Свойство;
        }

        /// <summary>
        /// Excluded from XML serialization through the XmlIgnore on Property; null makes Check scan
        /// all of the context item's properties.
        /// </summary>
        PropertyType _property = null;
        [XmlIgnore]
        public PropertyType Property 
        {
            get
            {
                return _property;
            }
            set
            {
                _property = value;
            }
        }


        /// <summary>
        /// Returns false when no item is found or the property is not defined for it, and otherwise
        /// the result of LastMatchCompare, which sets LastMatch on a match.
        /// </summary>
        private bool? CheckProperty(ItemInstance contextItem, PropertyType property)
        {
            var item = GetItem(contextItem);
            if (item == null)
                return false;
            // The definition check runs only when the item has an ItemPropertiesSetService;
            // without one the value is read directly.
            var d = item.GetService<ItemPropertiesSetService>();
            if (d != null)
            {
                var definition = d.FindProperty(property);
                if (definition == null)
                {
                    return false;
                }
            }
            var propertyValue1 = item.GetPropertyValue(property);
            // A missing value becomes "", so ToString and GetType below get an object, and in the
            // default branch Value is then converted towards string.
            if (propertyValue1 == null)
                propertyValue1 = "";

            switch (_compareLogic)
            {
                case CompareLogic.Contains:
                {
                    // Contains compares string forms. Example: value "Main Pump", Value "pump",
                    // RegistrMatch off: "MAIN PUMP".Contains("PUMP") is true.
                    if (!RegistrMatch)
                        return LastMatchCompare(_compareLogic, propertyValue1.ToString().ToUpper(), Value.ToString().ToUpper(), property.DisplayName);
                    else
                        return LastMatchCompare(_compareLogic, propertyValue1.ToString(), Value.ToString(), property.DisplayName);
                }
                default:
                {
                    // The converted value is written back into Value, so the stored condition
                    // value takes the property value's type for later checks; matching types
                    // matter because object.Equals(5, "5") is false.
                    Value = ConversionUtils.Convert(Value, (propertyValue1 as Object).GetType());
                    return LastMatchCompare(_compareLogic, propertyValue1, Value, property.DisplayName);
                }
            }
        }

        /// <summary>
        /// Returns false for a null Value, null on an exception, and otherwise the single-property
        /// or scan result.
        /// </summary>
        protected override bool? Check(ItemInstance contextItem, ItemInstance otherItem)
        {
            try
            {
                LastMatch = null;
                if (Value == null)
                    return false;

                if (Property == null)
                {
                    // The loop enumerates contextItem's properties, while CheckProperty reads
                    // values from the item GetItem returns. A true result returns at once, and the
                    // first null stops the scan even if a later property would match.
                    foreach (var property in contextItem.GetProperties())
                    {
                        var result = CheckProperty(contextItem, property.PropertyType);
                        if (result.HasValue && result.Value)
                            return true;
                        if (!result.HasValue)
                            return null;
                    }
                    return false;
                }

                return CheckProperty(contextItem, Property);

            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// The message uses the _compareLogic field and the property's display name, and LastMatch
        /// is written only when the result is true.
        /// </summary>
        public bool? LastMatchCompare(CompareLogic сompareLogic, object name, object value, string property)
        {
            var kind = Compare(сompareLogic, name, value);
            if (kind.HasValue && kind.Value)
                LastMatch = string.Format("Свойство {2} {0} {1}", _compareLogic, name, property);
            return kind;
        }

        /// <summary>
        /// Equal and NotEqual use object.Equals, so boxed values of different types, such as int 5
        /// and long 5, are not equal. Contains compares ToString forms and is false when either
        /// side is null.
        /// </summary>
        protected bool? Compare(CompareLogic compareLogic, object obj1, object obj2)
        {
            switch (compareLogic)
            {
                case CompareLogic.Equal:
                    return object.Equals(obj1, obj2);
                case CompareLogic.NotEqual:
                    return !object.Equals(obj1, obj2);
                case CompareLogic.Contains:
                    {
                        if (obj1 != null)
                            if (obj2 != null)
                                return obj1.ToString().Contains(obj2.ToString());
                        return false;
                    }
                case CompareLogic.More:
                    {

                        // Each ordering branch compares only when both operands have exactly the
                        // same boxed type, and mixed types fall through to false. Example: int 7
                        // More int 3 is true, but int 7 More double 3.0 is false.
                        if (obj1 is Int32 && obj2 is Int32)
                            return (Int32)obj1 > (Int32)obj2;
                        if (obj1 is double && obj2 is double)
                            return (double)obj1 > (double)obj2;
                        if (obj1 is Byte && obj2 is Byte)
                            return (Byte)obj1 > (Byte)obj2;
                        if (obj1 is SByte && obj2 is SByte)
                            return (SByte)obj1 > (SByte)obj2;
                        if (obj1 is Decimal && obj2 is Decimal)
                            return (Decimal)obj1 > (Decimal)obj2;
                        if (obj1 is float && obj2 is float)
                            return (float)obj1 > (float)obj2;
                        if (obj1 is UInt32 && obj2 is UInt32)
                            return (UInt32)obj1 > (UInt32)obj2;
                        if (obj1 is Int64 && obj2 is Int64)
                            return (Int64)obj1 > (Int64)obj2;
                        if (obj1 is UInt64 && obj2 is UInt64)
                            return (UInt64)obj1 > (UInt64)obj2;
                        if (obj1 is Int16 && obj2 is Int16)
                            return (Int16)obj1 > (Int16)obj2;
                        if (obj1 is UInt16 && obj2 is UInt16)
                            return (UInt16)obj1 > (UInt16)obj2;
                        return false;
                    }
                case CompareLogic.Less:
                    {

                        if (obj1 is Int32 && obj2 is Int32)
                            return (Int32)obj1 < (Int32)obj2;
                        if (obj1 is double && obj2 is double)
                            return (double)obj1 < (double)obj2;
                        if (obj1 is Byte && obj2 is Byte)
                            return (Byte)obj1 < (Byte)obj2;
                        if (obj1 is SByte && obj2 is SByte)
                            return (SByte)obj1 < (SByte)obj2;
                        if (obj1 is Decimal && obj2 is Decimal)
                            return (Decimal)obj1 < (Decimal)obj2;
                        if (obj1 is float && obj2 is float)
                            return (float)obj1 < (float)obj2;
                        if (obj1 is UInt32 && obj2 is UInt32)
                            return (UInt32)obj1 < (UInt32)obj2;
                        if (obj1 is Int64 && obj2 is Int64)
                            return (Int64)obj1 < (Int64)obj2;
                        if (obj1 is UInt64 && obj2 is UInt64)
                            return (UInt64)obj1 < (UInt64)obj2;
                        if (obj1 is Int16 && obj2 is Int16)
                            return (Int16)obj1 < (Int16)obj2;
                        if (obj1 is UInt16 && obj2 is UInt16)
                            return (UInt16)obj1 < (UInt16)obj2;
                        return false;
                    }
                case CompareLogic.MoreEqual:
                    {

                        if (obj1 is Int32 && obj2 is Int32)
                            return (Int32)obj1 >= (Int32)obj2;
                        if (obj1 is double && obj2 is double)
                            return (double)obj1 >= (double)obj2;
                        if (obj1 is Byte && obj2 is Byte)
                            return (Byte)obj1 >= (Byte)obj2;
                        if (obj1 is SByte && obj2 is SByte)
                            return (SByte)obj1 >= (SByte)obj2;
                        if (obj1 is Decimal && obj2 is Decimal)
                            return (Decimal)obj1 >= (Decimal)obj2;
                        if (obj1 is float && obj2 is float)
                            return (float)obj1 >= (float)obj2;
                        if (obj1 is UInt32 && obj2 is UInt32)
                            return (UInt32)obj1 >= (UInt32)obj2;
                        if (obj1 is Int64 && obj2 is Int64)
                            return (Int64)obj1 >= (Int64)obj2;
                        if (obj1 is UInt64 && obj2 is UInt64)
                            return (UInt64)obj1 >= (UInt64)obj2;
                        if (obj1 is Int16 && obj2 is Int16)
                            return (Int16)obj1 >= (Int16)obj2;
                        if (obj1 is UInt16 && obj2 is UInt16)
                            return (UInt16)obj1 >= (UInt16)obj2;
                        return false;
                    }
                case CompareLogic.LessEqual:
                    {

                        if (obj1 is Int32 && obj2 is Int32)
                            return (Int32)obj1 <= (Int32)obj2;
                        if (obj1 is double && obj2 is double)
                            return (double)obj1 <= (double)obj2;
                        if (obj1 is Byte && obj2 is Byte)
                            return (Byte)obj1 <= (Byte)obj2;
                        if (obj1 is SByte && obj2 is SByte)
                            return (SByte)obj1 <= (SByte)obj2;
                        if (obj1 is Decimal && obj2 is Decimal)
                            return (Decimal)obj1 <= (Decimal)obj2;
                        if (obj1 is float && obj2 is float)
                            return (float)obj1 <= (float)obj2;
                        if (obj1 is UInt32 && obj2 is UInt32)
                            return (UInt32)obj1 <= (UInt32)obj2;
                        if (obj1 is Int64 && obj2 is Int64)
                            return (Int64)obj1 <= (Int64)obj2;
                        if (obj1 is UInt64 && obj2 is UInt64)
                            return (UInt64)obj1 <= (UInt64)obj2;
                        if (obj1 is Int16 && obj2 is Int16)
                            return (Int16)obj1 <= (Int16)obj2;
                        if (obj1 is UInt16 && obj2 is UInt16)
                            return (UInt16)obj1 <= (UInt16)obj2;
                        return false;
                    }
                // Unknown logic values give false rather than null.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Contains, Equal and NotEqual are always offered. More, MoreEqual, Less and LessEqual are
        /// added only when Property is set and its ValueType is one of the numeric types that
        /// Compare can order, so the scan over all properties never offers them.
        /// </summary>
        protected override CompareLogic[] GetAvailableCompares()
        {
            List<CompareLogic> result = new List<CompareLogic>();
            result.Add(CompareLogic.Contains);
            result.Add(CompareLogic.Equal);
            result.Add(CompareLogic.NotEqual);
            if (Property == null)
                return result.ToArray();
            Type valueType = Property.ValueType;
            if (valueType == typeof(int) ||
                valueType == typeof(double) ||
                valueType == typeof(byte) ||
                valueType == typeof(sbyte) ||
                valueType == typeof(decimal) ||
                valueType == typeof(float) ||
                valueType == typeof(uint) ||
                valueType == typeof(long) ||
                valueType == typeof(ulong) ||
                valueType == typeof(short) ||
                valueType == typeof(ushort)
                )
            {
                result.Add(CompareLogic.More);
                result.Add(CompareLogic.MoreEqual);
                result.Add(CompareLogic.Less);
                result.Add(CompareLogic.LessEqual);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Requires Property to be set, because the name comes from Property.TypeName.
        /// </summary>
        public override string PropertyNameToNotify()
        {
            return Property.TypeName;
        }

        public override ConditionBase Clone()
        {
            return BaseClone();
        }
    }
}
