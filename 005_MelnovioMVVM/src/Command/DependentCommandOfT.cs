/*
 * Typed counterpart of the parameterless dependent command. It re-queries CanExecute through a
 * lazily created PropertyWatcher whenever a watched property changes, and returns itself from
 * WatchFor so several targets can be chained.
 */
namespace Melnovio.MVVM.Command {
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;

    public class DependentCommand<T> : ActionCommand<T> {
        private object SyncRoot = new object();

        private PropertyWatcher _Watcher;
        private PropertyWatcher Watcher {
            get {
                if (_Watcher == null) {
                    // Double-checked locking gives concurrent first registrations a single shared
                    // watcher.
                    lock (SyncRoot) {
                        if (_Watcher == null)
                            _Watcher = new PropertyWatcher(() => this.RaiseCanExecuteChanged());
                    }
                }
                return _Watcher;
            }
        }

        /// <summary>
        /// The base is built without the CommandManager flag, so raising reaches only this
        /// command's subscribers.
        /// </summary>
        public DependentCommand(Action<T> execute, Func<T, bool> canExecute = null)
            : base(execute, canExecute) { }

        public DependentCommand<T> WatchFor<T1, T2>(T1 target, Expression<Func<T1, T2>> propertyExpression)
            where T1 : class, INotifyPropertyChanged {
            if (target == null) throw new ArgumentNullException("target");
            if (propertyExpression == null) throw new ArgumentNullException("propertyExpression");

            // Unlike the parameterless version, this WatchFor takes no condition argument and
            // always passes null.
            Watcher.AddToWatchingList(target, propertyExpression, null);

            return this;
        }
    }
}
