/*
 * Condition extension that holds only when FindParent finds a POUUsage-typed parent of the source
 * instance. The other arguments are ignored.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers;
using SelbeLia.Scheme.Common;

namespace SelbeLia.Scheme.UI.Services
{
    public class IsPOUUsageExtension : IConditionExtension
    {
        public bool Check(ItemInstance contextItem, ItemInstance parentItem, ItemInstance source, ChildItemDef childItemDef)
        {
            var p = source.FindParent(SchemeTypes.POUUsage);
            return p != null;
        }
    }
}
