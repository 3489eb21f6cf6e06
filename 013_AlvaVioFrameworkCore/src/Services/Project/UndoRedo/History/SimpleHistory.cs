using System;
using System.Collections;
using System.Collections.Generic;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;

namespace AlvaVio.Framework.Core.Services.Project.UndoRedo.History
{
  /// <summary>
  /// Линейная история действий: цепочка состояний, между которыми стоят действия.
  /// Новое действие отбрасывает действия, отмененные до него.
  /// </summary>
  public class SimpleHistory : IActionHistory
  {
    private SimpleHistoryNode _head = new SimpleHistoryNode();
    private SimpleHistoryNode _current;
    private int _count;

    public SimpleHistory()
    {
      _current = _head;
      HistoryMaxSize = int.MaxValue;
    }

    public event EventHandler CollectionChanged;

    public event EventHandler CurrentStateChanged;

    public ExecutionContext Context { get; set; }

    public int HistoryMaxSize { get; set; }

    public bool HistoryOverloaded { get; private set; }

    public IMultiAction ExecutingAction { get; private set; }

    /// <summary>
    /// Добавляет действие после текущего состояния. Последнее действие может поглотить новое (TryToMerge).
    /// </summary>
    public bool AppendAction(IMultiAction newAction)
    {
      if (_current.PreviousAction != null && _current.NextAction == null && newAction.AllowToMergeWithPrevious
          && _current.PreviousAction.TryToMerge(Context, newAction))
      {
        RaiseChanged();
        return false;
      }

      _current.NextAction = newAction;
      _current.NextNode = new SimpleHistoryNode(newAction, _current);
      _current = _current.NextNode;
      _count = CountUndoable();
      // The oldest actions are dropped once the history is larger than allowed.
      while (_count > HistoryMaxSize)
      {
        _head = _head.NextNode;
        _head.PreviousAction = null;
        _head.PreviousNode = null;
        _count--;
        HistoryOverloaded = true;
      }
      RaiseChanged();
      return true;
    }

    public void Clear()
    {
      _head = new SimpleHistoryNode();
      _current = _head;
      _count = 0;
      HistoryOverloaded = false;
      RaiseChanged();
    }

    /// <summary>
    /// Текущее состояние становится началом истории
    /// </summary>
    public void SaveCheckpoint()
    {
      _head = _current;
      _head.PreviousAction = null;
      _head.PreviousNode = null;
      _count = 0;
      RaiseChanged();
    }

    public IMultiAction MoveBack(out bool success)
    {
      success = false;
      if (!CanMoveBack)
        return null;
      var action = _current.PreviousAction;
      ExecutingAction = action;
      try
      {
        action.UnExecute(Context);
      }
      finally
      {
        ExecutingAction = null;
      }
      _current = _current.PreviousNode;
      _count--;
      success = true;
      RaiseChanged();
      return action;
    }

    public IMultiAction MoveForward(out bool success)
    {
      success = false;
      if (!CanMoveForward)
        return null;
      var action = _current.NextAction;
      ExecutingAction = action;
      try
      {
        action.Execute(Context);
      }
      finally
      {
        ExecutingAction = null;
      }
      _current = _current.NextNode;
      _count++;
      success = true;
      RaiseChanged();
      return action;
    }

    public bool CanMoveBack
    {
      get { return _current.PreviousAction != null && _current.PreviousNode != null; }
    }

    public bool CanMoveForward
    {
      get { return _current.NextAction != null && _current.NextNode != null; }
    }

    public IMultiAction NextUndoAction
    {
      get { return CanMoveBack ? _current.PreviousAction : null; }
    }

    public IMultiAction NextRedoAction
    {
      get { return CanMoveForward ? _current.NextAction : null; }
    }

    public IEnumerable<IMultiAction> EnumUndoableActions()
    {
      for (var node = _current; node.PreviousNode != null; node = node.PreviousNode)
        yield return node.PreviousAction;
    }

    public IEnumerable<IMultiAction> EnumRedoableActions()
    {
      for (var node = _current; node.NextNode != null; node = node.NextNode)
        yield return node.NextAction;
    }

    public IEnumerator<IMultiAction> GetEnumerator()
    {
      for (var node = _head; node.NextNode != null; node = node.NextNode)
        yield return node.NextAction;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    private int CountUndoable()
    {
      var count = 0;
      for (var node = _current; node.PreviousNode != null; node = node.PreviousNode)
        count++;
      return count;
    }

    private void RaiseChanged()
    {
      CollectionChanged?.Invoke(this, EventArgs.Empty);
      CurrentStateChanged?.Invoke(this, EventArgs.Empty);
    }
  }
}
