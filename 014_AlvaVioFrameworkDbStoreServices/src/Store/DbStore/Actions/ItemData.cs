/*
 * Records one item-level change: the kind of action, the item id, its current type and, when set,
 * its previous type.
 */
using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.DbStore.Services.Store.DbStore.Actions
{
    public class ItemData
    {
        public EntryActionType ActionType;
        public long ItemId;
        public ItemType ItemType;
        public ItemType OldItemType;

        public ItemData()
        {
        }

        public ItemData(EntryActionType actionType, long itemId, ItemType itemType, ItemType oldItemType)
        {
            ActionType = actionType;

            ItemId = itemId;
            ItemType = itemType;
            OldItemType = oldItemType;
        }

        public override string ToString()
        {
            // The OldType part is printed only when OldItemType is non-null.
            return string.Format("{0} : Id={1} Type={2}", ActionType, ItemId, ItemType.NameWithDisplayName) +
                   (OldItemType == null ? "" : string.Format(" OldType={0}", OldItemType.NameWithDisplayName));
        }
    }
}
