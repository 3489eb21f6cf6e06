/*
 * Groups several IAction steps into one undoable unit that is itself the list of those steps.
 * Execute runs the steps in order and UnExecute runs them in reverse. Merge checks and the merge
 * flag are forwarded to the last step only. SetRootDescription flattens nested multi-actions into
 * one level and clears the inner steps' descriptions.
 */
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.Services.System;

namespace AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions
{
  [DebuggerDisplay("{ToString()}")]
  public class MultiAction : List<IAction>, IMultiAction

  {
    #region IMultiAction Members

    private string _description;

    /// <summary>
    /// When true, Description returns this object's own text even when there is exactly one child.
    /// </summary>
    internal bool OverrideName;

    public bool AllowToMergeWithPrevious
    {
      get 
      {
        // An empty list reports false here, and the setter does nothing on an empty list.
        var last = this.LastOrDefault();
        if (last != null && last.AllowToMergeWithPrevious)
          return true;
        return false;
      }
      set
      {
        var last = this.LastOrDefault();
        if (last != null)
          last.AllowToMergeWithPrevious = value;
      }
    }

    /// <summary>
    /// Copying the child's description and setting OverrideName keeps the text after child
    /// descriptions are cleared.
    /// </summary>
    public MultiAction(IAction action)
    {
      this._description = action.Description;
      OverrideName = true;
      Add(action);
    }

    public MultiAction() { }

    public void SetRootDescription()
    {
      // The current text, possibly taken from a single child, is saved before the children's
      // descriptions are cleared below.
      if (!OverrideName)
      {
        _description = this.Description;
        OverrideName = true;
      }

      // A copy is iterated because this list is cleared and refilled in the loop. For example, [A,
      // M(B, M2(C))] becomes [A, B, C].
      var list = new List<IAction>(this);
      Clear();

      foreach (var action in list)
      {
        var info = action as IMultiAction;
        if (info != null)
          info.FillList(this);
        else
        {
           action.ClearDescriptions();
          Add(action);
        }
      }
    }

    /// <summary>
    /// Appends leaf actions depth-first to list, clearing each leaf's descriptions; nested
    /// multi-actions are expanded rather than added.
    /// </summary>
    public void FillList(List<IAction> list)
    {
      foreach (var action in this)
      {
        var info = action as IMultiAction;
        if (info != null)
        {
          info.FillList(list);
        }
        else
        {
          action.ClearDescriptions();
          list.Add(action);
        }
      }
    }


    public bool DescriptionAssigned
    {
      get
      {
        // An empty list returns false. A plain first action returns true even if its description
        // is empty; a nested first multi-action is asked recursively.
        if (OverrideName)
          return true;
        if (this.Count == 0)
          return false;
        var second = this[0] as IMultiAction;
        return second == null || second.DescriptionAssigned;
      }
    }

    public void ClearDescriptions()
    {
      _description = null;
      foreach (var action in this)
      {
        action.ClearDescriptions();
      }
    }

    public long FirstTransId
    {
      get;
      set;
    }
    #endregion

    #region IAction Members

    public void Execute(ExecutionContext context)
    {
      foreach (var action in this)
      {
        if (LoggingService.Enable)
          LoggingService.Log("\t redo : " + action);
        action.Execute(context);
      }
    }

    public void UnExecute(ExecutionContext context)
    {
      // Reversing a copy makes undo run last-to-first while leaving the stored order unchanged.
      var list = new List<IAction>(this);
      list.Reverse();
      foreach (var action in list)
      {
        if (LoggingService.Enable)
          LoggingService.Log("\t undo : " + action);
        action.UnExecute(context);
      }
    }

    public bool TryToMerge(ExecutionContext context, IAction FollowingAction)
    {
      var last = this.LastOrDefault();
      return last != null && last.TryToMerge(context, FollowingAction);
    }

    public string Description
    {
      get
      {
        // One child "X" with no override gives "X"; two children give the own field, which may be
        // null.
        if (!OverrideName && this.Count == 1 && !string.IsNullOrEmpty(this[0].Description))
          return this[0].Description;
        return _description;
      }
      set
      {
        _description = value;
      }
    }
    public override string ToString()
    {
      return string.Format("{0} (TransId={1} Count={2})", Description, FirstTransId, Count);
    }
    #endregion
  }
}
