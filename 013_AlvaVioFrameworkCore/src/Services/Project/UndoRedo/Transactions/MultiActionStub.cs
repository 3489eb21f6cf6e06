/*
 * Implements IMultiAction with an object whose Count is 0 and whose every other member throws
 * NotImplementedException. This includes execution, merging, description, indexing, list editing
 * and both enumerators. Any caller that goes past Count gets an exception.
 */
using System.Collections.Generic;

namespace AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions
{
  /// <summary>
  /// Заглушка для избежания дубликатов кода для операций undo и redo которые следует выполнить в обратном порядке.
  /// </summary>
  public class MultiActionStub
    : IMultiAction
  {
    #region IAction Members

    /// <summary>
    /// Executing or undoing it throws at once.
    /// </summary>
    public void Execute(ExecutionContext context)
    {
      throw new global::System.NotImplementedException();
    }

    public void UnExecute(ExecutionContext context)
    {
      throw new global::System.NotImplementedException();
    }

    public bool TryToMerge(ExecutionContext context, IAction followingAction)
    {
      throw new global::System.NotImplementedException();
    }

    /// <summary>
    /// Reading Description throws, so Transaction.ToString would throw if this were its
    /// accumulating action.
    /// </summary>
    public string Description
    {
      get
      {
        throw new global::System.NotImplementedException();
      }
      set
      {
        throw new global::System.NotImplementedException();
      }
    }

    #endregion

    #region IMultiAction Members

    public IAction this[int index]
    {
      get
      {
        throw new global::System.NotImplementedException();
      }
      set
      {
        throw new global::System.NotImplementedException();
      }
    }

    /// <summary>
    /// Because MultiAction routes every IMultiAction child to FillList, a MultiAction holding this
    /// object throws when SetRootDescription or FillList reaches it.
    /// </summary>
    public void FillList(List<IAction> list)
    {
      throw new global::System.NotImplementedException();
    }

    public bool DescriptionAssigned
    {
      get
      {
        throw new global::System.NotImplementedException();
      }
    }

    public void ClearDescriptions()
    {
      throw new global::System.NotImplementedException();
    }

    public long FirstTransId
    {
      get
      {
        throw new global::System.NotImplementedException();
      }
      set
      {
        throw new global::System.NotImplementedException();
      }
    }

    #endregion

    #region IList<IAction> Members

    public int IndexOf(IAction action)
    {
      throw new global::System.NotImplementedException();
    }

    public void Insert(int index, IAction action)
    {
      throw new global::System.NotImplementedException();
    }

    public void RemoveAt(int index)
    {
      throw new global::System.NotImplementedException();
    }

    public void Add(IAction action)
    {
      throw new global::System.NotImplementedException();
    }

    public void Clear()
    {
      throw new global::System.NotImplementedException();
    }

    public bool Contains(IAction action)
    {
      throw new global::System.NotImplementedException();
    }

    public void CopyTo(IAction[] array, int arrayIndex)
    {
      throw new global::System.NotImplementedException();
    }

    /// <summary>
    /// Count is 0, so checks like Rollback's Count &gt; 0 treat it as empty and skip reading
    /// anything else.
    /// </summary>
    public int Count
    {
      get
      {
        return 0;
      }
    }

    public bool IsReadOnly
    {
      get
      {
        throw new global::System.NotImplementedException();
      }
    }

    public bool Remove(IAction action)
    {
      throw new global::System.NotImplementedException();
    }


    /// <summary>
    /// A foreach over it throws on the first GetEnumerator call, so loops like MultiAction.Execute
    /// fail immediately.
    /// </summary>
    public IEnumerator<IAction> GetEnumerator()
    {
      throw new global::System.NotImplementedException();
    }

    #endregion

    #region IEnumerable Members

    global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator()
    {
      throw new global::System.NotImplementedException();
    }

    #endregion

    /// <summary>
    /// Unlike MultiAction, which reports false when empty, this throws on both get and set.
    /// </summary>
    public bool AllowToMergeWithPrevious
    {
      get
      {
        throw new global::System.NotImplementedException();
      }
      set
      {
        throw new global::System.NotImplementedException();
      }
    }

    /// <summary>
    /// Flattening it throws as well.
    /// </summary>
    public void SetRootDescription()
    {
      throw new global::System.NotImplementedException();
    }
  }
}
