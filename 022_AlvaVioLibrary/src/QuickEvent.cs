/*
 * Keeps an array of handler objects and calls OnQuickEvent on each one, passing the source, this
 * event and an argument. Add and Remove never change the array in place: they build a new one
 * under the lock and swap the reference. Fire can then take a snapshot under the lock and loop
 * without holding it, so changes made during a call affect only later calls. The shorter Fire
 * overloads use the source, rethrow flag and argument given to the constructor.
 */
using System;

namespace AlvaVio.Library
{
	public class QuickEvent<SourceType, ArgType>
	{
		protected IQuickEventHandler<SourceType, ArgType>[] _handlers = new IQuickEventHandler<SourceType, ArgType>[0];
		protected readonly SourceType _source;
		protected readonly bool _rethrowException;

		protected readonly ArgType _arg;
		protected readonly object _handlersSynchObj = new Object();

		public QuickEvent(SourceType source, bool rethrowException, ArgType arg)
		{
			_source = source;
			_rethrowException = rethrowException;
			_arg = arg;
		}

		public QuickEvent(SourceType source, bool rethrowException)
		{
			_source = source;
			_rethrowException = rethrowException;
		}

		public QuickEvent()
		{
			_rethrowException = false;
		}

		public virtual QuickEvent<SourceType, ArgType> Add(IQuickEventHandler<SourceType, ArgType> handler)
		{
			lock (_handlersSynchObj)
			{
				IQuickEventHandler<SourceType, ArgType>[] newHandlers = new IQuickEventHandler<SourceType, ArgType>[_handlers.Length + 1];
				Array.Copy(_handlers, newHandlers, _handlers.Length);
				_handlers = newHandlers;
				// Duplicates are allowed, so a handler added twice is called twice.
				_handlers[_handlers.Length - 1] = handler;
			}
			return this;
		}

		public virtual QuickEvent<SourceType, ArgType> Remove(IQuickEventHandler<SourceType, ArgType> handler)
		{
			lock (_handlersSynchObj)
			{
				// Only the first matching entry is removed, and an unknown handler leaves the
				// array unchanged.
				int handlerIndex = Array.IndexOf(_handlers, handler);
				if (handlerIndex == -1) return this;

				IQuickEventHandler<SourceType, ArgType>[] newHandlers = new IQuickEventHandler<SourceType, ArgType>[_handlers.Length - 1];
				Array.Copy(_handlers, newHandlers, handlerIndex);
				Array.Copy(_handlers, handlerIndex + 1, newHandlers, handlerIndex, _handlers.Length - handlerIndex - 1);
				_handlers = newHandlers;
			}
			return this;
		}

		public void Fire(SourceType source, bool rethrowException, ArgType arg)
		{
			IQuickEventHandler<SourceType, ArgType>[] handlersCopy;
			lock (_handlersSynchObj)
			{
				handlersCopy = _handlers;
			}
			foreach (IQuickEventHandler<SourceType, ArgType> handler in handlersCopy)
				try
				{
					handler.OnQuickEvent(source, this, arg);
				}
				catch (Exception ex)
				{
					// A rethrown exception ends the loop, so later handlers are not called.
					// Otherwise the error is logged and the next handler runs.
					if (rethrowException)
					{
						TimedTrace.WriteException(false, ex);
						throw;
					}
					else
						TimedTrace.WriteException(true, ex);
				}
		}

		public void Fire(ArgType arg)
		{
			Fire(_source, _rethrowException, arg);
		}

		public void Fire()
		{
			Fire(_source, _rethrowException, _arg);
		}
	}
}
