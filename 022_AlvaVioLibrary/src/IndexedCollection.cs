/*
 * A keyed collection that reports changes the way observable collections do, raising
 * CollectionChanged for each add, remove, replace, move and clear, plus PropertyChanged for Count
 * and Item[]. A counter-based monitor marks when CollectionChanged handlers are running.
 * CheckReentrancy throws on a change made during that time when more than one handler is
 * subscribed. Separately, Suspend and Resume keep a nesting count and fire their own events only
 * at the outermost level. SuspendUpdate, set by subclasses, skips the Count and Item[]
 * notifications on insert and remove.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

#endregion

namespace AlvaVio.Library
{
    public class IndexedCollection<K, T> : KeyedCollection<K, T>, INotifyCollectionChanged,
        INotifyPropertyChanged
    {
        [Serializable]
        private class SimpleMonitor : IDisposable
        {
            /// <summary>
            /// Number of CollectionChanged raises in progress; Enter and Dispose move it up and
            /// down in pairs through using blocks.
            /// </summary>
            private int _busyCount;

            public bool Busy
            {
                get { return _busyCount > 0; }
            }

            public void Dispose()
            {
                _busyCount--;
            }

            public void Enter()
            {
                _busyCount++;
            }
        }

        public delegate void ResumeEventHandler(ResumeEventArgs Param);

        #region Свойства

        /// <summary>
        /// Public lists backing CollectionResumed and CollectionSuspended; handlers run in list
        /// order, and duplicates are kept.
        /// </summary>
        public List<ResumeEventHandler> CollectionResumedEvents = new List<ResumeEventHandler>();
        public List<EventHandler> CollectionSuspendedEvents = new List<EventHandler>();

        #endregion

        private readonly SimpleMonitor _monitor;
        protected bool SuspendUpdate;

        public IndexedCollection()
        {
            _monitor = new SimpleMonitor();
        }

        /// <summary>
        /// Nesting depth of Suspend calls; setting it directly bypasses the event logic.
        /// </summary>
        public int Suspended { get; set; }

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// KeyedCollection asks for a key on every insert, so a subclass must override this or
        /// inserting throws NotSupportedException.
        /// </summary>
        protected override K GetKeyForItem(T item)
        {
            // В классе-наследнике надо будет переопределить эту функцию
            throw new NotSupportedException();
        }

        protected IDisposable BlockReentrancy()
        {
            _monitor.Enter();
            return _monitor;
        }

        protected void CheckReentrancy()
        {
            // Throws only while a raise is running and more than one handler is subscribed; with a
            // single handler, that handler may change the collection.
            if (_monitor.Busy && CollectionChanged != null && CollectionChanged.GetInvocationList().Length > 1)
                throw new InvalidOperationException();
        }

        protected override void ClearItems()
        {
            CheckReentrancy();
            base.ClearItems();

            OnPropertyChanged("Count");
            OnPropertyChanged("Item[]");

            // Clear notifies even with SuspendUpdate set, and sends one Reset event instead of
            // per-item removals.
            OnCollectionReset();
        }

        protected override void InsertItem(int index, T item)
        {
            CheckReentrancy();
            base.InsertItem(index, item);
            // The collection event comes before the property events and is not skipped by
            // SuspendUpdate.
            OnCollectionChanged(NotifyCollectionChangedAction.Add, item, index);
            if (SuspendUpdate)
                return;
            
            OnPropertyChanged("Count");
            OnPropertyChanged("Item[]");
        }

        public void Move(int oldIndex, int newIndex)
        {
            MoveItem(oldIndex, newIndex);
        }

        protected virtual void MoveItem(int oldIndex, int newIndex)
        {
            CheckReentrancy();
            T item = this[oldIndex];
            // The KeyedCollection base methods keep the key table in step without raising Remove
            // and Add here, so only one Move event follows. Example: Move(0, 2) on A, B, C gives
            // B, C, A and reports A with new index 2 and old index 0.
            base.RemoveItem(oldIndex);
            base.InsertItem(newIndex, item);

            OnPropertyChanged("Item[]");
            OnCollectionChanged(NotifyCollectionChangedAction.Move, item, newIndex, oldIndex);
        }

        protected virtual void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (CollectionChanged != null)
                using (BlockReentrancy())
                {
                    CollectionChanged(this, e);
                }
        }

        protected void OnCollectionChanged(NotifyCollectionChangedAction action, System.Collections.IList items)
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, items));
        }

        protected void OnCollectionChanged(NotifyCollectionChangedAction action, object item, int index)
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, item, index));
        }

        protected void OnCollectionChanged(NotifyCollectionChangedAction action, object item, int index,
            int oldIndex)
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, item, index, oldIndex));
        }

        protected void OnCollectionChanged(NotifyCollectionChangedAction action, object oldItem,
            object newItem, int index)
        {
            // The event-args constructor takes the new item before the old one, so the arguments
            // are swapped here.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(action, newItem, oldItem, index));
        }

        protected void OnCollectionReset()
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected override void RemoveItem(int index)
        {
            CheckReentrancy();
            // The item is read before removal so the Remove event can report it with its old
            // index.
            T removedItem = this[index];

            base.RemoveItem(index);

            OnCollectionChanged(NotifyCollectionChangedAction.Remove, removedItem, index);

            if (SuspendUpdate)
                return;
            OnPropertyChanged("Count");

            OnPropertyChanged("Item[]");
        }

        protected override void SetItem(int index, T item)
        {
            CheckReentrancy();
            T originalItem = this[index];
            base.SetItem(index, item);

            OnPropertyChanged("Item[]");
            OnCollectionChanged(NotifyCollectionChangedAction.Replace, originalItem, item, index);
        }

        #region Обработка приостановки коллекции

        public void Suspend()
        {
            // Only the first of nested Suspend calls fires the suspended event.
            Suspended++;
            if (Suspended == 1)
                RaiseCollectionSuspendedEvent();
        }

        public void Resume()
        {
            Suspended--;
            // Example: Suspend, Suspend, Resume fires nothing; the next Resume brings the count to
            // zero and fires the resumed event with an empty parameter.
            if (Suspended == 0)
                RaiseCollectionResumedEvent();
        }

        public void Resume(string Param)
        {
            Suspended--;
            // Same as Resume, but the text reaches handlers as the event's Parameter.
            if (Suspended == 0)
                RaiseCollectionResumedEvent(Param);
        }

        public event EventHandler CollectionSuspended
        {
            // The custom accessors store handlers in the public lists, so code can also edit those
            // lists directly.
            add { CollectionSuspendedEvents.Add(value); }
            remove { CollectionSuspendedEvents.Remove(value); }
        }

        public event ResumeEventHandler CollectionResumed
        {
            add { CollectionResumedEvents.Add(value); }
            remove { CollectionResumedEvents.Remove(value); }
        }

        protected virtual void RaiseCollectionSuspendedEvent()
        {
            // Each handler gets its own new EventArgs instance.
            foreach (EventHandler handler in CollectionSuspendedEvents) handler(this, new EventArgs());
        }

        protected virtual void RaiseCollectionResumedEvent()
        {
            foreach (var handler in CollectionResumedEvents) handler(new ResumeEventArgs(""));
        }

        protected virtual void RaiseCollectionResumedEvent(object list)
        {
            // Passes the given object as RemovedItems, together with an empty parameter.
            foreach (var handler in CollectionResumedEvents) handler(new ResumeEventArgs("") { RemovedItems = list });
        }

        protected virtual void RaiseCollectionResumedEvent(string Param)
        {
            foreach (ResumeEventHandler handler in CollectionResumedEvents) handler(new ResumeEventArgs(Param));
        }

        #endregion
    }
}
