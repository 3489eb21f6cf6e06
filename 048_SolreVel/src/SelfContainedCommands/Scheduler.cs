/*
 * Runs an action once after a delay. Each call builds a ScheduledTask holding a one-shot
 * System.Timers.Timer and keeps it in a dictionary keyed by the action while it is pending. When
 * the timer elapses, the task releases its timer and invokes the action on the timer's thread. It
 * then raises TaskComplete, and Scheduler uses that event to remove the entry.
 */
using System;
using System.Collections.Concurrent;
using System.Timers;

namespace SolreVel.SelfContainedCommands
{
  public class Scheduler
  {
    private readonly ConcurrentDictionary<Action, ScheduledTask> _scheduledTasks =
      new ConcurrentDictionary<Action, ScheduledTask>();

    public void Execute(Action action, int timeoutMs)
    {
      var task = new ScheduledTask(action, timeoutMs);
      task.TaskComplete += RemoveTask;
      // When the same action is already pending, TryAdd fails but this timer still starts. The
      // action then runs twice, and the first completion removes the single entry.
      _scheduledTasks.TryAdd(action, task);
      task.Timer.Start();
    }

    private void RemoveTask(object sender, EventArgs e)
    {
      var schTask = (ScheduledTask) sender;
      schTask.TaskComplete -= RemoveTask;
      ScheduledTask task;
      _scheduledTasks.TryRemove(schTask.Action, out task);
    }

    private class ScheduledTask
    {
      internal readonly Action Action;
      internal Timer Timer;
      internal EventHandler TaskComplete;

      public ScheduledTask(Action action, int timeoutMs)
      {
        Action = action;
        Timer = new Timer {Interval = timeoutMs, AutoReset = false};
        Timer.Elapsed += TimerElapsed;
      }

      private void TimerElapsed(object sender, ElapsedEventArgs e)
      {
        // The timer fires only once (AutoReset is off); here it is stopped and released.
        Timer.Stop();
        Timer.Elapsed -= TimerElapsed;
        Timer = null;
        Action.Invoke();
        TaskComplete(this, EventArgs.Empty);
      }
    }
  }
}
