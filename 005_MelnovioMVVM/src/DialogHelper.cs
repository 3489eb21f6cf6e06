/*
 * Extensions that raise a DialogCloseEvent with success or cancel arguments and do nothing when no
 * handler is attached. Cancel reuses the shared cancel instance.
 */
namespace Melnovio.MVVM {
    public static class DialogHelper {
        public static void SendOk<T>(this DialogCloseEvent<T> handler, object sender, T result) {
            if (handler != null) handler(sender, DialogCloseEventArgs<T>.Success(result));
        }

        public static void SendCancel<T>(this DialogCloseEvent<T> handler, object sender) {
            if (handler != null) handler(sender, DialogCloseEventArgs<T>.Cancel());
        }
    }
}
