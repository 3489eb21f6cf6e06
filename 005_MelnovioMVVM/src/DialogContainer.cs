/*
 * Window that hosts a view as a modal dialog. The constructor picks an owner, applies the view's
 * attached container style, binds its DataContext to the view's, and finds the first of the view
 * or its DataContext that implements IDialogCloseable<T>. Through reflection it subscribes a typed
 * handler to that object's DialogClose event; the handler stores the result and sets DialogResult,
 * which ends ShowDialog. A close requested by the user is cancelled and turned into the target's
 * cancel command, or into a close event with no arguments.
 */
namespace Melnovio.MVVM {
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Data;

    public class DialogContainer : Window {
        #region Style

        static DialogContainer() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DialogContainer), new FrameworkPropertyMetadata(typeof(DialogContainer)));
        }

        private static Style _GetBaseStyle;
        /// <summary>
        /// The application-level style keyed by this type is looked up once and cached;
        /// FindResource throws if no such resource exists.
        /// </summary>
        private static Style GetBaseStyle { get { return _GetBaseStyle ?? (_GetBaseStyle = Application.Current.FindResource(typeof(DialogContainer)) as Style); } }

        #endregion

        private DynamicCloseableDescriptor CloseableDescriptor;

        internal DialogContainer(FrameworkElement view, Window owner = null) {
            this.Content = view;
            if (owner != null) {
                Owner = owner;
            } else {
                // When choosing an owner itself, the constructor never picks a DialogContainer. If
                // the active window is a dialog, it falls back to MainWindow, and if MainWindow is
                // also a dialog, the window gets no owner.
                var window = Application.Current.Windows.OfType<Window>().Where(x => x.IsActive).FirstOrDefault();
                if (window != null && !(window is DialogContainer)) {
                    Owner = window;
                } else {
                    if (!(Application.Current.MainWindow is DialogContainer)) {
                        Owner = Application.Current.MainWindow;
                    } else {
                        Owner = null;
                    }
                }
            }
            WindowStartupLocation = owner == null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;

            if (view != null) {
                var style = DialogService.GetContainerStyle(view);
                if (style != null) {
                    // A view style without a parent is chained to the default container style, so
                    // it only has to set what differs.
                    if (style.BasedOn == null) style.BasedOn = GetBaseStyle;
                    this.Style = style;
                }
                // The view is checked before its DataContext, so a view that itself implements
                // IDialogCloseable wins. The descriptor subscribes to DialogClose immediately.
                CloseableDescriptor = GetFirstIDialogCloseable(view, view.DataContext);
                // Binding, rather than copying, keeps the window's DataContext in step if the
                // view's DataContext is replaced later.
                var binding = new Binding() {
                    Source = view,
                    Path = new PropertyPath(DataContextProperty)
                };
                SetBinding(DataContextProperty, binding);
            }
        }

        private DynamicCloseableDescriptor GetFirstIDialogCloseable(params object[] items) {
            // For each non-null candidate, this looks for a constructed IDialogCloseable<>
            // interface. If a type implements several, the first one listed by GetInterfaces is
            // used.
            var iclosable = items
                .Where(x => x != null)
                .Select(x => new { x, icloseable = x.GetType().GetInterfaces().Where(i => i.IsGenericType && (i.GetGenericTypeDefinition() == typeof(IDialogCloseable<>))).FirstOrDefault() })
                .Where(d => d.icloseable != null);

            // The query is lazy, so a descriptor and its event subscription are created only for
            // the first match.
            return iclosable.Select(d => new DynamicCloseableDescriptor(this, d.x, d.icloseable)).FirstOrDefault();
        }
        /// <summary>
        /// DialogService reads this after ShowDialog returns. It stays null unless the dialog
        /// closed with a true result.
        /// </summary>
        internal object DialogContainerResult;

        #region DialogClose

        /// <summary>
        /// Bound by reflection as the DialogClose handler, with T set to the target's result type.
        /// The descriptor is disposed and cleared before DialogResult is set, because setting
        /// DialogResult closes the window. OnClosing then finds no descriptor and lets the close
        /// proceed instead of cancelling it again. Null arguments close the dialog with false.
        /// </summary>
        private void DynamicCloseDialog<T>(object sender, DialogCloseEventArgs<T> e) {
            if (CloseableDescriptor != null) {
                CloseableDescriptor.Dispose();
                CloseableDescriptor = null;
            }
            if (e != null) {
                if (e.DialogResult == true) {
                    DialogContainerResult = e.Result;
                }
                DialogResult = e.DialogResult;
            } else {
                DialogResult = false;
            }
        }

        /// <summary>
        /// While a closeable target is attached, any close attempt, such as the title-bar button,
        /// is cancelled. The window then closes only when the target raises DialogClose.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e) {
            if (CloseableDescriptor != null) {
                e.Cancel = true;
                // The cancel path is queued on the dispatcher rather than run inside the Closing
                // event, which has just been cancelled.
                this.Dispatcher.BeginInvoke((Action)CloseableDescriptor.ExecuteCancelIfCan);
            } else {
                base.OnClosing(e);
            }
        }

        /// <summary>
        /// Дескриптор подписки на получение события с типизированными параметрами для закрытия диалога
        /// </summary>
        private sealed class DynamicCloseableDescriptor : IDisposable {
            /// <summary>
            /// The constructor reads T from the interface, takes the DialogClose event from the
            /// interface type, closes DynamicCloseDialog over T and binds it to the container as
            /// the event's handler type. For example, a target implementing
            /// IDialogCloseable&lt;string&gt; gets DynamicCloseDialog&lt;string&gt;.
            /// </summary>
            public DynamicCloseableDescriptor(DialogContainer container, object target, Type iCloseableType) {
                if (container == null) throw new ArgumentNullException("container");
                if (target == null) throw new ArgumentNullException("target");
                if (iCloseableType == null) throw new ArgumentNullException("iCloseableType");
                Target = target;
                ICloseableType = iCloseableType;
                DialogResultType = ICloseableType.GetGenericArguments()[0];
                DialogCloseEvent = ICloseableType.GetEvent("DialogClose");
                DynamicDelegate = Delegate.CreateDelegate(
                    DialogCloseEvent.EventHandlerType,
                    container,
                    OpenGenericDelegateMethod.MakeGenericMethod(DialogResultType));
                DialogCloseEvent.AddEventHandler(Target, DynamicDelegate);
            }

            static DynamicCloseableDescriptor() {
                // The open generic handler is looked up by name once per closed class type and
                // shared by all descriptors.
                OpenGenericDelegateMethod = typeof(DialogContainer).GetMethods(BindingFlags.NonPublic | BindingFlags.Instance).Where(x => x.Name == "DynamicCloseDialog").FirstOrDefault();
            }

            public void ExecuteCancelIfCan() {
                if (IsDisposed) throw new ObjectDisposedException("DynamicCloseableDescriptor");
                // The target must also implement ICancelable, or this cast throws
                // InvalidCastException.
                var command = ((ICancelable)Target).CancelCommand;
                if (command != null) {
                    // If the cancel command exists but is disabled, the dialog stays open.
                    if (command.CanExecute(null)) {
                        command.Execute(null);
                    }
                } else {
                    // Without a cancel command, the handler is called with null arguments, which
                    // DynamicCloseDialog turns into DialogResult false.
                    DynamicDelegate.DynamicInvoke(Target, null);
                }
            }

            private static readonly MethodInfo OpenGenericDelegateMethod;
            private readonly object Target;
            private readonly Type ICloseableType;
            private readonly Delegate DynamicDelegate;
            private readonly EventInfo DialogCloseEvent;
            private readonly Type DialogResultType;
            private bool IsDisposed;

            #region IDisposable
            public void Dispose() {
                Dispose(true);
                GC.SuppressFinalize(this);
            }
            private void Dispose(bool isDisposing) {
                if (!IsDisposed && isDisposing) {
                    // Removing the handler drops the target's reference to the container's
                    // delegate, and the flag makes repeated Dispose calls harmless.
                    DialogCloseEvent.RemoveEventHandler(Target, DynamicDelegate);
                    IsDisposed = true;
                }
            }
            #endregion
        }

        #endregion
    }
}
