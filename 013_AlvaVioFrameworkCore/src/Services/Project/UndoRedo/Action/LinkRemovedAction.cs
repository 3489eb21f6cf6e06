/*
 * Records a link removal by reusing LinkAddedAction's stored ids and link type with the directions
 * swapped. Execute deletes the link and unexecute adds it back.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.System;

namespace AlvaVio.Framework.Core.Services.Project.UndoRedo.Action
{
  public class LinkRemovedAction : LinkAddedAction
  {
    public LinkRemovedAction(LinkType linkType, ItemInstance source, ItemInstance target, bool inTransaction)
      : base(linkType, source, target, inTransaction)
    {
      // Same condition as in the base constructor, so Description is set exactly when the base set
      // it, and the prefix is added only then.
      if (!inTransaction || LoggingService.Enable)
        Description = "Разрыв - " + Description;
    }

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
