using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.Core.Properties;

namespace AlvaVio.Framework.Core.Services.Project.UndoRedo.Action
{
  /// <summary>
  /// Операция Удаление с возможностью Отката.
  /// Может вызывать Undo-Redo только для несериализуемого проекта, т.к. в сериализованном не сохраняется информация об удаленных записях.
  /// </summary>
  public class ItemRemovedAction : ItemAddedAction
  {

    /// <summary>
    /// The base constructor takes the property snapshot, so it must run while the item still holds
    /// its values. Its insert description is replaced here under the same conditions.
    /// </summary>
    public ItemRemovedAction(ItemInstance item, bool inTransaction)
      : base(item, inTransaction)
    {
      if (!inTransaction)
        Description = string.Format(Resources.ItemRemovedAction_ItemRemovedAction_Удаление__0____1__, item.DisplayName ?? ItemType.DisplayName, item.Id);
      else
      {
        if (LoggingService.Enable)
          Description = string.Format(Resources.ItemRemovedAction_ItemRemovedAction_Удаление__0_, item);
      }
    }

    /// <summary>
    /// The roles are swapped. Redo removes the item, and undo recreates it from the snapshot.
    /// </summary>
    protected override void ExecuteCore(ExecutionContext context)
    {
      base.UnExecuteCore(context);
    }

    protected override void UnExecuteCore(ExecutionContext context)
    {
      base.ExecuteCore(context);
    }
  }
}
