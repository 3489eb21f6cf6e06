/*
 * Immutable event data that pairs a notification kind with the multi-action it concerns. Both
 * values are fixed in the constructor and exposed through read-only properties.
 */
using System;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;

namespace AlvaVio.Framework.Core.Services.Project.UndoRedo
{
	public class NotifyActionEventEventArgs : EventArgs
	{
		private readonly NotifyActionEventType _eventType;
		private readonly IMultiAction _action;

		public NotifyActionEventEventArgs(NotifyActionEventType eventType, IMultiAction action)
		{
			this._eventType = eventType;
			this._action = action;
		}

		public IMultiAction Action
		{
			get
			{
				return this._action;
			}
		}

		public NotifyActionEventType EventType
		{
			get
			{
				return this._eventType;
			}
		}
	}
}
