/*
 * Carries how a dialog closed: a nullable dialog result plus a typed value. Success builds a true
 * result with the value. Cancel returns one shared instance per T holding false and default(T),
 * which can be reused because both setters are private.
 */
namespace Melnovio.MVVM {
    using System;

    public class DialogCloseEventArgs<T> : EventArgs {
        public bool? DialogResult { get; private set; }
        public T Result { get; private set; }

        public DialogCloseEventArgs(bool? dialogResult, T result) {
            DialogResult = dialogResult;
            Result = result;
        }

        private static readonly DialogCloseEventArgs<T> CancelResult;

        static DialogCloseEventArgs() {
            CancelResult = new DialogCloseEventArgs<T>(false, default(T));
        }

        public static DialogCloseEventArgs<T> Success(T result) { return new DialogCloseEventArgs<T>(true, result); }
        public static DialogCloseEventArgs<T> Cancel() { return CancelResult; }
    }
}
