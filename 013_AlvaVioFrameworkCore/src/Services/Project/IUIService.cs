/*
 * Contract for UI interaction: running work on the main visual dispatcher at once, asynchronously
 * or lazily; opening windows and dialogs; showing errors and messages; running long operations and
 * busy indicators; and clearing UI state after a project closes.
 */
namespace AlvaVio.Framework.Core.Services.Project
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Windows;
    using global::System.Windows.Threading;
    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Framework.Core.DataModel.Messages;
    using AlvaVio.Framework.Core.Services.Project.LongOperations;

    /// <summary>
    /// Сервис взаимодействия с пользовательским интерфейсом.
    /// </summary>
    public interface IUIService
    {
        Dispatcher MainVisualDispatcher { get; set; }

        /// <summary>
        /// Both Invoke and BeginInvoke default to Background priority, which WPF runs after input
        /// and rendering work.
        /// </summary>
        void Invoke(Action method, DispatcherPriority priority = DispatcherPriority.Background);

        void BeginInvoke(Action method, DispatcherPriority priority = DispatcherPriority.Background);

        void CallFromUIThread(Action action);

        void DoEvents();

        void LazyInvoke(Action action);

        void LazyInvoke(Action<object> action, object parameter);

        /// <summary>
        /// This overload adds an interval and a stopBefore flag that defaults to false.
        /// </summary>
        void LazyInvoke(Action action, double interval, bool stopBefore = false);

        void RemoveInvoke(Action action);

        bool? ShowWindow(Type windowType, object dataContext, bool isDialog = false, bool isSingle = false, object owner = null);

        bool? OpenWindow(object window, bool isDialog = false, object dataContext = null, object owner = null, bool closeExist = false);

        void CloseWindows(ItemInstance inst);

        void CloseAllWindows();

        /// <summary>
        /// Returns a string. The checkbox items and the selectedIndexes list are optional, and text
        /// is centered by default.
        /// </summary>
        string ShowDialog(string message, string[] buttons, string[] checkboxItems = null, List<bool> selectedIndexes = null, TextAlignment textAlign = TextAlignment.Center);

        string ShowInput(string message, string[] buttons, out string input);

        void ShowError(string error);

        void Show(string header, string message, Exception WriteToLogException = null);

        void ShowDiagnosticWindow();

        bool EnableUI { get; }

        void InvalidateRequerySuggested();

        void ActivateLegendPanel(string title);

        void AddMessage(SystemMessage msg);

        void RemoveMessage(ItemInstance inst, Type type = null, object sourceCondition = null);

        string ChooseFile(string filter);

        /// <summary>
        /// selectedIndexes is passed by ref, so the method may replace the caller's array.
        /// </summary>
        bool ShowCheсkBoxDialog(string[] checkboxItems, string dialogMessage, string dialogTitle, ref bool[] selectedIndexes);

        bool AskUser(string message, out bool remember);

        LongOperationInfo CurrentLongOperationInfo { get; }

        /// <summary>
        /// The new operation gets a name and a maximum tick count.
        /// </summary>
        ILongOperation CreateLongOperation(string name, int maxCount);

        void DoWithBusyIndicator(Action codeBlock, string actionName = "");

        /// <summary>
        /// Returns an IDisposable, so the indicator can wrap a using block; DoWithBusyIndicator
        /// takes the block as a delegate instead.
        /// </summary>
        IDisposable BusyIndicator(string actionName = "");

        void SetRestoreFocus(Action setFocusAction);

        void ClearAfterProjectClose();
    }
}
