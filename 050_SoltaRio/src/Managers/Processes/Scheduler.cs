/*
 * Runs an action once after a delay on a System.Timers.Timer, keeping each pending task in a
 * dictionary keyed by its action until the action has run.
 */
using System;
using System.Collections.Concurrent;
using System.Timers;

namespace SoltaRio.Managers.Processes
{
    public class Scheduler
    {
        /// <summary>
        /// Holding the tasks here keeps their timers referenced until they fire; no method removes
        /// or stops a task early.
        /// </summary>
        private readonly ConcurrentDictionary<Action, ScheduledTask> _scheduledTasks
            = new ConcurrentDictionary<Action, ScheduledTask>();

        public void Execute(Action action, int timeoutMs)
        {
            var task = new ScheduledTask(action, timeoutMs);
            task.TaskComplete += RemoveTask;
            // If an equal delegate is already pending, this task is not stored but its timer still
            // starts, and whichever of the two finishes first removes the shared key.
            _scheduledTasks.TryAdd(action, task);
            task.Timer.Start();
        }

        private void RemoveTask(object sender, EventArgs e)
        {
            var task = (ScheduledTask)sender;
            task.TaskComplete -= RemoveTask;
            _scheduledTasks.TryRemove(task.Action, out _);
        }

        private class ScheduledTask
        {
            internal readonly Action Action;
            internal Timer Timer;
            internal EventHandler TaskComplete;

            public ScheduledTask(Action action, int timeoutMs)
            {
                Action = action;
                Timer = new Timer
                {
                    Interval = timeoutMs,
                    AutoReset = false,
                };
                Timer.Elapsed += TimerElapsed;
            }

            /// <summary>
            /// Runs on a thread pool thread. The timer fires only once (AutoReset is off), so the
            /// action runs only once.
            /// </summary>
            private void TimerElapsed(object sender, ElapsedEventArgs e)
            {
                Timer.Stop();
                Timer.Elapsed -= TimerElapsed;
                Timer = null;
                Action();
                // If the action throws, TaskComplete is not raised and the task stays in the
                // dictionary.
                TaskComplete(this, EventArgs.Empty);
            }
        }
    }
}
