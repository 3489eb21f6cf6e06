#region Using Directives

using System;
using System.Windows.Input;

#endregion

namespace SelbeLia.Protocols.IEC61850.Client.Common
{
    /// <summary>
    /// ICommand that forwards to a delegate; with no evaluator it can always execute.
    /// </summary>
    internal class RelayCommand : ICommand
    {

        #region Fields

        /// <summary>
        /// Originate method
        /// </summary>
        private readonly Action _methodToExecute;

        /// <summary>
        /// Handler
        /// </summary>
        private readonly Func<bool> _canExecuteEvaluator;

        #endregion

        #region Events

        /// <summary>
        /// Event on change
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Subscribers are attached to CommandManager.RequerySuggested, so WPF re-queries
            // CanExecute itself and this class never raises the event.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="methodToExecute">Origin method</param>
        /// <param name="canExecuteEvaluator">Handler</param>
        public RelayCommand(Action methodToExecute, Func<bool> canExecuteEvaluator)
        {
            this._methodToExecute = methodToExecute;
            this._canExecuteEvaluator = canExecuteEvaluator;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="methodToExecute"></param>
        public RelayCommand(Action methodToExecute)
            : this(methodToExecute, null)
        {

        }

        #endregion

        #region Methods

        /// <summary>
        /// Relay command execute
        /// </summary>
        /// <param name="parameter">Object</param>
        /// <returns>Result (true or false)</returns>
        public bool CanExecute(object parameter)
        {
            // A null evaluator means the command is always enabled.
            if (this._canExecuteEvaluator == null)
            {
                return true;
            }
            else
            {
                bool result = this._canExecuteEvaluator.Invoke();
                return result;
            }
        }

        /// <summary>
        /// Fire event
        /// </summary>
        /// <param name="parameter">Object</param>
        public void Execute(object parameter)
        {
            // The parameter is ignored; the action is called without it.
            this._methodToExecute.Invoke();
        }

        #endregion

    }
}
