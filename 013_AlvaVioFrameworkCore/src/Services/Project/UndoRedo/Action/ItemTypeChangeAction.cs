/*
 * Records a change of an item's type. It keeps the item id, the item's current type as the new
 * type, and the supplied old type. Execute finds the item by id and switches it to the new type;
 * unexecute switches it back to the old one. The description is built only outside a transaction,
 * or inside one when logging is on.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.System;

namespace AlvaVio.Framework.Core.Services.Project.UndoRedo.Action
{
  public class ItemTypeChangeAction: AbstractAction
  {
    private readonly ItemType _oldItemType;
    protected long _itemId;
    protected ItemType _itemType;

    public ItemTypeChangeAction(ItemInstance item, ItemType oldItemType, bool inTransaction)
    {
      _oldItemType = oldItemType;
      _itemId = item.Id;
      // item.ItemType is taken as the type to apply on redo; the type to restore on undo comes
      // only from oldItemType.
      _itemType = item.ItemType;
      if (!inTransaction)
        Description = string.Format("Изменение типа {0} {1}->{2} (Id={3})", item.DisplayName ?? ItemType.DisplayName,
          OldItemType.TypeName, _itemType, item.Id);
      else
      {
        if (LoggingService.Enable)
          Description = string.Format("Вставка {0} {1}->{2}", item,
            OldItemType.TypeName, _itemType);
      }
    }

    public ItemType ItemType
    {
      get { return _itemType; }
    }

    public long ItemId
    {
      get{ return _itemId;}
    }

    public ItemType OldItemType
    {
      get { return _oldItemType; }
    }

    protected override void ExecuteCore(ExecutionContext context)
    {
      // Redo resolves the item with RequestMode.WaitRequest, while undo uses
      // RequestMode.NoRequest.
      var item = context.Project.ItemById(ItemId, RequestMode.WaitRequest);
      item.ChangeItemType(_itemType, false, true, null, NotifyItemEventFlags.None);
    }

    protected override void UnExecuteCore(ExecutionContext context)
    {
      var item = context.Project.ItemById(ItemId, RequestMode.NoRequest);
      item.ChangeItemType(OldItemType, false, true, null, NotifyItemEventFlags.None);
    }
  }
}
