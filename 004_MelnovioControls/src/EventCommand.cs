/*
 * Wraps two parameterless delegates as a WPF command. Execute runs the action and raises Executed
 * only when the action reports success, CanExecute asks the guard delegate, and re-query
 * notifications come from CommandManager.
 */
using System;
using System.Windows.Input;

namespace Melnovio.Controls
{
    public class EventCommand : ICommand
    {
        private Func<bool> _Execute;
        private Func<bool> _CanExecute;

        /// <summary>
        /// Starts with an empty handler, so raising the event needs no null check.
        /// </summary>
        public event EventHandler Executed = (d, e) => { };

        public EventCommand(Func<bool> execute)
            : this(execute, () => true)
        {

        }

        public EventCommand(Func<bool> execute, Func<bool> canExecute)
        {
            _Execute = execute;
            _CanExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            return _CanExecute.Invoke();
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public void Execute(object parameter)
        {
            // The command parameter is ignored, and a false result from the action suppresses
            // Executed.
            if (_Execute.Invoke() == true)
            {
                Executed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns the guard's answer rather than the action's success, so true can come back even
        /// when Executed was not raised.
        /// </summary>
        public bool TryExecute(object parameter)
        {
            bool result = CanExecute(parameter);

            if (result == true)
            {
                Execute(parameter);
            }

            return result;
        }
    }
}
