/*
 * Merges edits into one undo record. BeginUndoIfNeed opens the record only on its first call and
 * returns this for chaining. Dispose closes the record once under the operation name and does
 * nothing if it was never begun.
 */
using System;

namespace SelbeLia.Hlp
{
	/// <summary>
	/// Объединяет операции в журнале Undo\Redo
	/// </summary>
	public class UndoRedoMerger : IDisposable
	{
		private readonly IProjectHlp _project;
		private readonly string _operation;
		private bool _undoStarted;


		public bool UndoStarted { get { return _undoStarted; } }

		public UndoRedoMerger(IProjectHlp project, string operation)
		{
			_project = project;
			_operation = operation;
		}

		public UndoRedoMerger BeginUndoIfNeed()
		{
			if (!_undoStarted)
			{
				_undoStarted = true;
				_project.BeginUndoRecord();
			}
			return this;
		}

		public void Dispose()
		{
			if (_undoStarted)
			{
				_project.EndUndoRecord(_operation);
				// The reset lets the same merger open a new record if it is begun and disposed
				// again.
				_undoStarted = false;
			}
		}
	}
}
