/*
 * Extension method that lets callers write actionManager.CreateTransactionIf(condition, name) to
 * get a ConditionalTransaction.
 */
namespace AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions
{
	public static class ConditionalTransactionHelper
	{
		public static ConditionalTransaction CreateTransactionIf(this ActionManager actionManager, bool condition, string name)
		{
			return new ConditionalTransaction(actionManager, name, condition);
		}
	}
}
