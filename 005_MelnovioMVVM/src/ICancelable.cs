/*
 * Requires implementers to expose a cancel operation as a bindable ICommand.
 */
namespace Melnovio.MVVM {
    using System.Windows.Input;

    public interface ICancelable {
        ICommand CancelCommand { get; }
    }
}
