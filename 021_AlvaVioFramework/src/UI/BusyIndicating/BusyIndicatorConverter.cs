/*
 * Shows a busy indicator whose animation runs on its own STA thread, so it keeps moving while the
 * UI thread is blocked. Convert takes a container element and an optional TextBlock and hides the
 * container. When enabled, it starts a worker thread that builds a VisualTarget-backed
 * presentation source over a new HostVisual, waits until that source exists, and returns a wrapper
 * element that hosts the HostVisual. BusyIndicatorManager is a lazy singleton that keeps the
 * registered singleton converters. Around a unit of work it calls Start on each, pumps the UI
 * dispatcher so the change is drawn, runs the work, then calls Stop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Globalization;
using System.Threading;

namespace AlvaVio.Framework.UI.BusyIndicating
{
    /// <summary>
    /// Dispose hides every element it holds and sets IsDisposed, after which Start and Stop return
    /// without doing anything.
    /// </summary>
    public abstract class BusyIndicatorConverter : IMultiValueConverter, IDisposable
    {
        /// <summary>
        /// A FrameworkElement whose only visual child is an arbitrary Visual, which lets a plain
        /// Visual such as a HostVisual sit in the element tree; ContentProperty lets XAML set Child
        /// as content.
        /// </summary>
        [ContentProperty("Child")]
        public class VisualWrapper<T> : FrameworkElement where T : Visual
        {
            private T _child;

            public T Child
            {
                get { return _child; }
                // The old child is detached before the new one is attached; assigning null just
                // removes the current child.
                set
                {
                    if (_child != null)
                    {
                        RemoveVisualChild(_child);
                    }

                    _child = value;

                    if (_child != null)
                    {
                        AddVisualChild(_child);
                    }
                }
            }

            /// <summary>
            /// Index 0 is the only valid index and only while a child is set, matching the 0 or 1
            /// returned by VisualChildrenCount.
            /// </summary>
            protected override Visual GetVisualChild(int index)
            {
                if (_child != null && index == 0)
                {
                    return _child;
                }
                throw new ArgumentOutOfRangeException("index");
            }

            protected override int VisualChildrenCount
            {
                get { return _child == null ? 0 : 1; }
            }
        }

        /// <summary>
        /// Non-generic closed form that Convert instantiates to hold the HostVisual.
        /// </summary>
        private class VisualWrapper : VisualWrapper<Visual> {}

        /// <summary>
        /// Static, so every converter instance shares it: the worker sets it once its presentation
        /// source exists, and the waiting UI thread consumes the signal.
        /// </summary>
        static AutoResetEvent s_event = new AutoResetEvent(false);
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens.
        /// </summary>
        public string Id { get; } = Guid.NewGuid().ToString("N");

        struct ProgressBarInfo
        {
            public Color Foreground { get; set; }
            public Color Background { get; set; }
            public double Width { get; set; }
            public double Height { get; set; }
        }

        bool IsBusy { get; set; }
        public bool IsDisposed { get; private set; }
        VisualWrapper _BusyIndicator;
        FrameworkElement _Container;
        TextBlock _TextBlock;
        System.Threading.Thread _workerThread;
        /// <summary>
        /// Volatile because these fields are assigned on the worker thread and cleared on the UI
        /// thread.
        /// </summary>
        private volatile System.Windows.Controls.ProgressBar _progressBar;
        private volatile FrameworkElement _alvavioProgressBar;

        volatile VisualTargetPresentationSource _presentationSource;

        /// <summary>
        /// Pairs a VisualTarget with a HostVisual, so a visual tree owned by the thread that
        /// constructs this source renders inside the HostVisual on the UI thread.
        /// </summary>
        class VisualTargetPresentationSource : PresentationSource
        {
            public VisualTargetPresentationSource(HostVisual hostVisual)
            {
                _visualTarget = new VisualTarget(hostVisual);
            }

            public override Visual RootVisual
            {
                get { return _visualTarget.RootVisual; }
                set
                {
                    // When the new root is a FrameworkElement, it hooks SizeChanged, receives the
                    // stored DataContext and, if PropertyName is set, has its
                    // TextBlock.TextProperty bound to that property on the data context.
                    // RootChanged is then raised.
                    Visual oldRoot = _visualTarget.RootVisual;
                    _visualTarget.RootVisual = value;

                    if (value as FrameworkElement != null)
                    {
                        var root = (FrameworkElement)value;
                        root.SizeChanged += root_SizeChanged;
                        root.DataContext = _dataContext;

                        if (_propertyName != null)
                        {
                            var binding = new Binding(_propertyName);
                            binding.Source = _dataContext;
                            root.SetBinding(TextBlock.TextProperty, binding);
                        }
                    }

                    RootChanged(oldRoot, value);

                    UIElement newRoot = value as UIElement;
                    if (newRoot != null)
                    {
                        // No window lays out this tree, so the root is measured without limits and
                        // arranged at its desired size here; otherwise it would have no size to
                        // render.
                        newRoot.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                        newRoot.Arrange(new Rect(newRoot.DesiredSize));
                    }
                }
            }

            public override bool IsDisposed
            {
                get { return false; }
            }

            object _dataContext;
            public object DataContext
            {
                get { return _dataContext; }
                // The value is kept so that a root assigned later also receives it, and it is also
                // pushed to the current root if that root is a FrameworkElement.
                set
                {
                    _dataContext = value;
                    if (_visualTarget.RootVisual as FrameworkElement != null)
                    {
                        ((FrameworkElement)_visualTarget.RootVisual).DataContext = _dataContext;
                    }
                }
            }

            string _propertyName;
            public string PropertyName
            {
                get { return _propertyName; }
                // Rebinds only when the current root is a TextBlock, and throws if the caller is
                // not on the thread that owns that TextBlock.
                set
                {
                    _propertyName = value;
                    if (_visualTarget.RootVisual as TextBlock != null)
                    {
                        TextBlock text = (TextBlock)_visualTarget.RootVisual;
                        if (!text.CheckAccess())
                        {
                            throw new InvalidOperationException("What?");
                        }
                        else
                        {
                            var binding = new Binding(_propertyName);
                            binding.Source = _dataContext;
                            text.SetBinding(TextBlock.TextProperty, binding);
                        }
                    }
                }
            }

            VisualTarget _visualTarget;

            public event SizeChangedEventHandler SizeChanged;

            /// <summary>
            /// Returning the VisualTarget is what connects this source to the HostVisual.
            /// </summary>
            protected override CompositionTarget GetCompositionTargetCore()
            {
                return _visualTarget;
            }

            /// <summary>
            /// Re-raises the root's SizeChanged with this source as the sender.
            /// </summary>
            void root_SizeChanged(object sender, SizeChangedEventArgs e)
            {
                var handler = SizeChanged;
                if (handler != null)
                {
                    handler(this, e);
                }
            }
        }


        #region IMultiValueConverter Members

        /// <summary>
        /// values[0] must be a FrameworkElement container and values[1], if present, a TextBlock.
        /// An empty list, a wrong type or any exception yields an empty string. When the manager is
        /// disabled, the container is still hidden and the current _BusyIndicator field is
        /// returned, which is null on a first call.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            int length = 0;
            if (values == null || (length = values.Length) < 1)
            {
                return "";
            }
            try
            {
                var container = values[0] as FrameworkElement;
                if (container == null)
                {
                    return "";
                }
                _Container = container;
                // The container starts hidden; Start makes it visible.
                _Container.Visibility = Visibility.Hidden;
                if (BusyIndicatorManager.Instance.IsEnabled)
                {
                    if (length >= 2)
                    {
                        _TextBlock = values[1] as TextBlock;
                        if (_TextBlock == null)
                        {
                            return "";
                        }
                    }
                    // Each enabled call creates a new wrapper and a new worker thread.
                    _BusyIndicator = new VisualWrapper();

                    _BusyIndicator.Child = CreateProgressBarOnWorkerThread(true);

                    _BusyIndicator.Visibility = Visibility.Visible;
                }
            }
            catch
            {
                return "";
            }
            return _BusyIndicator;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return new object[] { };
        }

        #endregion

        /// <summary>
        /// The worker is STA because WPF objects require it, and it is a background thread so it
        /// does not keep the process alive. The caller blocks until the worker signals s_event
        /// after building the presentation source. The worker sets the root visual after
        /// signalling, so it may not be there yet when this method returns.
        /// </summary>
        System.Windows.Media.HostVisual CreateProgressBarOnWorkerThread(bool isThemeMetalic)
        {
            System.Windows.Media.HostVisual hostVisual = new System.Windows.Media.HostVisual();

            _workerThread = new System.Threading.Thread(ProgressBarWorkerThread);
            _workerThread.ApartmentState = ApartmentState.STA;
            _workerThread.IsBackground = true;
            _workerThread.Start(new Tuple<HostVisual, bool>(hostVisual, isThemeMetalic));

            s_event.WaitOne();

            return hostVisual;
        }

        /// <summary>
        /// Only the metallic theme is supported; any other request throws. Property changes are
        /// grouped between BeginInit and EndInit on a fixed-size indeterminate bar.
        /// </summary>
        System.Windows.FrameworkElement CreateProgressBar(bool isThemeMetalic)
        {
            if (!isThemeMetalic)
            {
                throw new NotImplementedException("Busy indicator not implemented for this theme");
            }

            _progressBar = new System.Windows.Controls.ProgressBar();
            _progressBar.BeginInit();
            _progressBar.BorderThickness = new System.Windows.Thickness(0);
            _progressBar.IsIndeterminate = true;
            _progressBar.Width = 140;
            _progressBar.Height = 17;
            _progressBar.Foreground = new System.Windows.Media.SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF5577AA"));
            _progressBar.Background = new System.Windows.Media.SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF222220"));
            _progressBar.EndInit();

            return _progressBar;
        }

        FrameworkElement CreateAlvavioBusyIndicator()
        {
            return _alvavioProgressBar = new AlvavioBusyIndicator();
        }

        /// <summary>
        /// The presentation source must be built here so the VisualTarget belongs to this thread.
        /// Dispatcher.Run then pumps this thread's messages, which keeps the indicator animating
        /// until the thread ends.
        /// </summary>
        void ProgressBarWorkerThread(object arg)
        {
            var tuple = (Tuple<HostVisual, bool>)arg;
            var hostVisual = tuple.Item1;

            _presentationSource = new VisualTargetPresentationSource(hostVisual);

            s_event.Set();

            _presentationSource.RootVisual = CreateAlvavioBusyIndicator();

            Dispatcher.Run();
        }

        /// <summary>
        /// Ends the worker with Abort, hides the wrapper, container and text block, and marks the
        /// converter disposed.
        /// </summary>
        public void Dispose()
        {
            _progressBar = null;
            _presentationSource = null;
            _workerThread?.Abort();
            if (_BusyIndicator != null) _BusyIndicator.Visibility = Visibility.Hidden;
            if (_Container != null) _Container.Visibility = Visibility.Hidden;
            if (_TextBlock != null) _TextBlock.Visibility = Visibility.Hidden;
            IsBusy = false;
            IsDisposed = true;
        }

        /// <summary>
        /// Does nothing when the manager is disabled or this converter is disposed; otherwise it
        /// dereferences _Container, so Convert must already have stored one.
        /// </summary>
        public void Start(string actionName)
        {
            if (BusyIndicatorManager.Instance.IsEnabled)
            {
                if (IsDisposed)
                {
                    return;
                }

                _Container.Visibility = Visibility.Visible;
                if (_TextBlock != null) _TextBlock.Text = actionName;
            }
        }
        public void Stop()
        {
            if (BusyIndicatorManager.Instance.IsEnabled)
            {
                if (IsDisposed)
                {
                    return;
                }

                _Container.Visibility = Visibility.Hidden;
                if (_TextBlock != null) _TextBlock.Text = "";
            }
        }
    }

    /// <summary>
    /// Lazy&lt;T&gt; in its default mode runs the private constructor once, on first access to
    /// Instance, even when threads race.
    /// </summary>
    public sealed class BusyIndicatorManager : IDisposable
    {
        public static BusyIndicatorManager Instance => lazy.Value;
        #region Fields

        /// <summary>
        /// A HashSet, so registering the same converter twice has no effect.
        /// </summary>
        private readonly HashSet<SingletonBusyIndicatorConverter> _sbics;
        private readonly HashSet<BusyIndicatorConverter> _bics;
        /// <summary>
        /// super_event is set by a Render-priority callback and another_event by a ContextIdle
        /// callback; WaitBusyIndicator waits on each in turn.
        /// </summary>
        static AutoResetEvent another_event = new AutoResetEvent(false);
        static AutoResetEvent super_event = new AutoResetEvent(false);
        #endregion

        /// <summary>
        /// Guards against nesting: while it is true, DoWithBusyIndicator runs the block directly
        /// and BusyIndicator returns a no-op disposable, so an inner call never stops the outer
        /// indicator.
        /// </summary>
        public bool IsBusy { get; private set; }

        /// <summary>
        /// Read by the converters on every Convert, Start and Stop; only DisableOnStartup changes
        /// it, and only to false.
        /// </summary>
        public bool IsEnabled { get; private set; } = true;

        #region Constructor

        static readonly Lazy<BusyIndicatorManager> lazy =
            new Lazy<BusyIndicatorManager>(() => new BusyIndicatorManager());

        BusyIndicatorManager()
        {
            _sbics = new HashSet<SingletonBusyIndicatorConverter>();
            _bics = new HashSet<BusyIndicatorConverter>();
        }

        #endregion

        #region Methods

        public void RegisterSingleton(SingletonBusyIndicatorConverter sbic)
        {
            _sbics.Add(sbic);
        }

        public void DoWithBusyIndicator(Action codeBlock, string actionName = "")
        {
            if (IsBusy || _sbics == null || _bics == null)
            {
                codeBlock?.Invoke();
                return;
            }
            
            Do(codeBlock, actionName);
        }

        public void InterruptBusyIndicator()
        {
            if (IsBusy)
            {
                Stop();
                IsBusy = false;
            }
        }
        #endregion

        /// <summary>
        /// Returns the manager itself, so disposing it (for example at the end of a using block)
        /// calls Stop and clears IsBusy.
        /// </summary>
        public IDisposable BusyIndicator(string actionName = "")
        {
            if (IsBusy || _sbics == null || _bics == null)
            {
                return BusyIndicatorStub();
            }
            
            IsBusy = true;
            Start(actionName);
            WaitBusyIndicator();
            return this;
        }

        public IDisposable BusyIndicatorStub()
        {
            return new DisposableStub();
        }

        /// <summary>
        /// The finally block resets the indicator and IsBusy even if codeBlock throws.
        /// </summary>
        void Do(Action codeBlock, string actionName = "")
        {
            IsBusy = true;
            Start(actionName);
            WaitBusyIndicator();
            try
            {
                codeBlock?.Invoke();
            }
            finally
            {
                Stop();
                IsBusy = false;
            }
        }

        void WaitMilliseconds(int milliseconds = 45)
        {
            System.Threading.Thread.Sleep(milliseconds);
        }

        /// <summary>
        /// Pushes a nested frame that ends when a Render-priority callback runs, so queued
        /// higher-priority work such as the visibility change is processed first. It then uses a
        /// synchronous ContextIdle Invoke on the application dispatcher to drain work above that
        /// priority.
        /// </summary>
        void WaitBusyIndicator()
        {
            DispatcherFrame frame = new DispatcherFrame();

            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Render,
                new DispatcherOperationCallback(parameter =>
                {
                    frame.Continue = false;
                    super_event.Set();

                    return null;
                }), null);
            Dispatcher.PushFrame(frame);

            // The callback set super_event before PushFrame returned, so this wait returns at once
            // and resets the event.
            super_event.WaitOne();
            System.Threading.Thread.Sleep(20);

            // Invoke blocks until the ContextIdle callback has run, so another_event is already
            // signalled and the wait only consumes it.
            Application.Current.Dispatcher.Invoke(() => another_event.Set(), DispatcherPriority.ContextIdle);
            another_event.WaitOne();
            System.Threading.Thread.Sleep(20);
        }

        void Start(string actionName)
        {
            // ToArray takes a snapshot, so a registration made during a converter's Start cannot
            // break the enumeration.
            Array.ForEach(_sbics.ToArray(), x => x.Start(actionName));
        }

        void Stop()
        {
            Array.ForEach(_sbics.ToArray(), y => y.Stop());
        }

        public void DisableOnStartup()
        {
            IsEnabled = false;
        }

        /// <summary>
        /// Runs the supplied delegate on Dispose; a null delegate makes Dispose a no-op.
        /// </summary>
        class RegisterToken : IDisposable
        {
            private readonly Action _DisposeDelegate;

            public RegisterToken(Action disposeDelegate)
            {
                _DisposeDelegate = disposeDelegate;
            }

            public void Dispose()
            {
                _DisposeDelegate?.Invoke();
            }
        }

        class DisposableStub : IDisposable
        {
            public void Dispose()
            {
                
            }
        }

        /// <summary>
        /// Does the same cleanup as the end of Do.
        /// </summary>
        public void Dispose()
        {
            Stop();
            IsBusy = false;
        }
    }
}
