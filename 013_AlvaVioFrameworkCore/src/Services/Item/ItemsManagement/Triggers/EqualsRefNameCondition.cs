/*
 * Checks an item's RefName against the condition's value using Contains, Equal or NotEqual. Check
 * finds the item through GetItem and turns a null RefName or a null Value into "". It compares
 * upper-cased copies unless RegistrMatch is set, and LastMatchCompare records a "RefName" match
 * text in LastMatch. An exception inside Check gives null.
 */
using System;
using System.Linq;
using AlvaVio.Library;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Common;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers
{
    /// <summary>
    /// Проверка элементов по рефнейму.
    /// </summary>
    public class EqualsRefNameCondition : ConditionBase
    {
        public override string GetName()
        {
            return Properties.Resources.EqualsRefNameCondition_GetName_Программное_имя;
        }

        /// <summary>
        /// Returns false without an item, null on an exception, and otherwise the comparison.
        /// Example: RefName "valve_2", Value "VALVE_2", Equal, RegistrMatch off gives true, and
        /// with RegistrMatch on gives false.
        /// </summary>
        protected override bool? Check(ItemInstance contextItem, ItemInstance otherItem)
        {
            try
            {
                LastMatch = null;
                // A null Value is stored back as "", and under Contains an empty value matches any
                // RefName.
                if (Value == null)
                    Value = "";
                string val = Value.ToString();
                var item = GetItem(contextItem);
                if (item == null)
                    return false;
                var obj1 = item.RefName;
                if (obj1 == null)
                    obj1 = "";
                // RegistrMatch on keeps the comparison case-sensitive.
                if (RegistrMatch)
                    return LastMatchCompare(_compareLogic, obj1, val);
                else
                {
                    if (val == null)
                        return false;
                    return LastMatchCompare(_compareLogic, obj1.ToUpper(), val.ToUpper());
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// LastMatch is set only on a true result and shows the _compareLogic field, not the
        /// parameter.
        /// </summary>
        public bool? LastMatchCompare(CompareLogic сompareLogic, string name, string value)
        {
            var kind = Compare(сompareLogic, name, value);
            if (kind.HasValue && kind.Value)
                LastMatch = string.Format("RefName {0} {1}", _compareLogic, name);
            return kind;
        }

        protected override CompareLogic[] GetAvailableCompares()
        {
            return new CompareLogic[] { CompareLogic.Contains, CompareLogic.Equal, CompareLogic.NotEqual };
        }

        /// <summary>
        /// Logic values outside Contains, Equal and NotEqual give false.
        /// </summary>
        protected bool? Compare(CompareLogic compareLogic, string obj1, string obj2)
        {
            switch (compareLogic)
            {
                case CompareLogic.Equal:
                    return obj1 == obj2;
                case CompareLogic.NotEqual:
                    return obj1 != obj2;
                case CompareLogic.Contains:
                    return obj1.Contains(obj2);
                default:
                    return false;
            }
        }

        public override string PropertyNameToNotify()
        {
            return CommonProperties.RefName.TypeName;
        }

        public override ConditionBase Clone()
        {
            return BaseClone();
        }
    }
}
