/*
 * Turns project change notifications into undo records. The constructor subscribes to the
 * project's ProjectChanged event. Each notification is filtered first. Unless the manager is
 * executing an action, the notification is then wrapped in the matching action class and passed to
 * RecordAction. Every recorded action is told whether the manager has a recording transaction
 * open.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Action;
using System;

namespace AlvaVio.Framework.Core.Services.Project.UndoRedo
{
	internal class ProjectListener
	{
		private readonly ActionManager _manager;
		private readonly ProjectInstance _project;

		public ProjectListener(ActionManager manager, ProjectInstance project)
		{
			this._manager = manager;
			this._project = project;
			this._project.ProjectChanged += (NotifyProjectChangeEventHandler)((sender, args) => this.ProjectOnProjectChanged(sender, args));
		}

		private void ProjectOnProjectChanged(object sender, NotifyProjectChangeEventArgs args)
		{
			// Changes to properties whose type is marked NonSerialized are skipped before the
			// executing check, so they are never recorded and never throw.
			if (args.Action == NotifyProjectChangeAction.ItemPropertyChanged && ((NotifyProjectItemPropertyChangeEventArgs)args).Property.PropertyType.NonSerialized)
				return;
			// While the manager is executing an action, changes are never recorded. They throw
			// InvalidOperationException, naming the notification and the executing action, unless
			// AllowProjectChangeEventInAction is set; in that case they are silently dropped.
			if (this._manager.ActionIsExecuting)
			{
				if (!this._manager.AllowProjectChangeEventInAction)
					throw new InvalidOperationException(string.Format("Изменение проекта во время выполнения отката. Уведомление : {0}, Выполняемое действие : {1}", (object)args, (object)this._manager.ExecutingAction));
			}
			else
			{
				// Each case casts args to the event-args class that matches its Action value. Any
				// Action value not listed here is ignored.
				switch (args.Action)
				{
				case NotifyProjectChangeAction.ItemPropertyChanged:
					NotifyProjectItemPropertyChangeEventArgs changeEventArgs1 = (NotifyProjectItemPropertyChangeEventArgs)args;
					// The property and its value before the change go into the action. The last
					// argument is true only when RecordingTransaction is non-null.
					this._manager.RecordAction((IAction)new ItemPropertyChangeAction(changeEventArgs1.Property, changeEventArgs1.OldValue, this._manager.RecordingTransaction != null));
					break;
				case NotifyProjectChangeAction.ItemAdded:
					NotifyProjectItemChangeEventArgs changeEventArgs2 = (NotifyProjectItemChangeEventArgs)args;
					this._manager.RecordAction((IAction)new ItemAddedAction(changeEventArgs2.Item, this._manager.RecordingTransaction != null));
					break;
				case NotifyProjectChangeAction.ItemRemoved:
					NotifyProjectItemChangeEventArgs changeEventArgs3 = (NotifyProjectItemChangeEventArgs)args;
					this._manager.RecordAction((IAction)new ItemRemovedAction(changeEventArgs3.Item, this._manager.RecordingTransaction != null));
					break;
				case NotifyProjectChangeAction.LinkAdded:
					NotifyProjectLinkChangeEventArgs changeEventArgs4 = (NotifyProjectLinkChangeEventArgs)args;
					// Link actions store the link type together with both endpoints, source and
					// target.
					this._manager.RecordAction((IAction)new LinkAddedAction(changeEventArgs4.LinkType, changeEventArgs4.Source, changeEventArgs4.Target, this._manager.RecordingTransaction != null));
					break;
				case NotifyProjectChangeAction.LinkRemoved:
					NotifyProjectLinkChangeEventArgs changeEventArgs5 = (NotifyProjectLinkChangeEventArgs)args;
					this._manager.RecordAction((IAction)new LinkRemovedAction(changeEventArgs5.LinkType, changeEventArgs5.Source, changeEventArgs5.Target, this._manager.RecordingTransaction != null));
					break;
				case NotifyProjectChangeAction.ItemTypeChanged:
					NotifyProjectItemTypeChangeEventArgs changeEventArgs6 = (NotifyProjectItemTypeChangeEventArgs)args;
					this._manager.RecordAction((IAction)new ItemTypeChangeAction(changeEventArgs6.Item, changeEventArgs6.OldItemType, this._manager.RecordingTransaction != null));
					break;
				}
			}
		}
	}
}
