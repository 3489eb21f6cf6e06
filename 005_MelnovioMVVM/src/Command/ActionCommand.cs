/*
 * Wraps a parameterless delegate as a WPF command. Execute ignores its parameter and calls the
 * stored action, and CanExecute returns true unless an optional predicate says otherwise.
 */
namespace Melnovio.MVVM.Command {
    using System;

    public class ActionCommand : BaseCommand {
        private readonly Action _Execute;
        private readonly Func<bool> _CanExecute;
        public ActionCommand(Action execute, Func<bool> canExecute = null, bool attachToCommandManager = false) : base(attachToCommandManager) {
            if (execute == null) throw new ArgumentNullException("execute");
            _Execute = execute;
            _CanExecute = canExecute;
        }

        public override bool CanExecute(object parameter) {
            // With no predicate the command is always enabled.
            return _CanExecute == null || _CanExecute();
        }

        public override void Execute(object parameter) {
            _Execute();
        }
    }
}
