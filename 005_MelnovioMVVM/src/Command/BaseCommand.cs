/*
 * Shared ICommand base: subclasses supply CanExecute and Execute, and this class manages notifying
 * listeners that the enabled state may have changed. Handlers are always kept in a private event.
 * When the constructor flag is set, they are also registered with CommandManager.RequerySuggested,
 * so raising either invalidates WPF's global requery or invokes the private event directly.
 * Raising from another thread is marshalled to the dispatcher captured when the command was
 * constructed.
 */
namespace Melnovio.MVVM.Command {
    using System;
    using System.Windows.Input;
    using System.Windows.Threading;
    using System.Linq;

    public abstract class BaseCommand : ICommand {
        protected readonly bool AttachToCommandManager;

        public BaseCommand(bool attachToCommandManager) {
            AttachToCommandManager = attachToCommandManager;
        }

        #region ICommand

        private event EventHandler _CanExecuteChanged;
        public event EventHandler CanExecuteChanged {
            add {
                _CanExecuteChanged += value;
                if (AttachToCommandManager) CommandManager.RequerySuggested += value;
            }
            remove {
                _CanExecuteChanged -= value;
                if (AttachToCommandManager) CommandManager.RequerySuggested -= value;
            }
        }

        protected void ClearCanExecuteChangedInvocations() {
            if (_CanExecuteChanged == null) return;
            // Removing each handler through the public accessor also detaches it from
            // RequerySuggested in attached mode. GetInvocationList returns an array, so changing
            // the event inside the loop does not disturb iteration.
            foreach (var handler in _CanExecuteChanged.GetInvocationList().OfType<EventHandler>())
                this.CanExecuteChanged -= handler;
        }

        public abstract bool CanExecute(object parameter);
        public abstract void Execute(object parameter);

        #endregion

        /// <summary>
        /// This is the dispatcher of the thread that constructs the command, so build commands on
        /// the UI thread whose controls will query them.
        /// </summary>
        private readonly Dispatcher CurrentDispatcher = Dispatcher.CurrentDispatcher;

        public void RaiseCanExecuteChanged() {
            if (CurrentDispatcher == null || CurrentDispatcher.CheckAccess()) {
                RaiseCanExecuteChanged_Private();
            } else {
                // Calls from other threads are queued onto that dispatcher and re-enter
                // RaiseCanExecuteChanged, where CheckAccess then succeeds.
                CurrentDispatcher.BeginInvoke((Action)delegate { RaiseCanExecuteChanged(); }, DispatcherPriority.Normal);
            }
        }

        private void RaiseCanExecuteChanged_Private() {
            if (AttachToCommandManager) {
                // In attached mode the handlers live on RequerySuggested, so CommandManager
                // re-queries every command, not just this one.
                CommandManager.InvalidateRequerySuggested();
            } else {
                // Copying to a local keeps the null check valid if the last handler unsubscribes
                // between the check and the call.
                var canExecuteChanged = _CanExecuteChanged;
                if (canExecuteChanged != null) canExecuteChanged(this, EventArgs.Empty);
            }
        }
    }
}
