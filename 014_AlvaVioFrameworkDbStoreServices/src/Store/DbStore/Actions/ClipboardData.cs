/*
 * Holds one clipboard action's data while it is written to the store, plus a completion signal
 * that other threads can wait on. CompletedEvent creates its ManualResetEvent lazily under a lock,
 * starting it signalled if completion was already recorded. SetCompletedEvent, which Dispose also
 * runs, records completion, sets the event and detaches it inside the lock, and disposes it
 * outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using AlvaVio.Framework.Core.Services.Project.Clipboard;
using AlvaVio.Library;

namespace AlvaVio.Framework.DbStore.Services.Store.DbStore.Actions
{
    public class ClipboardData : IDisposable
    {
        public int ClipboardId;
        public long[] ItemsId;
        public List<long> NewItemsId;
        public ClipboardActionType ClipboardActionType;
        public ClipboardAction ClipboardAction;
        public List<long> DeletedLoadedItemsId;

        private ManualResetEvent _completedEvent;
        private bool _completed;
        private readonly object _eventSync = new object();

        public ManualResetEvent CompletedEvent
        {
            get
            {
                lock (_eventSync)
                {
                    // A handle requested after SetCompletedEvent has run is created already
                    // signalled and is not disposed unless SetCompletedEvent runs again.
                    if (_completedEvent == null)
                        _completedEvent = new ManualResetEvent(_completed);
                    return _completedEvent;
                }
            }
        }

        public override string ToString()
        {
            return string.Format("({0} -> {1}) {2} (LastInserted - {3}) ",
                                 CollectionUtils.GetArrayString(ItemsId, 0),
                                 CollectionUtils.GetArrayString(ClipboardAction.NewItemsId, 0),
                                 ClipboardAction,
                                 CollectionUtils.GetArrayString(NewItemsId, 0));
        }

        public void Dispose()
        {
            // Disposing releases waiters the same way as an explicit completion.
            SetCompletedEvent();
        }

        /// <summary>
        /// Signals waiters, detaches the event and only then disposes it; the short sleep gives
        /// threads just released by Set a moment before the handle is closed. Only records completion
        /// when the event was never created.
        /// </summary>
        public void SetCompletedEvent()
        {
            ManualResetEvent completedEvent;
            lock (_eventSync)
            {
                _completed = true;
                if (_completedEvent == null) return;

                _completedEvent.Set();
                completedEvent = _completedEvent;
                _completedEvent = null;
            }
            Thread.Sleep(10);
            completedEvent.Dispose();
        }
    }
}
