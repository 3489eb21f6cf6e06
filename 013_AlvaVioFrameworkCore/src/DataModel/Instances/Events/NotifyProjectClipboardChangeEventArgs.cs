/*
 * Event data for a clipboard change in a project. It adds to the base change action an items
 * snapshot, the affected items, a count and the kind of clipboard action. ToString builds a log
 * line from the localized display value of the action, the text ActionManager makes of the items,
 * and the count.
 */
using System.Collections.Generic;
using AlvaVio.Framework.Core.Services.Project.Clipboard;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using SelbeLia.Resources.Localization;

namespace AlvaVio.Framework.Core.DataModel.Instances.Events
{
  public class NotifyProjectClipboardChangeEventArgs : NotifyProjectChangeEventArgs
  {
    public readonly ItemsSnapshot ItemsSnapsot;
    public readonly List<ItemInstance> Items;
    public readonly int Count;
    public readonly ClipboardActionType ActionType;

    public NotifyProjectClipboardChangeEventArgs(NotifyProjectChangeAction action,
                                                 ItemsSnapshot itemsSnapsot,
                                                 List<ItemInstance> items,
                                                 int count,
                                                 ClipboardActionType actionType) : base(action)
    {
      ItemsSnapsot = itemsSnapsot;
      Items = items;
      Count = count;
      ActionType = actionType;
    }

    public override string ToString()
    {
      return string.Format("{0} : {1} {2}", SelbeLiaLocalizedResourcesEnumConverter.GetDisplayValue(Action), ActionManager.GetElementsString(Items), Count);
    }
  }
}
