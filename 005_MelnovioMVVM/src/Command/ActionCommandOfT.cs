/*
 * Typed variant that passes the command parameter to its delegates only when that parameter is a
 * T. Any other parameter reports the command as enabled, but executing with it does nothing.
 */
namespace Melnovio.MVVM.Command {
    using System;

    public class ActionCommand<T> : BaseCommand {
        private readonly Action<T> _Execute;
        private readonly Func<T, bool> _CanExecute;
        public ActionCommand(Action<T> execute, Func<T, bool> canExecute = null, bool attachToCommandManager = false) : base(attachToCommandManager) {
            if (execute == null) throw new ArgumentNullException("execute");
            _Execute = execute;
            _CanExecute = canExecute;
        }

        public override bool CanExecute(object parameter) {
            // Because "is T" is false for null, a null parameter reports enabled and Execute skips
            // it, even when T is a reference or nullable type.
            if (parameter is T) {
                return _CanExecute == null || _CanExecute((T)parameter);
            } else {
                return true;
            }
        }

        public override void Execute(object parameter) {
            if (parameter is T) {
                _Execute((T)parameter);
            }
        }
    }
}
