/*
 * Checks an item against a Filter object held in Value, with NotEqual negating the result. A
 * missing Filter or a missing item counts as passing. Check copies the filter's LastMatches into
 * LastMatch as one string. Reading the available comparisons also resets any other logic to Equal.
 */
using AlvaVio.Library;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.DataModel.Conditions;
using AlvaVio.Framework.Core.Services.Item.PropertiesSet;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers
{
    /// <summary>
    /// Проверка элементов на соответствие фильтру.
    /// </summary>
    public class FilterCondition : ConditionBase
    {
        public override string GetName()
        {
            return Properties.Resources.FilterCondition_GetName_Фильтр;
        }

        /// <summary>
        /// Unlike the other conditions here, no filter or no item returns true. An exception
        /// returns null.
        /// </summary>
        protected override bool? Check(ItemInstance contextItem, ItemInstance otherItem)
        {
            try
            {
                LastMatch = null;
                Filter filter = Value as Filter;
                if (filter == null)
                    return true;

                ItemInstance item = GetItem(contextItem);
                if (item == null)
                    return true;

                bool? checkResult = filter.CheckItem(item);
                // The filter's match texts are joined with "; ". Example: ["Name Equal A", "Tag
                // Contains B"] gives "Name Equal A; Tag Contains B", and an empty list gives "".
                string lastLinkMatch = "";
                foreach (string lastMatch in filter.LastMatches)
                {
                    if (!string.IsNullOrEmpty(lastLinkMatch))
                        lastLinkMatch += "; ";
                    lastLinkMatch += lastMatch;
                }
                LastMatch = lastLinkMatch;
                // NotEqual flips a definite true or false but keeps null, so an undecided filter
                // stays undecided.
                if (this._compareLogic == CompareLogic.NotEqual)
                    return checkResult == null ? (bool?)null : !checkResult.Value;
                else
                    return checkResult;

            }
            catch
            {
            }
            return null;
        }

        protected override CompareLogic[] GetAvailableCompares()
        {
            // Calling this resets a logic not offered here to Equal.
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
