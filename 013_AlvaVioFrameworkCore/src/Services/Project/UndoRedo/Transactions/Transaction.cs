/*
 * A scope that collects actions into a MultiAction while it is open with an ActionManager. It ends
 * by committing or rolling back through that manager. The constructor registers it with
 * OpenTransaction. Commit, Rollback and Dispose act only while IsActive, so each takes effect at
 * most once, and a using block rolls back whatever was not committed. Name reads and writes the
 * accumulating action's description.
 */
using System;
using AlvaVio.Library;

namespace AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions
{
  public class Transaction : ITransaction
  {
    protected IMultiAction accumulatingAction;
    private ActionManager _actionManager;
    private readonly TransactionOptions _options;

    protected Transaction(ActionManager actionManager, string name)
      : this(actionManager, name, TransactionOptions.None)
    {
    }

    protected Transaction(ActionManager actionManager, string name, TransactionOptions options)
    {
      _options = options;
      _actionManager = actionManager;
      // A name is applied only when the manager reports no description assigned for the recording
      // transaction, so an already named one keeps its text.
      var accum = new MultiAction();
      // InsertToHistory makes an undo step of its own, so it keeps its name inside a named transaction.
      if (!string.IsNullOrEmpty(name) && (!actionManager.RecordingTransDescriptionAssigned || (options & TransactionOptions.InsertToHistory) != 0))
      {
        accum.Description = name;
        // OverrideName makes MultiAction.Description return this name even when there is a single
        // child.
        if ((options & TransactionOptions.OverrideName) != 0)
          accum.OverrideName = true;
      }
      accumulatingAction = accum;
      // TopTransaction first commits any transaction still open on the manager. A failed commit is
      // only traced, and the leftover transaction is reported in either case.
      if ((options & TransactionOptions.TopTransaction) != 0)
      {
        // Закрываем открытую транзакцию
        var opend = actionManager.RecordingTransaction;
        if (opend != null)
        {
          // A failing cast or commit is caught here and traced, so construction continues.
          try
          {
            ((Transaction) opend).Commit();
          }
          catch (Exception ex)
          {
            TimedTrace.WriteException(ex);
          }
          TimedTrace.WriteTimedAndShow("!Незавершенная транзакция : {0}", opend);
        }
      }

      // Registration comes last, after the accumulating action is ready and any leftover
      // transaction is closed.
      actionManager.OpenTransaction(this);
    }

    /// <summary>
    /// Создание транзакции с параметрами заданными по умолчанию.
    /// <see cref="Transaction(ActionManager, string, TransactionOptions)"/>
    /// </summary>
    /// <param name="actionManager">менеджер транзакций</param>
    /// <param name="name">имя транзакции</param>
    /// <returns>новая транзакция</returns>
    public static Transaction Create(ActionManager actionManager, string name)
    {
      return new Transaction(actionManager, name);
    }

    /// <summary>
    /// Создает новую транзакцию и обозначает ее как текущую.
    /// <see cref="ITransaction"/>
    /// </summary>
    public static Transaction Create(ActionManager actionManager, string name, TransactionOptions options)
    {
      return new Transaction(actionManager, name, options);
    }

    public bool Aborted
    {
      get;
      set;
    }

    public bool Commited
    {
      get;
      set;
    }

    public bool IsActive
    {
      get {return !Aborted && !Commited;}
    }

    public TransactionOptions Options
    {
      get { return _options; }
    }

    public ActionManager ActionManager
    {
      get
      {
        return _actionManager;
      }
    }

    public IMultiAction AccumulatingAction
    {
      get { return accumulatingAction; }
    }

    public void Commit(string name)
    {
      // A name given at commit is ignored when the manager already has a description for the
      // recording transaction.
      if (!string.IsNullOrEmpty(name) && !_actionManager.RecordingTransDescriptionAssigned)
        Name = name;
      Commit();
    }

    public virtual void Commit()
    {
      if (ActionManager != null && IsActive)
      {
        // The manager is told to keep the recorded actions unless DisableRecordActions is set.
        ActionManager.CommitTransaction((_options & TransactionOptions.DisableRecordActions) == 0);
        // Commited is set only after the manager call returns. If CommitTransaction throws, the
        // transaction stays active and Dispose will roll it back.
        Commited = true;
      }
    }

    public virtual void Rollback()
    {
      if (ActionManager != null && IsActive)
      {
        // The stack trace is written only when at least one action was accumulated.
        if (AccumulatingAction != null && AccumulatingAction.Count > 0)
          TimedTrace.WriteTimedWithStack("!Rollback : {0}", this);
        ActionManager.RollBackTransaction();
        Aborted = true;
      }
    }


    public string Name
    {
      get
      {
        return accumulatingAction.Description;
      }

      // The cast throws InvalidCastException if the accumulating action is some other
      // IMultiAction.
      set
      {
        ((MultiAction) accumulatingAction).Description = value;
      }
    }

    #region IDisposable Members

    public virtual void Dispose()
    {
      // After a commit or rollback, Dispose does nothing.
      if (!Aborted && !Commited)
      {
        Rollback();
      }
    }

    #endregion

    public override string ToString()
    {
      // Prints the accumulating action's description, or "(null)" when there is none.
      return AccumulatingAction != null ? AccumulatingAction.Description : "(null)";
    }
  }
}
