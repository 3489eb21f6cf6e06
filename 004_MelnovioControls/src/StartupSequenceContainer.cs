/*
 * Modal window that steps through a StartupSequence, showing one queued view at a time as its
 * Content. Each view, or its DataContext, may implement ISequenceItem. The window listens to that
 * item's CloseHandler, moves to the next view on a completed close, and otherwise ends with
 * DialogResult false. When the queue runs out the dialog ends with true. A request to close the
 * window goes to the current item's cancel command.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Melnovio.Controls
{
    /// <summary>
    /// Carries whether a sequence item finished its step or was abandoned.
    /// </summary>
    public class SequenceItemCloseEvetnArgs : EventArgs
    {
        public bool IsCompleted { get; protected set; }

        public SequenceItemCloseEvetnArgs(bool isCompleted)
        {
            IsCompleted = isCompleted;
        }
    }

    public class StartupSequenceContainer : Window
    {
        public static readonly DependencyProperty CurrentImplementorProperty;

        protected StartupSequence _Sequence;

        public ISequenceItem CurrentImplementor
        {
            get
            {
                return (ISequenceItem)GetValue(CurrentImplementorProperty);
            }
            set
            {
                SetValue(CurrentImplementorProperty, value);
            }
        }

        public static NullCommand NullCommand { get { return NullCommand.Instance; } }

        static StartupSequenceContainer()
        {
            CurrentImplementorProperty = DependencyProperty.Register("CurrentImplementor"
                , typeof(ISequenceItem)
                , typeof(StartupSequenceContainer)
                , new PropertyMetadata(null));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(StartupSequenceContainer),
                new FrameworkPropertyMetadata(typeof(StartupSequenceContainer)));
        }

        public StartupSequenceContainer(StartupSequence sequence)
        {
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            _Sequence = sequence;
            Title = _Sequence.Title;
            // Runs from the constructor, before ShowDialog, so the first view is in place when the
            // window opens. An empty sequence ends with a true result once the dialog is shown.
            GoNext();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (CurrentImplementor != null && CurrentImplementor.SequenceItemCancelCommand != null)
            {
                if (CurrentImplementor.SequenceItemCancelCommand.CanExecute(null) == true)
                {
                    CurrentImplementor.SequenceItemCancelCommand.Execute(null);
                }

                // The close is always refused while an item with a cancel command is shown, which
                // leaves closing to the item's own CloseHandler report.
                e.Cancel = true;
                return;
            }

            base.OnClosing(e);
        }

        protected void GoNext()
        {
            if (_Sequence._viewFabric.Count > 0)
            {
                // Detaching first stops the previous item from moving this window on.
                Detach();
                Content = _Sequence._viewFabric.Dequeue()();
                CurrentImplementor = GetImplement(Content);
                Attach();
            }
            else
            {
                Content = null;
                CurrentImplementor = null;
                // Deferred through the dispatcher because DialogResult can only be set once the
                // window is showing as a dialog.
                Dispatcher.BeginInvoke(new Action(() => { DialogResult = true; }));
            }
        }

        public void Attach()
        {
            if (CurrentImplementor != null)
            {
                CurrentImplementor.CloseHandler += Implementor_CloseHandler;
            }
        }

        public void Detach()
        {
            if (CurrentImplementor != null)
            {
                CurrentImplementor.CloseHandler -= Implementor_CloseHandler;
                CurrentImplementor = null;
            }
        }

        private void Implementor_CloseHandler(object sender, SequenceItemCloseEvetnArgs args)
        {
            if (args.IsCompleted == true)
            {
                GoNext();
            }
            else
            {
                Content = null;
                // Clearing the item before the result is set lets the close that DialogResult
                // triggers pass through OnClosing.
                CurrentImplementor = null;
                Dispatcher.BeginInvoke(new Action(() => { DialogResult = false; }));
            }
        }

        /// <summary>
        /// Uses the content itself if it implements ISequenceItem, or else its DataContext, and
        /// returns null when neither does.
        /// </summary>
        private ISequenceItem GetImplement(object content)
        {
            ISequenceItem itemImplem = content as ISequenceItem;

            if (itemImplem == null)
            {
                FrameworkElement fe = content as FrameworkElement;
                if (fe != null && fe.DataContext != null)
                {
                    itemImplem = fe.DataContext as ISequenceItem;
                }
            }
            return itemImplem;
        }
    }
}
