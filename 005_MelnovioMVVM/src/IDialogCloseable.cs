/*
 * Extends ICancelable with a typed DialogClose event and declares its delegate and a callback
 * taking a nullable result.
 */
namespace Melnovio.MVVM {
    public interface IDialogCloseable<T> : ICancelable {
        event DialogCloseEvent<T> DialogClose;
    }

    public delegate void DialogCloseEvent<T>(object sender, DialogCloseEventArgs<T> e = null);

    public delegate void DialogCallback<T>(bool? dialogResult, T parameter);
}
