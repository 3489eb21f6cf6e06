/*
 * Turns WPF element events into awaitable tasks. Each overload subscribes a one-shot handler that
 * unsubscribes itself and then completes a TaskCompletionSource. A null target yields an already
 * finished task.
 */
using System;
using System.Threading.Tasks;
using System.Windows;

namespace AlvaVio.Framework.UI.Helpers
{
    public static class AsyncExtension
    {
        /// <summary>
        /// Waits for the next LayoutUpdated even if the element is already loaded, so the task
        /// finishes only after a layout pass happens.
        /// </summary>
        public static async Task LoadWait(this FrameworkElement fe)
        {
            if (fe == null)
                return;

            var _ = fe.IsLoaded;
            var taskWaiter = new TaskCompletionSource<object>();
            EventHandler handler = null;
            handler = (sender, args) =>
            {
                fe.LayoutUpdated -= handler;
                taskWaiter.SetResult(null);
            };
            fe.LayoutUpdated += handler;
            await taskWaiter.Task;
        }

        public static async Task LoadWait(this Window fe)
        {
            if (fe == null)
                return;

            // Returns at once for a loaded window instead of waiting for another Loaded event.
            if (fe.IsLoaded)
                return;

            var taskWaiter = new TaskCompletionSource<object>();
            RoutedEventHandler handler = null;
            handler = (sender, args) =>
            {
                fe.Loaded -= handler;
                taskWaiter.SetResult(null);
            };
            fe.Loaded += handler;

            await taskWaiter.Task;
        }
    }
}
