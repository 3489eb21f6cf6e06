using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;

namespace AlvaVio.Framework.Core.Services.Project.UndoRedo.History
{
  /// <summary>
  /// A state in the undo history. PreviousAction leads from PreviousNode to this state, and
  /// NextAction leads to NextNode.
  /// </summary>
  public class SimpleHistoryNode
  {
    /// <summary>
    /// Links backward only. NextAction and NextNode stay null until they are set.
    /// </summary>
    public SimpleHistoryNode(IMultiAction lastExistingAction, SimpleHistoryNode lastExistingState)
    {
      PreviousAction = lastExistingAction;
      PreviousNode = lastExistingState;
    }
    public SimpleHistoryNode()
    {
    }

    public IMultiAction PreviousAction { get; set; }

    /// <summary>
    /// Действия произведенныйе после этого состояния
    /// </summary>
    public IMultiAction NextAction { get; set; }

    /// <summary>
    /// Состояние до операции
    /// </summary>

    public SimpleHistoryNode PreviousNode { get; set; }

    /// <summary>
    /// Состояния созданные после этого состояния
    /// </summary>
    public SimpleHistoryNode NextNode { get; set; }
  }
}
