/*
 * Holds a project, a set of flags and two one-shot callbacks for one action run. Each Invoke
 * method raises its event with the success result and then clears every subscriber, so a handler
 * runs at most once per subscription.
 */
using System;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.Core.Services.Project.UndoRedo
{
	public class ExecutionContext : IDisposable
	{
		private ProjectInstance _project;

		public ExecutionContextFlags Flags;

		public event ExecutionContextEvent ActionDone;

		public event ExecutionContextEvent AfterActionDone;

		public void Init()
		{
			Flags = ExecutionContextFlags.None;
		}

		internal void InvokeActionDone(bool success)
		{
			ExecutionContextEvent actionDone = this.ActionDone;
			if (actionDone != null)
			{
				actionDone(this, success);
			}
			// Clearing comes after the call, so a handler that subscribes again while the event is
			// being raised is also dropped.
			this.ActionDone = null;
		}

		internal void InvokeAfterActionDone(bool success)
		{
			ExecutionContextEvent afterActionDone = this.AfterActionDone;
			if (afterActionDone != null)
			{
				afterActionDone(this, success);
			}
			this.AfterActionDone = null;
		}

		public ExecutionContext(ProjectInstance project)
		{
			this._project = project;
		}

		public ProjectInstance Project
		{
			get
			{
				return this._project;
			}
		}

		public void Dispose()
		{
			// After Dispose, Project returns null and both handler lists are empty.
			this._project = (ProjectInstance)null;
			this.ActionDone = (ExecutionContextEvent)null;
			this.AfterActionDone = (ExecutionContextEvent)null;
		}
	}
}
