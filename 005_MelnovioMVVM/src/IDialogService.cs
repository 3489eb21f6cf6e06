namespace Melnovio.MVVM {
    using System;
    using System.Windows;

    /// <summary>
    /// Shows a view as a modal dialog and reports its result to the callback.
    /// </summary>
    public interface IDialogService {
        void ShowDialog<T>(FrameworkElement view, DialogCallback<T> callback, bool throwIfNullResult = false, Uri imageUri = null);
    }
}
