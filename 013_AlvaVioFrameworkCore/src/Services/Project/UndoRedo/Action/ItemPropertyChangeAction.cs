using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;

namespace AlvaVio.Framework.Core.Services.Project.UndoRedo.Action
{
  /// <summary>
  /// Изменение значения свойства элемента
  /// </summary>
  public class ItemPropertyChangeAction : AbstractAction
  {
    public readonly long ItemId;
    public readonly PropertyType PropertyType;
    public readonly object OldValue;
    public object NewValue { get; private set; }

    public ItemPropertyChangeAction(PropertyInstance property, object oldValue, bool inTransaction)
    {
      ItemId = property.Item.Id;
      PropertyType = property.PropertyType;
      OldValue = oldValue;
      NewValue = property.Value;
      if (!inTransaction || LoggingService.Enable)
        Description = string.Format("{0}. {1} = {2}, Предыдущее={3}", property.Item, PropertyType.DisplayName, NewValue, OldValue);
    }

    protected override void ExecuteCore(ExecutionContext context)
    {
      SetValue(context, NewValue);
    }

    protected override void UnExecuteCore(ExecutionContext context)
    {
      SetValue(context, OldValue);
    }

    private void SetValue(ExecutionContext context, object value)
    {
      var item = context.Project.ItemById(ItemId, RequestMode.WaitRequest);
      var property = item.FindProperty(PropertyType, false);
      item.SetPropertyInternal(PropertyType, value, property != null ? property.ValueVersion + 1 : 0, false, false);
    }

    /// <summary>
    /// Следующее изменение того же свойства, разрешившее объединение, поглощается этим действием
    /// </summary>
    public override bool TryToMerge(ExecutionContext context, IAction followingAction)
    {
      var multi = followingAction as IMultiAction;
      var following = (multi != null && multi.Count == 1 ? multi[0] : followingAction) as ItemPropertyChangeAction;
      if (following == null || !following.AllowToMergeWithPrevious || following.ItemId != ItemId || following.PropertyType != PropertyType)
        return false;
      NewValue = following.NewValue;
      return true;
    }

    public override string ToString()
    {
      return !string.IsNullOrEmpty(Description) ? base.ToString() : string.Format("{0}: {1} {2}", GetType().Name, ItemId, PropertyType.DisplayName);
    }
  }
}
