namespace SolreVel.Common
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// Команда меню трея, заданная делегатами; без CanExecuteFunc она всегда доступна
    /// </summary>
    public class DelegateCommand : ICommand
    {
        public Action CommandAction { get; set; }

        public Func<bool> CanExecuteFunc { get; set; }

        public event EventHandler CanExecuteChanged = delegate { };

        public void Execute(object parameter)
        {
            CommandAction();
        }

        public bool CanExecute(object parameter)
        {
            return CanExecuteFunc == null || CanExecuteFunc();
        }
    }
}
