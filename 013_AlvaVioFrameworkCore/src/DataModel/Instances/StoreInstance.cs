/*
 * Holds one project instance for the store and relays its events. Attaching a project subscribes
 * to its ProjectEvent and ProjectChanged and re-raises them with the store as sender. Each
 * assignment of the project tells StoreEvent listeners that the old project was detached and the
 * new one attached. StoreService comes from the instance's own services.
 */
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.DataModel.Instances.Events;

namespace AlvaVio.Framework.Core.DataModel.Instances
{
	public class StoreInstance : InstanceBase
	{
		private ProjectInstance _projectInstance;

		public event NotifyStoreEventHandler StoreEvent;
		public event NotifyProjectEventHandler ProjectEvent;
		public event NotifyProjectChangeEventHandler ProjectChanged;

		public ProjectInstance ProjectInstance
		{
			get { return _projectInstance; }
			set
			{
				// Null over null does nothing. Assigning the same non-null project again still
				// detaches and reattaches it and raises both notifications.
				if (_projectInstance == null && value == null) return;

				if (_projectInstance != null)
				{
					_projectInstance.ProjectEvent -= _projectInstance_ProjectEvent;
					_projectInstance.ProjectChanged -= ProjectInstanceOnProjectChanged;
					// ProjectDetached fires while the field still points at the old project, so
					// listeners can still read it.
					InvokeStoreEvent(new NotifyStoreEventEventArgs(NotifyStoreAction.ProjectDetached));
				}

				_projectInstance = value;

				if (_projectInstance != null)
				{
					// The project gets its back-reference to this store before anyone hears
					// ProjectAttached.
					_projectInstance.StoreInstance = this;
					_projectInstance.ProjectEvent += _projectInstance_ProjectEvent;
					_projectInstance.ProjectChanged += ProjectInstanceOnProjectChanged;
					InvokeStoreEvent(new NotifyStoreEventEventArgs(NotifyStoreAction.ProjectAttached));
				}
				else
				{
					// AfterProjectDetached fires only when the project is cleared to null, not
					// when one project replaces another.
					InvokeStoreEvent(new NotifyStoreEventEventArgs(NotifyStoreAction.AfterProjectDetached));
				}
			}
		}

		public StoreService StoreService
		{
			get { return GetService<StoreService>(); }
		}

		#region Event Handlers

		private void ProjectInstanceOnProjectChanged(object sender, NotifyProjectChangeEventArgs e)
		{
			InvokeProjectChanged(e);
		}
		private void _projectInstance_ProjectEvent(object sender, NotifyProjectEventEventArgs e)
		{
			InvokeProjectEvent(e);
		}

		private void InvokeProjectChanged(NotifyProjectChangeEventArgs e)
		{
			// Copying the delegate first keeps the null check and the call consistent if a
			// subscriber leaves in between.
			var del = ProjectChanged;
			if (del != null) del(this, e);
		}

		private void InvokeProjectEvent(NotifyProjectEventEventArgs e)
		{
			var del = ProjectEvent;
			if (del != null) del(this, e);
		}

		private void InvokeStoreEvent(NotifyStoreEventEventArgs e)
		{
			var del = StoreEvent;
			if (del != null) del(this, e);
		}
		
		#endregion

		#region Overrides of InstanceBase

		public override void RegisterMethod()
		{
		}

		public override void UnregisterMethod()
		{
		}

		public override void Dispose()
		{
			base.Dispose();
		}

		#endregion
	}
}
