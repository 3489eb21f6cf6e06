/*
 * Wraps a Transaction that may or may not exist. When the condition is false, no transaction is
 * created, and Commit, Rollback and Dispose do nothing. AccumulatingAction then returns a new
 * MultiActionStub on each call.
 */
using System;

namespace AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions
{
	public class ConditionalTransaction : IDisposable
	{
		private Transaction _transaction;
		private readonly bool _condition;

		public bool IsReal
		{
			get
			{
				return this._transaction != null;
			}
		}

		public IMultiAction AccumulatingAction
		{
			get
			{
				if (!this._condition)
					return (IMultiAction)new MultiActionStub();
				Transaction transaction = this._transaction;
				// With a true condition, this returns null once Dispose has cleared the
				// transaction.
				if (transaction == null)
					return (IMultiAction)null;
				return transaction.AccumulatingAction;
			}
		}

		public ConditionalTransaction(ActionManager actionManager, string name, bool condition)
		{
			this._condition = condition;
			if (!this._condition)
				return;
			// Only a true condition creates a transaction on the manager, which makes IsReal true.
			this._transaction = actionManager.CreateTransaction(name);
		}

		public void Commit()
		{
			Transaction transaction = this._transaction;
			if (transaction == null)
				return;
			transaction.Commit();
		}

		public void Rollback()
		{
			Transaction transaction = this._transaction;
			if (transaction == null)
				return;
			transaction.Rollback();
		}

		public void Dispose()
		{
			Transaction transaction = this._transaction;
			if (transaction != null)
				transaction.Dispose();
			// Clearing the field makes a second Dispose, and any later Commit or Rollback, do
			// nothing.
			this._transaction = (Transaction)null;
		}
	}
}
