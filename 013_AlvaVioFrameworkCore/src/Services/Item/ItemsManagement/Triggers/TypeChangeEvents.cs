/*
 * Handler that receives the old condition and its new ConditionType.
 */
namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers
{
    using AlvaVio.Framework.Core.DataModel.Filters;

    public delegate void TypeChangeHandler(ConditionBase oldValue, ConditionType newValue);
}
