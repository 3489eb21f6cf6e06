using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement
{
    /// <summary>
    /// Вспомогательные операции над наборами элементов
    /// </summary>
    public static class ItemServiceHlp
    {
        /// <summary>
        /// Элементы набора, ни один предок которых не входит в набор (порядок набора сохраняется)
        /// </summary>
        public static ItemInstance[] GetRootItems(IEnumerable<ItemInstance> items)
        {
            var set = new HashSet<ItemInstance>(items);
            return set.Count == 0 ? new ItemInstance[0] : items.Distinct().Where(item =>
            {
                for (var parent = item.Parent; parent != null; parent = parent.Parent)
                    if (set.Contains(parent))
                        return false;
                return true;
            }).ToArray();
        }
    }
}
