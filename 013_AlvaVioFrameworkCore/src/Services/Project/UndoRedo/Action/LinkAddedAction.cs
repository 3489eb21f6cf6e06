/*
 * Records a link of a given LinkType from a source item to a target item. It stores only the two
 * ids, so the items are resolved from the project each time the action runs. Execute adds the link
 * and unexecute deletes it. LinkRemovedAction inherits this with the directions swapped.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.System;

namespace AlvaVio.Framework.Core.Services.Project.UndoRedo.Action
{
  public class LinkAddedAction : AbstractAction
  {
    public readonly long SourceId;
    public readonly long TargetId;
    public readonly LinkType LinkType;

    public LinkAddedAction(LinkType linkType, ItemInstance source, ItemInstance target, bool inTransaction)
    {
      SourceId = source.Id;
      TargetId = target.Id;
      LinkType = linkType;
      // The description is built only outside a transaction or when logging is on. Otherwise it
      // stays empty and ToString falls back to ids.
      if (!inTransaction || LoggingService.Enable)
        Description = string.Format("'{0}' {1} '{2}'", source, LinkType.DisplayName, target);
    }

    protected override void ExecuteCore(ExecutionContext context)
    {
      // Lookup by id means the action applies to whichever instance currently holds that id, such
      // as one re-created by ItemAddedAction with its recorded id.
      var source = context.Project.ItemById(SourceId, RequestMode.NoRequest);
      var target = context.Project.ItemById(TargetId, RequestMode.NoRequest);
      context.Project.AddLink(LinkType, source, target, true, false, null, null, null, null, false);
    }

    protected override void UnExecuteCore(ExecutionContext context)
    {
      var source = context.Project.ItemById(SourceId, RequestMode.NoRequest);
      var target = context.Project.ItemById(TargetId, RequestMode.NoRequest);
      context.Project.DeleteLink(LinkType, source, target, true);
    }

    public override string ToString()
    {
      // Fallback text, e.g. "LinkAddedAction: 5 Contains 9" when no description was set.
      return !string.IsNullOrEmpty(Description)? base.ToString(): string.Format("{0}: {1} {2} {3}", GetType().Name, SourceId, LinkType.DisplayName, TargetId);
    }
  }
}
