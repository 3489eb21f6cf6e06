/*
 * Checks whether an item has links of a configured link type, forward or backward as chosen by
 * Forward, with NotEqual meaning the item has no such links. Like the type condition, the value is
 * saved as text. GetValue resolves it as a Link type name and then as a display name, and SetValue
 * keeps a LinkType's TypeName or a raw string. Check also accepts a value that is not a LinkType
 * by looking up its string with GetLinkType. Reading the available comparisons forces any other
 * logic to Equal.
 */
using System;
using System.Linq;
using AlvaVio.Library;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers
{
    /// <summary>
    /// Проверяет что элемент имеет исходящие или входящие ссылки по типу(или его дочернему типу).
    /// </summary>
    public class HasLinkTypeCondition : ConditionBase
    {
        public override string GetName()
        {
            return Properties.Resources.HasLinkTypeCondition_GetName_Отношение;
        }

        protected override object GetValue()
        {
            try
            {
                if (_valueSave == null)
                    return null;
                // The type name lookup comes first, and the display name search runs only when it
                // returns null, taking the first LinkType found.
                TypeBase result = TypesManager.Instance.TryGetType(TypeKind.Link, _valueSave.ToString());
                if (result != null)
                    return result;
                result = TypesManager.Instance.GetTypeByDisplay(TypeKind.Link, _valueSave.ToString()).OfType<LinkType>().FirstOrDefault();
                return result;
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
                return null;
            }
        }

        /// <summary>
        /// Values that are neither a LinkType nor a string leave the saved value unchanged.
        /// </summary>
        protected override void SetValue(object value)
        {
            LinkType val = value as LinkType;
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
        /// Направление связи для проверки.
        /// </summary>
        public bool Forward
        {
            get { return _forward; }
            // OnContextChanged receives the old and new direction before NotifyPropertyChanged
            // runs. Both are raised even when the value does not change.
            set
            {
                var oldForward = _forward;
                _forward = value;
                OnContextChanged(null, "Forward", oldForward, value);
                NotifyPropertyChanged("Forward");
            }
        }
        /// <summary>
        /// Defaults to true, so a new condition looks at forward links.
        /// </summary>
        public bool _forward = true;

        /// <summary>
        /// Returns false for a null Value, an unknown link type or a missing item, null on an outer
        /// exception, and otherwise the link check.
        /// </summary>
        protected override bool? Check(ItemInstance contextItem, ItemInstance otherItem)
        {
            try
            {
                if (Value == null)
                    return false;

                LinkType link = Value as LinkType;
                // A failed lookup, whether it returns null or throws, counts as no match (false),
                // not as unknown.
                if (link == null)
                {
                    string linkId = Value.ToString();
                    try
                    {

                        link = TypesManager.Instance.GetLinkType(linkId);
                        if (link == null)
                            return false;
                    }
                    catch
                    {
                        return false;
                    }
                }

                var item = GetItem(contextItem);
                if (item == null)
                    return false;

                // Forward true queries LinkDirection.Forward, and false queries
                // LinkDirection.Backward.
                var checkResult = Forward ? item.HasLinks(link, LinkDirection.Forward) : item.HasLinks(link, LinkDirection.Backward);
                // NotEqual inverts the result. Example: an item with one matching backward link,
                // Forward false, NotEqual gives false.
                if (_compareLogic == CompareLogic.NotEqual)
                    return !checkResult;
                else
                    return checkResult;
            }
            catch { }
            return null;
        }

        protected override CompareLogic[] GetAvailableCompares()
        {
            // As in FilterCondition, reading the offered list replaces any other logic with Equal
            // through the CompareLogic property setter.
            if (_compareLogic != CompareLogic.Equal && _compareLogic != CompareLogic.NotEqual)
                this.CompareLogic = CompareLogic.Equal;
            return new CompareLogic[] { CompareLogic.Equal, CompareLogic.NotEqual };
        }

        public override ConditionBase Clone()
        {
            return BaseClone();
        }
    }
}
