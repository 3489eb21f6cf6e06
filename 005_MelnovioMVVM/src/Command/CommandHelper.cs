/*
 * Extension that makes the target re-raise its CanExecuteChanged whenever another command raises
 * its own. It returns the target so calls can be chained.
 */
namespace Melnovio.MVVM.Command {
    using System.Windows.Input;
    
    public static class CommandHelper {
        public static T SyncCanExecuteWith<T>(this T target, ICommand command) where T : BaseCommand {
            command.CanExecuteChanged += (s, e) => target.RaiseCanExecuteChanged();

            return target;
        }
    }
}
