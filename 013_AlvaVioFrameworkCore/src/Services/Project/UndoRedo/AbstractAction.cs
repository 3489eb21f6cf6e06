namespace AlvaVio.Framework.Core.Services.Project.UndoRedo
{
	/// <summary>
	/// Базовый класс действия истории: выполнение (redo) и откат (undo) изменения проекта
	/// </summary>
	public abstract class AbstractAction : IAction
	{
		public string Description { get; set; }

		public bool AllowToMergeWithPrevious { get; set; }

		public void Execute(ExecutionContext context)
		{
			ExecuteCore(context);
		}

		public void UnExecute(ExecutionContext context)
		{
			UnExecuteCore(context);
		}

		protected abstract void ExecuteCore(ExecutionContext context);

		protected abstract void UnExecuteCore(ExecutionContext context);

		/// <summary>
		/// Поглощение следующего действия; по умолчанию действия не объединяются
		/// </summary>
		public virtual bool TryToMerge(ExecutionContext context, IAction followingAction)
		{
			return false;
		}

		public void ClearDescriptions()
		{
			Description = null;
		}

		public override string ToString()
		{
			return Description;
		}
	}
}
