using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers
{
    /// <summary>
    /// Триггер, создающий объект из исходного с перемещением.
    /// </summary>
    /// <remarks>
    /// Исходный объект будет удален
    /// </remarks>
    public class MoveTrigger : InsertCopyTrigger
    {
        /// <summary>
        /// Copies the item as the base class does and then deletes the source. The source is
        /// kept when no copy was made, that is, when the base returns null.
        /// </summary>
        public override ItemInstance InsertItem(ItemInstance contextItem, ItemInstance parentItem, ItemInstance source, ChildItemDef childItemDef)
        {
            var item = base.InsertItem(contextItem, parentItem, source, childItemDef);
             if (source != null && item != null)
                source.ManagementService.Delete(false);
            return item;
        }

        public override string GetCommandDisplayName(ItemInstance contextItem, ItemInstance parentItem, ItemInstance source, ChildItemDef childItemDef)
        {
            return AlvaVio.Framework.Core.Properties.Resources.MoveTrigger_GetCommandDisplayName_Вставить_перемещением;
        }
    }
}
