/*
 * Parameterless command whose enabled state is re-queried when watched properties of
 * INotifyPropertyChanged objects change. A lazily created PropertyWatcher calls
 * RaiseCanExecuteChanged on reported changes. WatchFor registers a target and property and returns
 * the command, so registrations can be chained right after construction.
 */
namespace Melnovio.MVVM.Command {
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;

    public class DependentCommand : ActionCommand {
        private object SyncRoot = new object();

        private PropertyWatcher _Watcher;
        private PropertyWatcher Watcher {
            get {
                if (_Watcher == null) {
                    // Double-checked locking ensures concurrent first calls to WatchFor share one
                    // watcher instead of each creating one.
                    lock (SyncRoot) {
                        if (_Watcher == null)
                            _Watcher = new PropertyWatcher(() => this.RaiseCanExecuteChanged());
                    }
                }
                return _Watcher;
            }
        }

        /// <summary>
        /// No CommandManager flag is passed, so notifications from the watcher go straight to this
        /// command's own CanExecuteChanged handlers.
        /// </summary>
        public DependentCommand(Action execute, Func<bool> canExecute = null)
            : base(execute, canExecute) { }

        public DependentCommand WatchFor<T1, T2>(T1 target, Expression<Func<T1, T2>> propertyExpression, Func<bool> condition = null)
            where T1 : class, INotifyPropertyChanged {
            if (target == null) throw new ArgumentNullException("target");
            if (propertyExpression == null) throw new ArgumentNullException("propertyExpression");

            // The optional condition is handed to the watcher together with the target and
            // property expression.
            Watcher.AddToWatchingList(target, propertyExpression, condition);

            return this;
        }
    }
}
