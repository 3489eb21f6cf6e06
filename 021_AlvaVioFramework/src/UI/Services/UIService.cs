/*
 * Runs UI work for the rest of the framework on the WPF dispatcher given to the constructor, and
 * tracks every window it opens. It also shows modal dialogs and an error log, and keeps the
 * diagnostic message list. Deferred calls are kept in dictionaries keyed by delegate, each mapped
 * to the timer that will run it. A 50 ms timer built on the UI thread drains entries queued for
 * the next tick. Interval timers, one per distinct interval, drain the entries assigned to them.
 * Windows opened through OpenWindow get a Closing handler that removes them from the collection
 * again. Dispose stops the timers and detaches that handler.
 */
namespace AlvaVio.Framework.UI.Services
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using Core.DataModel.Instances;
    using ProjectEditorStarter;
    using AlvaVio.Framework.Core.DataModel.Messages;
    using AlvaVio.Framework.Core.Properties;
    using global::Ribbon.Controls;
    using Core.Services;
    using Core.Services.Base;
    using Core.Services.Project;
    using Core.Services.Project.LongOperations;
    using Core.Services.System;
    using BusyIndicating;
    using Library;
    using Microsoft.Win32;
    using System.Windows.Controls;
    using AlvaVio.Framework.UI.Editors;
    using AlvaVio.Framework.UI.Windows;
    using AlvaVio.Framework.UI.Services.Visual;
    using System.Collections;

    /// <summary>
    /// Сервис пользовательского интерфейса.
    /// </summary>
    [ServiceRegisterType(typeof(IUIService))]
    public class UIService : ServiceBase, IUIService, IDisposable
    {
        /// <summary>
        /// Only subclasses can change this; when false, CreateLongOperation, DoWithBusyIndicator
        /// and BusyIndicator use stubs or run code directly instead of showing progress UI.
        /// </summary>
        public bool EnableUI { get; protected set; } = true;

        /// <summary>
        /// Интревал для вызова без задержки
        /// </summary>
        private const double LazyRefreshInterval = 50;

        /// <summary>
        /// Приоритет UI операций по умолчанию
        /// </summary>
        private const DispatcherPriority UiPriority = DispatcherPriority.Render;

        /// <summary>
        /// Cascade offset in device-independent units; the placement loop in OpenWindow uses the
        /// literal 20.
        /// </summary>
        public const int WindowsShift = 20;

        /// <summary>
        /// Static switch shared by all instances; while false, ShowError returns at once and
        /// nothing is logged or shown.
        /// </summary>
        public static bool ShowErrorsEnabled = false;

        /// <summary>
        /// Инициализируется диспетчер в потоке, запускающем приложение
        /// </summary>
        /// <param name="dispatcher"></param>
        public UIService(Dispatcher dispatcher)
        {
            // Every marshalling method below checks this dispatcher; when it is null, ShowWindow
            // and ShowDialog return null and Invoke runs inline.
            MainVisualDispatcher = dispatcher;
            // The short timer is built inside a dispatcher callback so it belongs to the UI
            // thread; until that callback runs, _invokeTimer is null and LazyInvoke stores null,
            // which InvokeTimerTick also accepts.
            MainVisualDispatcher?.BeginInvoke(new Action(() =>
            {
                _invokeTimer = new DispatcherTimer {Interval = TimeSpan.FromMilliseconds(LazyRefreshInterval)};
                _invokeTimer.Tick += InvokeTimerTick;
                _invokeTimer.Start();
            }
            ));
            // Long operations created by CreateLongOperation share this info object, which reports
            // progress through the same dispatcher at Background priority.
            CurrentLongOperationInfo = new LongOperationInfo(DispatcherPriority.Background, MainVisualDispatcher);
        }

        /// <summary>
        /// Set by Dispose; Tim_Tick checks it and drops its collected actions instead of running
        /// them.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Keyed by interval in milliseconds, so every InternalLazyInvoke call with the same
        /// interval shares one timer.
        /// </summary>
        private readonly Dictionary<double, DispatcherTimer> _lazyTimers = new Dictionary<double, DispatcherTimer>();
        /// <summary>
        /// Created on first access; ShowError removes the oldest entry once the count passes 1000,
        /// so the list holds at most 1001 strings.
        /// </summary>
        public ObservableCollection<string> Errors
        {
            get { return _errors ?? (_errors = new ObservableCollection<string>()); }
        }
        private ObservableCollection<string> _errors;

        private DispatcherTimer _invokeTimer;
        /// <summary>
        /// Value null or _invokeTimer means "run on the next short tick"; any other value is the
        /// interval timer whose Tick will run the action.
        /// </summary>
        private readonly Dictionary<Action, DispatcherTimer> _actions = new Dictionary<Action, DispatcherTimer>();
        /// <summary>
        /// Guards _actions, _paremeterActions and _lazyTimers, which are written from any thread
        /// and drained on the UI thread.
        /// </summary>
        private readonly object _lazylock = new object();

        /// <summary>
        /// Item1 is the timer (null or _invokeTimer), Item2 the parameter passed when the action
        /// runs; re-queuing a delegate replaces its parameter.
        /// </summary>
        private readonly Dictionary<Action<object>, Tuple<DispatcherTimer, object>> _paremeterActions =
            new Dictionary<Action<object>, Tuple<DispatcherTimer, object>>();

        /// <summary>
        /// Определяет, выполняется ли код в потоке приложения
        /// </summary>
        /// <returns></returns>
        private bool IsVisualThread()
        {
            // Treats a missing dispatcher as being on the UI thread, so Invoke then calls the
            // method directly.
            return MainVisualDispatcher == null || MainVisualDispatcher.Thread == Thread.CurrentThread;
        }

        /// <summary>
        /// The short timer is never stopped, so this fires every 50 ms and runs whatever was queued
        /// since the last tick.
        /// </summary>
        private void InvokeTimerTick(object sender, EventArgs e)
        {
            try
            {
                IEnumerable<KeyValuePair<Action, DispatcherTimer>> acts;
                IEnumerable<KeyValuePair<Action<object>, Tuple<DispatcherTimer, object>>> pacts;
                lock (_lazylock)
                {
                    // Entries assigned to an interval timer are left for Tim_Tick; ToArray takes a
                    // snapshot before the dictionary is changed.
                    acts = _actions.Where(c => c.Value == null || c.Value == _invokeTimer).ToArray();
                    foreach (KeyValuePair<Action, DispatcherTimer> action in acts)
                    {
                        _actions.Remove(action.Key);
                    }
                    pacts = _paremeterActions.Where(c => c.Value.Item1 == null || c.Value.Item1 == _invokeTimer).ToArray();
                    foreach (KeyValuePair<Action<object>, Tuple<DispatcherTimer, object>> action in pacts)
                    {
                        _paremeterActions.Remove(action.Key);
                    }
                }
                // Actions run after the lock is released, so code that queues more work adds it
                // for the next tick instead of this batch.
                foreach (KeyValuePair<Action, DispatcherTimer> action in acts)
                {
                    action.Key.Invoke();
                }
                foreach (KeyValuePair<Action<object>, Tuple<DispatcherTimer, object>> action in pacts)
                {
                    action.Key.Invoke(action.Value.Item2);
                }
            }
            catch (Exception ex)
            {
                // An exception stops the rest of this batch; those entries were already removed,
                // so they are not retried.
                TimedTrace.WriteException(false, ex);
            }

        }

        /// <summary>
        /// Ends a Dispatcher loop.
        /// </summary>
        /// <param name="f">The DispatcherFrame.</param>
        /// <remarks>This method will end the inner-most Dispatcher loop.</remarks>
        public object ExitFrame(object f)
        {
            ((DispatcherFrame)f).Continue = false;
            // Returned to DispatcherOperationCallback; setting Continue to false ends the frame
            // pushed by DoEvents.
            return null;
        }

        /// <summary>
        /// Created lazily by the Windows getter; Dispose sets it back to null after detaching the
        /// handler.
        /// </summary>
        private WindowCollection _windows;
        /// <summary>
        /// Открытые окна приложения
        /// </summary>
        public WindowCollection Windows
        {
            // The collection-changed handler is attached once here and keeps Closing subscriptions
            // in step with membership.
            get
            {
                if (_windows == null)
                {
                    _windows = new WindowCollection();
                    _windows.CollectionChanged += WindowsCollectionChanged;
                }
                return _windows;
            }
        }

        /// <summary>
        /// Отобразить окно
        /// </summary>
        /// <param name="windowType">Тип окна</param>
        /// <param name="dataContext">Контекст данных</param>
        /// <param name="isDialog">Окно является диалоговым</param>
        /// <param name="isSingle">Окно единичное – не допускаются два окна одного типа</param>
        /// <param name="owner">Владелец окна</param>
        /// <returns></returns>
        public virtual bool? ShowWindow(Type windowType, object dataContext, bool isDialog = false, bool isSingle = false, object owner = null)
        {
            // Without a dispatcher no window can be shown, so callers get null rather than an
            // exception.
            if (MainVisualDispatcher == null) return null;

            if (Thread.CurrentThread == MainVisualDispatcher.Thread)
            {
                return InternalShowWindow(windowType, dataContext, isDialog, isSingle, owner);
            }
            // Invoke blocks the calling thread until the window is shown; for a dialog that is
            // until it closes.
            return MainVisualDispatcher.Invoke(() =>InternalShowWindow(windowType, dataContext, isDialog, isSingle, owner));
        }

        protected virtual bool? InternalShowWindow(Type type, object dataContext, bool isDialog = false, bool isSingle = false, object owner = null)
        {
            // Returns null when no WPF application exists, for example when the service runs
            // without a UI host.
            if (System.Windows.Application.Current == null) return null;
            if (type != null)
            {
                // Only windows in the Windows collection are checked, matched on exact runtime
                // type; an existing one is neither activated nor reused, the call just returns
                // null.
                if(isSingle)
                {
                 var win =  Windows.FirstOrDefault((c) => c.GetType() == type);
                  if(win != null)
                  {
                      return null;
                  }
                }
                    
                // The type must produce a Window through ObjectFactory; any other object gives
                // null.
                var win1 = ObjectFactory.CreateInstance(type) as Window;
                if (win1 != null)
                {
                    return this.OpenWindow(win1, isDialog, dataContext, owner);
                }
            }
            return null;
        }

        public virtual bool? OpenWindow(object win, bool isDialog = false, object dataContext = null, object owner = null, bool closeExist = false)
        {
            // A non-Window argument skips all work and returns null.
            Window window = win as Window;
            try
            {
                if (window != null)
                {
                    // The context is applied before the closeExist search, so the comparison below
                    // uses the new context, or the window's own one when dataContext is null.
                    if (dataContext != null)
                    {
                        window.DataContext = dataContext;
                    }

                    // With closeExist, an existing window of the same type is activated and true
                    // returned without showing the new one.
                    if (closeExist)
                    {
                        Type winType = window.GetType();
                        foreach (Window el in Windows.Where(c => c.GetType() == winType).ToArray())
                        {
                            // Two VisualInstance contexts match only by equal ID; otherwise the
                            // loop moves to the next window of that type.
                            if (window.DataContext is VisualInstance && el.DataContext is VisualInstance)
                            {
                                if (((VisualInstance)window.DataContext).ID != ((VisualInstance)el.DataContext).ID)
                                {
                                    continue;
                                }
                                el.Activate();
                                return true;
                            }
                            // ItemInstance contexts are compared by Id in the same way.
                            if (window.DataContext is ItemInstance && el.DataContext is ItemInstance)
                            {
                                if (((ItemInstance)window.DataContext).Id != ((ItemInstance)el.DataContext).Id)
                                {
                                    continue;
                                }
                                el.Activate();
                                return true;
                            }
                            // When the contexts are not both of one of the two types above, the
                            // first window of the same type is taken as the match.
                            el.Activate();
                            return true;
                        }
                    }

                    VisualInstance vi = dataContext as VisualInstance;
                    // Registers the window with the visual creator of a VisualInstance context so
                    // it knows its visual element.
                    vi?.VisualCreator.SetVisualElement(window);
                    window.Icon = Application.Current.MainWindow.Icon;
                    // Added before showing so the Closing handler is attached; closing then
                    // removes it again in VClosing.
                    Windows.Add(window);
                    try
                    {
                        // An explicit owner wins; otherwise the main window becomes owner only if
                        // none was set, and a failing assignment is logged while the window is
                        // still shown.
                        Window ownerWindow = owner as Window;
                        if (ownerWindow != null)
                        {
                            window.Owner = ownerWindow;
                        }
                        else if (window.Owner == null)
                        {
                            window.Owner = Application.Current.MainWindow;
                        }
                    }
                    catch (Exception ex)
                    {
                        TimedTrace.WriteException(false, ex);
                    }
                    window.ShowActivated = true;
                    // ShowDialog blocks until the dialog closes, so for dialogs the cascade below
                    // runs after it has closed.
                    if (isDialog)
                    {
                        window.ShowDialog();
                        RestoreFocus();
                    }
                    else
                        window.Show();

                    // Cascades the window: while another window sits at exactly the same Left/Top,
                    // both move by 20, for at most 100 shifts. Example: a window at (100,100) with
                    // others at (100,100) and (120,120) moves to (120,120), then (140,140), then
                    // stops.
                    double left = window.Left;
                    double top = window.Top;
                    int j = 0;
                    bool shifted = true;
                    while (shifted && j < 100)
                    {
                        shifted = false;
                        foreach (Window w in Windows)
                        {
                            if (!Equals(w, window) && w.Left == left && w.Top == top)
                            {
                                j++;
                                left += 20;
                                top += 20;
                                // Past the primary screen size minus 300, placement wraps back to
                                // (0,0) and the search continues from there.
                                if (left > SystemParameters.PrimaryScreenWidth - 300 ||
                                    top > SystemParameters.PrimaryScreenHeight - 300)
                                {
                                    left = 0;
                                    top = 0;
                                }
                                shifted = true;
                                break;
                            }
                        }
                    }
                    window.Left = left == 0 ? 0 : left;
                    window.Top = top == 0 ? 0 : top;
                    // For a window opened with Show this is WPF's default null; for a dialog it is
                    // the result the dialog set.
                    return window.DialogResult;
                }
            }
            catch (Exception ex)
            {
                // Any failure while setting up or showing the window is logged and reported as
                // null.
                TimedTrace.WriteException(ex);
            }
            return null;
        }

        public void CloseWindows(ItemInstance inst)
        {
            // Matches windows whose context is the instance or a VisualInstance wrapping it;
            // ToArray is needed because closing removes windows from the collection during the
            // loop.
            foreach (Window window in Windows.Where(c => Equals(c.DataContext, inst) || (c.DataContext is VisualInstance && ((VisualInstance)c.DataContext).ItemInstance == inst)).ToArray())
            {
                // Each window is closed in its own try, so one failing close does not stop the
                // rest.
                try
                {
                    CloseWindow(window);
                }
                catch(Exception ex)
                {
                    TimedTrace.WriteException(ex);
                }
            }
        }

        public void CloseAllWindows()
        {
            // Reads the field so that calling this before any window was opened does not create an
            // empty collection.
            if (_windows != null)
            {
                foreach (Window window in _windows.ToArray())
                {
                    try
                    {
                        CloseWindow(window);
                    }
                    catch (Exception ex)
                    {
                        TimedTrace.WriteException(ex);
                    }
                }
            }
        }



        /// <summary>
        /// Keeps exactly one Closing subscription per window held in the collection.
        /// </summary>
        private void WindowsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (Window oi in e.OldItems.OfType<Window>())
                {
                    oi.Closing -= VClosing;
                }
            }
            if (e.NewItems != null)
            {
                foreach (Window ni in e.NewItems.OfType<Window>())
                {
                    ni.Closing += VClosing;
                }
            }
        }

        /// <summary>
        /// Runs for every tracked window's Closing: drops it from the collection, brings the main
        /// window forward and calls the focus callback.
        /// </summary>
        private void VClosing(object sender, CancelEventArgs e)
        {
            try
            {
                var win = sender as Window;
                if (win != null)
                {
                    var el = win.Content as FrameworkElement;
                    Windows.Remove(win);
                }
                // Throws if the application or main window is gone; that is caught and logged
                // below.
                Application.Current.MainWindow.Activate();
                RestoreFocus();
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
            }
        }

        public void CloseWindow(Window window)
        {
            if (window != null)
            {
                // Tool dialogs close through their own CloseDialog rather than Window.Close.
                var tool = window as IToolDialog;
                if (tool != null)
                {
                    tool.CloseDialog();
                }
                else 
                window.Close();
            }
        }

        public void ActivateWindow(Window window)
        {
            // A null window is ignored.
            window?.Activate();
        } 

       

        /// <summary>
        /// Показывает ошибку в модальном окне
        /// </summary>
        /// <param name="error"></param>
        public virtual void ShowError(string error)
        {
            // Nothing is recorded or shown unless the static switch is on.
            if (!ShowErrorsEnabled) return;
            // Queued asynchronously, so this returns at once from any thread and does nothing
            // without a dispatcher.
            MainVisualDispatcher?.BeginInvoke(new Action(() =>
            {
                // Caps the history: at 1001 entries the oldest is removed before the new one is
                // added.
                if (Errors.Count > 1000)
                    Errors.RemoveAt(0);
                Errors.Add(error);
                // One shared error window accumulates text; each error gets a timestamped header
                // and a line break when text already exists.
                var win = ErrorWindow.Instance;
                if (!Equals(win, Application.Current.MainWindow))
                {
                    win.Owner = Application.Current.MainWindow;
                }
                if (!string.IsNullOrEmpty(win.Text.Text))
                {
                    win.Text.Text += "\r\n";
                }
                win.Text.Text += "--------" + DateTime.Now + "--------\r\n" + error;
                win.Show();

            }));
                   
      }

        /// <summary>
        /// Показать диалоговое сообщение с возможностью ввода данных с заданными кнопками
        /// </summary>
        /// <param name="message">Текст спрашивающий текст</param>
        /// <param name="buttons">Возможные кнопки</param>
        /// <param name="input">Введенные данные</param>
        /// <returns></returns>
        public virtual string ShowInput(string message, string[] buttons, out string input)
        {
            // Calls InternalShowDialog on the current thread, without the dispatcher check that
            // ShowDialog performs.
            return InternalShowDialog(message, buttons, true, out input);
        }

        public virtual string ShowDialog(string message, string[] buttons, string[] checkboxItems = null, List<bool> selectedIndexes = null, TextAlignment textAlign = TextAlignment.Center)
        {
            // Receives the input box text, which this method discards.
            string nullinput;
            
          
            if (MainVisualDispatcher == null) return null;
            // Runs inline on the UI thread and otherwise blocks the caller until the user answers
            // on the dispatcher thread.
            if (Thread.CurrentThread == MainVisualDispatcher.Thread) return InternalShowDialog(message, buttons, false, out nullinput, checkboxItems, selectedIndexes, textAlign);
        
            return MainVisualDispatcher.Invoke(() => InternalShowDialog(message, buttons, false, out nullinput, checkboxItems, selectedIndexes, textAlign));
        }

        /// <summary>
        /// Показывает диалоговое окно, и возвращает нажатую кнопку в диалоге.
        /// </summary>
        /// <param name="message">Текст диалога.</param>
        /// <param name="buttons">Кнопки диалога</param>
        /// <returns>Текст кнопки, нажатой в диалоге</returns>
        protected virtual string InternalShowDialog(string message, string[] buttons, bool useinput, out string input,
            string[] checkboxItems = null, List<bool> selectedIndexes = null, TextAlignment textAlign = TextAlignment.Center)
        {
            // Set first so the out parameter holds null if an exception is thrown before the text
            // is read.
            input = null;
            try
            {
                if (System.Windows.Application.Current == null) return null;
                // One shared dialog window is reconfigured on each call, so all its properties are
                // set before it is shown.
                ShowDialogWindow win = ShowDialogWindow.Instance;
                // The main window becomes owner only while it exists and is visible.
                if (!Equals(win, Application.Current.MainWindow) && Application.Current.MainWindow != null && Application.Current.MainWindow.IsVisible)
                {
                    win.Owner = Application.Current.MainWindow;
                }
                win.UseInput = useinput;
                win.Text.Text = message;
                win.Text.TextAlignment = textAlign;
                win.Buttons = buttons;
                // The list instance is handed to the window, and callers such as AskUser read
                // checkbox states from that same list afterwards.
                win.SelectedIndexes = selectedIndexes;
                win.CheckBoxes = checkboxItems;
                win.ShowDialog();
                RestoreFocus();
                // Read even when useinput is false; ShowDialog drops it.
                input = win.InputTextBox.Text;
                return win.Result;
            }
            catch
            {
                // Any failure, including a missing application, gives null instead of a button
                // text.
                return null;
            }
        }

        /// <summary>
        /// Optional callback invoked after modal dialogs, file dialogs and window closing; null
        /// means nothing happens.
        /// </summary>
        private Action RestoreFocusDelegate;


        /// <summary>
        /// Replaces any earlier callback; passing null turns focus restoring off, as
        /// ClearAfterProjectClose does.
        /// </summary>
        public void SetRestoreFocus(Action setFocusAction)
        {
            RestoreFocusDelegate = setFocusAction;
        }

        private void RestoreFocus()
        {
            if (RestoreFocusDelegate != null)
                RestoreFocusDelegate();
        }

        /// <summary>
        /// Shows the message with a single OK button, then logs the exception, if given, with the
        /// message attached.
        /// </summary>
        public virtual void Show(string header, string message, Exception writeToLogException = null)
        {
            ShowDialog(message, new[] { "OK" });
            RestoreFocus();
            if (writeToLogException != null)
                TimedTrace.WriteException(false, writeToLogException, new object[] { message });
        }

        /// <summary>
        /// Диспетчер UI потока
        /// </summary>
        public Dispatcher MainVisualDispatcher { get; set; } = null;


        #region Invoke
        /// <summary>
        /// Выполняет переданный метод в UI потоке.
        /// Вернёт управление только тогда, когда переданный метод выполнится в UI потоке.
        /// </summary>
        /// <param name="method">Вызываемый метод.</param>
        /// <param name="priority">Приоритет UI операции.</param>
        public virtual void Invoke(Action method, DispatcherPriority priority = DispatcherPriority.Background)
        {
            // On the UI thread, or with no dispatcher, the method runs at once; from another
            // thread the call blocks until the dispatcher has run it.
            if (IsVisualThread())
            {
                method();
                return;
            }
            MainVisualDispatcher?.Invoke(priority, method);
        }

        /// <summary>
        /// Выполняет переданный метод в UI потоке.
        /// </summary>
        /// <param name="method">Вызываемый метод.</param>
        /// <param name="priority">Приоритет UI операции.</param>
        public virtual void BeginInvoke(Action method, DispatcherPriority priority = DispatcherPriority.Background)
        {
            // Always queued, even on the UI thread, so the method runs later; it is skipped when
            // there is no dispatcher.
            MainVisualDispatcher?.BeginInvoke(priority, method);
        }

        public virtual void InvalidateRequerySuggested()
        {
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Same as BeginInvoke but at Render priority, ahead of Background work.
        /// </summary>
        public void CallFromUIThread(Action action)
        {
            MainVisualDispatcher?.BeginInvoke(DispatcherPriority.Render, action);
        }

        /// <summary>
        /// Выполнить все события в UI потоке.
        /// </summary>
        public void DoEvents()
        {
            // Works only with a dispatcher; the frame must be pushed on that dispatcher's thread.
            if (MainVisualDispatcher == null) return;
            // Create new nested message pump.
            DispatcherFrame nested = new DispatcherFrame();

            // ExitFrame is queued at Background priority, so queued work of higher priority runs
            // before the nested frame ends and PushFrame returns.
            MainVisualDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrame), nested);
            // Pump a nested dispatcher frame.
            Dispatcher.PushFrame(nested);
        }

        #endregion

        #region LazyInvoke

        /// <summary>
        /// Queues the action for the next 50 ms tick; queuing the same delegate again, or one
        /// already held by an interval timer, replaces its entry so it runs once.
        /// </summary>
        public virtual void LazyInvoke(Action action)
        {
            lock (_lazylock)
            {
                if (_actions.ContainsKey(action))
                {
                    _actions.Remove(action);
                }
                _actions.Add(action, _invokeTimer);
            }
        }

        /// <summary>
        /// Re-queuing the same delegate keeps only the latest parameter.
        /// </summary>
        public virtual void LazyInvoke(Action<object> action, object parameter)
        {
            lock (_lazylock)
            {
                if (_paremeterActions.ContainsKey(action))
                {
                    _paremeterActions.Remove(action);
                }
                _paremeterActions.Add(action, new Tuple<DispatcherTimer, object>(_invokeTimer, parameter));
            }
        }

        /// <summary>
        /// Only the parameterless queue is affected.
        /// </summary>
        public void RemoveInvoke(Action action)
        {
            lock (_lazylock)
            {
                _actions.Remove(action);
            }
        }

        /// <summary>
        /// Выполняет переданный метод в UI потоке с заданным интервалом.
        /// Если выполнение метода уже было запланировано, то таймер будет перезапущен.
        /// </summary>
        /// <param name="action">Метод.</param>
        /// <param name="interval">Интервал выполнения метода.</param>
        /// <param name="stopbefore">Остановить таймер перед запуском.</param>
        public virtual void LazyInvoke(Action action, double interval, bool stopbefore = false)
        {
            // Debounces the action: repeated calls within the interval push its run further out.
            InternalLazyInvoke(action, interval, stopbefore);
        }

        public void ClearAfterProjectClose()
        {
            // Detaches the shared interval timers and forgets them; later InternalLazyInvoke calls
            // build new ones.
            foreach (KeyValuePair<double, DispatcherTimer> t in _lazyTimers)
            {
                t.Value.Tick -= Tim_Tick;
            }
            _lazyTimers.Clear();
            SetRestoreFocus(null);
            _actions.Clear();
        }

        /// <summary>
        /// Запускает выполнение данного метода с заданным интервалом.
        /// </summary>
        /// <param name="action">Метод.</param>
        /// <param name="interval">Интервал выполнения метода.</param>
        /// <param name="stopbefore">stopbefore</param>
        public void InternalLazyInvoke(Action action, double interval, bool stopbefore)
        {
            lock (_lazylock)
            {
                DispatcherTimer tim;
                // Existing entries are matched by target and method name rather than delegate
                // equality, so a fresh lambda closing over the same object and method counts as
                // the same action.
                var ret =
                    _actions.Where<KeyValuePair<Action, DispatcherTimer>>(
                    c => c.Key.Target == action.Target && c.Key.Method.Name == action.Method.Name).ToList();
                if (ret.Count == 0)
                {
                    // All actions with the same interval share one timer, keyed by the exact
                    // double value.
                    if (!_lazyTimers.TryGetValue(interval, out tim))
                    {
                        // Runs at Background priority on the UI dispatcher, or on the calling
                        // thread's dispatcher when none is set.
                        tim = new DispatcherTimer(DispatcherPriority.Background, MainVisualDispatcher ?? Dispatcher.CurrentDispatcher) { Interval = TimeSpan.FromMilliseconds(interval) };
                        tim.Tick += Tim_Tick;
                        _lazyTimers.Add(interval, tim);
                    }

                    _actions.Add(action, tim);
                }
                else
                {
                    // The timer of the action already queued is reused and the new interval is
                    // ignored. Example: scheduling a with 300 ms at t=0 and again at t=200 stops
                    // and restarts its timer, so a runs once near t=500.
                    tim = ret.FirstOrDefault().Value;
                    tim.Stop();
                }
                // Stopping first makes the Start below count the interval again from this call.
                if (stopbefore)
                {
                    tim.Stop();
                }
                tim.Start();
            }
        }

        /// <summary>
        /// The timer is stopped, so it fires once per Start, and every action assigned to it runs
        /// in one batch.
        /// </summary>
        private void Tim_Tick(object sender, EventArgs e)
        {
            var tim = sender as DispatcherTimer;
            List<Action> acts = new List<Action>();
            lock (_lazylock)
            {
                tim.Stop();
                foreach (KeyValuePair<Action, DispatcherTimer> pair in _actions.ToArray())
                {
                    if (pair.Value == tim)
                    {
                        acts.Add(pair.Key);
                        _actions.Remove(pair.Key);
                    }
                }
            }
            // Actions run outside the lock; new schedules made by them go to a fresh batch.
            try
            {
                // After Dispose the collected actions are dropped; they have already been removed
                // from the queue.
                if (_disposed == false)
                {
                    foreach (Action action in acts)
                    {
                        action();
                    }
                }
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }
        }
        #endregion

        /// <summary>
        /// Активировать панель в элементах управления вида Ribbon/ToolStrip
        /// </summary>
        /// <param name="type"></param>
        public virtual void ActivateLegendPanel(string type)
        {
            // Works only when the main window's content is a ContentControl holding a
            // ProjectEditorControl; otherwise nothing happens.
            var win = Application.Current.MainWindow;
            if (win != null)
            {
                var contentControl = win.Content as ContentControl;
                var project = contentControl?.Content as ProjectEditorControl;

                if (project == null) return;
                
                var hostService = project.HostService;
                hostService.SetActiveLegendPanel(type);
            }
        }

        public LongOperationInfo CurrentLongOperationInfo { get; private set; }

        public ILongOperation CreateLongOperation(string name, int maxCount)
        {
            // With the UI disabled, callers get a stub that does not depend on the dispatcher.
            return EnableUI
                ? (ILongOperation)new LongOperation(name, maxCount, CurrentLongOperationInfo)
                : LongOperationStub.Create();
        }

        public void DoWithBusyIndicator(Action codeBlock, string actionName = "")
        {
            if (EnableUI)
            {
                BusyIndicatorManager.Instance.DoWithBusyIndicator(codeBlock, actionName);
            }
            else
            {
                codeBlock?.Invoke();
            }
        }

        /// <summary>
        /// The returned object is disposed to end the indication; a stub is returned when the UI is
        /// disabled.
        /// </summary>
        public IDisposable BusyIndicator(string actionName = "")
        {
            return EnableUI
                ? BusyIndicatorManager.Instance.BusyIndicator(actionName)
                : BusyIndicatorManager.Instance.BusyIndicatorStub();
        }

        #region Messages
        private SystemMessageCollection _messages;
        /// <summary>
        /// Created on first use; all message changes happen on the dispatcher thread through
        /// AddMessage and RemoveMessage.
        /// </summary>
        public SystemMessageCollection Messages => _messages ?? (_messages = new SystemMessageCollection());

        public void AddMessage(SystemMessage msg)
        {
            // Posts through the service registered in SystemServices, not necessarily this
            // instance; if none is registered the message is dropped.
            var ui = SystemServices.Instance.GetService<IUIService>();
            ui?.BeginInvoke(() => AddMessageInternal(msg), DispatcherPriority.Background);
        }

        private void AddMessageInternal(SystemMessage msg)
        {
            Type type = msg.GetType();
            // Messages without a SourceCondition are always added; with one, an existing message
            // of the same exact type, Source and condition is refreshed instead.
            SystemMessage[] msgs = msg.SourceCondition == null ? null :
                    Messages.Where(
                    c => c.Source == msg.Source && c.GetType() == type && Equals(c.SourceCondition, msg.SourceCondition)).ToArray();
            if (msgs != null && msgs.Length > 0)
            {
                // Refreshed duplicates get a new ActivateTime and their actions and message are
                // notified; the incoming msg is not added.
                foreach (SystemMessage systemMessage in msgs)
                {
                    systemMessage.ActivateTime = DateTime.Now;
                    foreach (var action in systemMessage.Actions)
                    {
                        action.NotifyCanDoButtonAction();
                    }
                    systemMessage.NotifyMessage();
                }
                if (msgs.Any(v => v.ShowWindowOnAdd))
                {
                    ShowDiagnosticWindow();
                }
            }
            else
            {
                // A new message is added before notification, and the diagnostic window opens if
                // it asks for that.
                msg.ActivateTime = DateTime.Now;
                Messages.Add(msg);
                if (msg.ShowWindowOnAdd)
                {
                    ShowDiagnosticWindow();
                }
                foreach (var action in msg.Actions)
                {
                    action.NotifyCanDoButtonAction();
                }
                msg.NotifyMessage();
            }
        }

        public void RemoveMessage(ItemInstance inst, Type type = null, object sourceCondition = null)
        {
            var ui = SystemServices.Instance.GetService<IUIService>();
            // Queued at Background priority like AddMessage, so an earlier queued add is handled
            // before this removal.
            ui?.BeginInvoke(() => RemoveMessageInternal(inst, type, sourceCondition), DispatcherPriority.Background);
        }
        #endregion

        public string ChooseFile(string filter)
        {
            OpenFileDialog dialog = new OpenFileDialog() { Filter = filter };
            // Focus is restored both when a file is chosen and when the dialog is cancelled;
            // cancel returns null.
            if (dialog.ShowDialog(Application.Current.MainWindow) == true)
            {
                RestoreFocus();
                return dialog.FileName;
            }

            RestoreFocus();
            return null;
        }

        public bool ShowCheсkBoxDialog(string[] checkboxItems,
            string dialogMessage,
            string dialogTitle,
            ref bool[] selectedIndexes)
        {
            CheckboxListDialog win = new CheckboxListDialog(checkboxItems,
                dialogMessage, dialogTitle, selectedIndexes);
            
            // On cancel the array passed by reference is left unchanged.
            if (win.ShowDialog() != true)
            {
                RestoreFocus();
                return false;
            }

            RestoreFocus();
            // On confirm the caller's array is replaced with the dialog's result.
            selectedIndexes = win.SelectedElementsResult;

            return true;
        }

        private void RemoveMessageInternal(ItemInstance inst, Type type, object sourceCondition)
        {
            // A message matches when its Source equals inst; null type or sourceCondition means
            // that criterion is not checked.
            SystemMessage[] msg = Messages.Where(c =>
            {
                if (Equals(c.Source, inst))
                {
                    if (type == null || c.GetType() == type)
                    {
                        return sourceCondition == null || Equals(c.SourceCondition, sourceCondition);
                    }
                }
                return false;
            }).ToArray();
            foreach (var systemMessage in msg)
            {
                // Each match is disposed before removal from the collection.
                systemMessage.Dispose();
                Messages.Remove(systemMessage);
            }
            if (Messages.Count == 0)
            {
                // Closes the diagnostic window once no messages remain, also when the list was
                // already empty.
                CloseDiagnosticWindow();
            }
        }

        public virtual void ShowDiagnosticWindow()
        {
            // Single-instance and non-modal; if the window is already open, InternalShowWindow
            // returns null and that window is left as is.
            ShowWindow(typeof(SystemDiagnosticWindow), Messages, false, true);
        }

        public virtual void CloseDiagnosticWindow()
        {
            // Closing the window runs VClosing, which removes it from Windows.
            Window find = Windows.FirstOrDefault(c => c.GetType() == typeof(SystemDiagnosticWindow));
            find?.Close();
        }


        public bool AskUser(string message, out bool remember)
        {
            // One checkbox whose state the dialog writes into this list, read back as remember.
            var v = new List<bool>() { false };
            // The answer is true only when the returned button text equals the "yes" resource; a
            // cancelled or failed dialog gives null and so false.
            var ret = ShowDialog(message, new[] { Resources.ProjectVersionConverterService_DoUpdateIfNeed_Да, Resources.ProjectVersionConverterService_DoUpdateIfNeed_Нет },
                new[] { Resources.Запомнить_выбор }, v) == Resources.ProjectVersionConverterService_DoUpdateIfNeed_Да;
            this.RestoreFocus();

            remember = v[0];
            return ret;
        }

        public void Dispose()
        {
            // Pending Tim_Tick batches check this flag and skip their actions.
            _disposed = true;
            if (_invokeTimer != null)
            {
                // Stops the 50 ms timer and detaches its handler, so queued LazyInvoke actions no
                // longer run.
                _invokeTimer.Stop();
                _invokeTimer.Tick -= InvokeTimerTick;
            }
            // Interval timers are stopped and forgotten under the same lock the scheduling methods
            // use.
            lock (_lazylock)
            {
                foreach (var t in _lazyTimers)
                {
                    t.Value.Stop();
                }
                _lazyTimers.Clear();
                _actions.Clear();
            }
            if (_windows != null)
            {
                // Detaching here means windows added later through a new collection are tracked
                // from scratch; the next Windows access creates that collection.
                _windows.CollectionChanged -= WindowsCollectionChanged;
                _windows = null;
            }
        }
    }
}
