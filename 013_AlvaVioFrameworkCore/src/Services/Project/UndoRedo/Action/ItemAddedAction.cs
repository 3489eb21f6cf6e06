/*
 * Records an item insertion for undo and redo. It snapshots the item's id, its type and every
 * property whose type is not NonSerialized. Execute rebuilds the item from that snapshot, and
 * unexecute removes the item by id. ItemRemovedAction reuses the same snapshot with the two
 * directions swapped.
 */
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.System;

namespace AlvaVio.Framework.Core.Services.Project.UndoRedo.Action
{
  public class ItemAddedAction: AbstractAction
  {
    protected long _itemId;
    protected ItemType _itemType;

    public class PropDef
    {
       public PropertyType PropertyType;
       public object Value;
       public long ValueVersion;
    };

    private List<PropDef> _props;

    public ItemAddedAction(ItemInstance item, bool inTransaction)
    {
      _itemId = item.Id;
      _itemType = item.ItemType;
      // Values and value versions are captured when the action is constructed. NonSerialized
      // properties are skipped, so redo does not restore them.
      _props = item.GetProperties().Where(prop => !prop.PropertyType.NonSerialized).Select(
          prop => new PropDef() { PropertyType = prop.PropertyType, Value = prop.Value, ValueVersion = prop.ValueVersion }).
        ToList();
      // Outside a transaction the description uses the item's display name, falling back to the
      // type's display name, plus the id. Inside a transaction it is set only while logging is on.
      if (!inTransaction)
        Description = string.Format("Вставка {0} ({1})", item.DisplayName ?? ItemType.DisplayName, item.Id);
      else
      {
        if (LoggingService.Enable)
          Description = string.Format("Вставка {0}", item);
      }
    }

    public List<PropDef> Props
    {
      get { return _props; }
    }

    public ItemType ItemType
    {
      get { return _itemType; }
    }

    public long ItemId
    {
      get{ return _itemId;}
    }

    protected override void ExecuteCore(ExecutionContext context)
    {
      // Redo builds a fresh instance and forces the recorded id, so later actions that resolve
      // items by id find this one. Each property is restored with its saved version before the
      // item is added to the project.
      var item = ItemType.CreateItemInstance(context.Project);
      item.Id = ItemId;
      foreach (var prop in Props)
      {
        item.SetPropertyInternal(prop.PropertyType, prop.Value, prop.ValueVersion, false, true, null);
      }
      context.Project.AddItem(item, false);
    }

    protected override void UnExecuteCore(ExecutionContext context)
    {
      var item = context.Project.ItemById(ItemId, RequestMode.NoRequest);
      context.Project.RemoveItem(item, false);
    }

    public override string ToString()
    {
      // With no description, e.g. inside a transaction with logging off, this prints "ClassName:
      // id typeName".
      return !string.IsNullOrEmpty(Description)?base.ToString(): string.Format("{0}: {1} {2}", GetType().Name, _itemId, _itemType.DisplayName);
    }
  }
}
