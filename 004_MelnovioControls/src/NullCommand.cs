/*
 * Command that can never run: CanExecute is always false, Execute does nothing, and one shared
 * Instance serves every use.
 */
using System;
using System.Windows.Input;

namespace Melnovio.Controls
{
    public class NullCommand : ICommand
    {
        public static readonly NullCommand Instance = new NullCommand();

        public bool CanExecute(object parameter)
        {
            return false;
        }

        public event EventHandler CanExecuteChanged
        {
            add {}
            remove {}
        }

        public void Execute(object parameter)
        { }
    }
}
