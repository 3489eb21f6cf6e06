/*
 * Shows views modally inside a DialogContainer and reports the outcome. The attached
 * ContainerStyle property lets a view carry the style its container should use. Every ShowDialog
 * overload ends in the callback overload, which blocks on the container's ShowDialog and then
 * casts the container's stored result to T only if it fits. ShowMessage passes its arguments
 * straight to MessageBox.Show.
 */
namespace Melnovio.MVVM {
    using System;
    using System.Windows;
    using System.Windows.Media.Imaging;

    [StyleTypedProperty(StyleTargetType = typeof(DialogContainer), Property = "ContainerStyleProperty")]
    public class DialogService : IDialogService {
        #region ContainerStyle
        public static readonly DependencyProperty ContainerStyleProperty = DependencyProperty.RegisterAttached(
            "ContainerStyle",
            typeof(Style),
            typeof(DialogService),
            new PropertyMetadata(null) {
                CoerceValueCallback = ContainerStylePropertyCoerce
            });
        public static Style GetContainerStyle(DependencyObject obj) {
            return (Style)obj.GetValue(ContainerStyleProperty);
        }
        public static void SetContainerStyle(DependencyObject obj, Style value) {
            obj.SetValue(ContainerStyleProperty, value);
        }
        /// <summary>
        /// Values that are not styles coerce to null. A style for another target type coerces to
        /// UnsetValue, which makes the property system reject the new value and keep the previous
        /// one.
        /// </summary>
        private static object ContainerStylePropertyCoerce(DependencyObject d, object baseValue) {
            if (baseValue is Style) {
                var style = (Style)baseValue;
                if (style.TargetType != typeof(DialogContainer)) {
                    return DependencyProperty.UnsetValue;
                } else {
                    return style;
                }
            } else {
                return null;
            }
        }
        #endregion

        public void ShowDialog(FrameworkElement view, Uri imageUri = null) {
            // A null callback means the outcome and any result are discarded.
            ShowDialog<object>(view, (DialogCallback<object>)null, false, imageUri);
        }
        public void ShowDialog<T>(FrameworkElement view, Action<T> onSuccess, bool throwIfNullResult = false, Uri imageUri = null) {
            ShowDialog<T>(
                view,
                delegate(bool? dr, T result) {
                    // onSuccess runs only when the dialog result is true; false and null outcomes
                    // are dropped.
                    if (dr == true && onSuccess != null) onSuccess(result);
                },
                throwIfNullResult,
                imageUri
             );
        }

        public void ShowDialog<T>(FrameworkElement view, DialogCallback<T> callback, bool throwIfNullResult = false, Uri imageUri = null) {
            var container = new DialogContainer(view);
            if (imageUri != null) {
                container.Icon = BitmapFrame.Create(imageUri);
            }
            // Blocks until the window closes; the dialog result comes from whatever set
            // DialogResult on the container.
            var drs = container.ShowDialog();

            if (callback != null) {
                T result = default(T);
                if (drs == true) {
                    // throwIfNullResult applies only on success: a successful close without a
                    // value throws instead of reporting default(T).
                    if (throwIfNullResult && container.DialogContainerResult == null) throw new NullReferenceException("DialogContainerResult");

                    // A value of another type is replaced by default(T). For example, an int
                    // result with T of string reaches the callback as null.
                    if (container.DialogContainerResult != null && container.DialogContainerResult is T) {
                        result = (T)container.DialogContainerResult;
                    }
                }
                callback(drs, result);
            }
        }

        public MessageBoxResult ShowMessage(string message, string caption = null, MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.None, MessageBoxResult defaultResult = MessageBoxResult.None, MessageBoxOptions options = MessageBoxOptions.None) {
            return MessageBox.Show(message, caption, button, icon, defaultResult, options);
        }
    }
}
