/*
 * Lets a caller swap a DialogContainer's resource styling at runtime. Subscribe binds one
 * container and runs the caller's subscribe action, and Unsubscribe runs the unsubscribe action
 * and releases the container, so the two must alternate or NotSupportedException is thrown.
 * ChangeStyle needs a bound container and replaces its merged dictionaries with one loaded from
 * the given URI.
 */
namespace Melnovio.MVVM {
    using System;
    using System.Windows;

    public class DialogContainerStylePubSub {
        
        public DialogContainerStylePubSub(Action subscribe, Action unsubscribe) {
            if (subscribe == null || unsubscribe == null) throw new ArgumentNullException();
            _subscribe = subscribe;
            _unsubscribe = unsubscribe;
        }

        private readonly Action _subscribe;
        private readonly Action _unsubscribe;
        private DialogContainer _dialogContainer;

        internal void Subscribe(DialogContainer dialogContainer) {
            if (_dialogContainer != null) throw new NotSupportedException();
            if (dialogContainer == null) throw new ArgumentNullException();
            _dialogContainer = dialogContainer;

            _subscribe();
        }

        internal void Unsubscribe() {
            if (_dialogContainer == null) throw new NotSupportedException();
            _unsubscribe();
            _dialogContainer = null;
        }

        public void ChangeStyle(Uri newStyleUri) {
            if (_dialogContainer == null) throw new Exception();
            // Clearing first keeps successive style changes from piling up, but it also drops any
            // merged dictionaries the container already had.
            _dialogContainer.Resources.MergedDictionaries.Clear();
            _dialogContainer.Resources.MergedDictionaries.Add(new ResourceDictionary {
                Source = newStyleUri
            });
        }
    }
}
