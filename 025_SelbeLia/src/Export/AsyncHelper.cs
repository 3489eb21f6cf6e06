/*
 * Runs a chain of delegates, either inline or on a new STA thread, passing each delegate's return
 * value to the next one. When ShowProgress is set, a progress window is opened on the main
 * window's dispatcher. A one-second timer then copies the shared CurrentState into that window and
 * copies the window's cancel flag back into the state. Whether the chain finishes, is cancelled or
 * throws, the finally block closes the window, marks the ExportResult completed and notifies its
 * handlers. A handler that subscribes after completion is called at once with the stored
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Threading;
using AlvaVio.Library;
using AlvaVio.Library.CustomWindows;
using static AlvaVio.Library.MainWPF;

namespace SelbeLia.Export
{
    public static class AsyncHelper
    {
        /// <summary>
        /// Returns at once; subscribe to OperationCompleted on the result, which fires on the
        /// worker thread, or at once on the subscribing thread if the chain has already finished.
        /// </summary>
        public static ExportResult RunAsync(AsyncParam param)
        {
            // The result is attached to the parameter before the thread starts, because the worker
            // raises completion through ap.Result.
            ExportResult res = new ExportResult();
            param.Result = res;
            Thread t = new Thread(WorkerThread);
            // Apartment state can only be set before Start.
            t.SetApartmentState(ApartmentState.STA);
            t.Start(param);
            return res;
        }

        public static ExportResult RunSync(AsyncParam param)
        {
            ExportResult res = new ExportResult();
            param.Result = res;
            // Runs inline; OperationCompleted fires before this returns, and handlers attached
            // later run at once.
            WorkerThread(param);
            return res;
        }

        private static void WorkerThread(object param)
        {
            // A parameter of another type returns before the try, so Completed stays false and
            // OperationCompleted is never raised.
            AsyncParam ap = param as AsyncParam;
            if (ap == null) return;
            ProgressWindow progressWindow = null;
            Timer t = null;
            // The delegates, the timer callback and the progress window all share this one state
            // object, with no locking.
            CurrentState state = new CurrentState();
            ap.State = state;
            try
            {
                if (ap.ShowProgress)
                {
                    // Invoke is synchronous, so the window exists before the timer below can touch
                    // it.
                    MainWindow.Dispatcher.Invoke(DispatcherPriority.Send, new Action(() =>
                    {
                        progressWindow = new ProgressWindow();
                        progressWindow.Show();
                    }));
                    // A due time of 0 makes the first update immediate; later updates come every
                    // 1000 ms on a pool thread and are marshalled to the window's dispatcher.
                    t = new Timer(a =>
                                      {
                                          progressWindow.Dispatcher.Invoke(
                                              DispatcherPriority.Send,
                                              new Action(
                                                  () =>
                                                      {
                                                          progressWindow.Maximum = state.Maximum;
                                                          progressWindow.Value = state.Progress;
                                                          // The newest line is prepended on every tick, even
                                                          // when unchanged. For example, State "B" over an
                                                          // existing "A" gives "B\r\nA".
                                                          progressWindow.State = state.State + "\r\n" +
                                                                                 progressWindow.State;
                                                          progressWindow.Title = state.Title;
                                                          // This is the only path by which a cancel click
                                                          // reaches the delegates and the loop below.
                                                          state.Cancelled = progressWindow.Cancelled;
                                                      }));
                                      }, null, 0, 1000);
                }                

                // The first delegate receives null; each later one receives its predecessor's
                // return value.
                object lastObj = null;
                foreach (AsyncStruct asyncstr in ap.Delegates)
                {
                    // Cancellation is checked only between delegates. The return still runs the
                    // finally block, so completion fires, but Return is left unset.
                    if (state.Cancelled)
                        return;
                    lastObj = asyncstr.Delegate(lastObj, asyncstr.Parameter, state);
                }

                // Reached only when every delegate ran without cancellation or exception.
                ap.Return = lastObj;
            }
            catch (Exception exx)
            {
                // The exception is logged and swallowed; completion is still raised in finally,
                // with Return unset.
                TimedTrace.WriteException(false, exx);
            }
            finally 
            {
                // The timer is disposed before the window closes, which stops further scheduled
                // updates.
                if (t != null) t.Dispose();
                if (progressWindow != null)
                    progressWindow.Dispatcher.Invoke(DispatcherPriority.Send, new Action(progressWindow.Close));
                // Completed is set before handlers run, so they see it as true.
                ap.Result.Completed = true;
                ap.Result.OnOperationCompleted(new ExportCompletedArgs(ap));
            }
        }
    }

    public class AsyncParam
    {
        /// <summary>
        /// Assigned by WorkerThread before the first delegate runs.
        /// </summary>
        public CurrentState State;
        public ExportResult Result;
        public object Return;
        /// <summary>
        /// The delegates execute in list order; each one's output feeds the next.
        /// </summary>
        public List<AsyncStruct> Delegates = new List<AsyncStruct>();     
        public bool ShowProgress = true;
    }

    public class CurrentState
    {
        /// <summary>
        /// Written by the delegates and read by the timer callback; Cancelled is written by the
        /// timer from the window.
        /// </summary>
        public int Progress, Maximum;
        public bool Cancelled;
        public string State = "", Title = "";
    }

    public class ExportResult
    {
        /// <summary>
        /// The list doubles as the lock that guards it and completedArgs.
        /// </summary>
        readonly List<ExportCompletedDelegate> CompletedHandlers = new List<ExportCompletedDelegate>();
        /// <summary>
        /// Non-null once completion has been raised; late subscribers are replayed with it.
        /// </summary>
        private ExportCompletedArgs completedArgs;
        public bool Completed { get; set; }

        public event ExportCompletedDelegate OperationCompleted
        {
            add
            {
                ExportCompletedArgs done;
                // Adding the handler and reading completedArgs under one lock gives each handler
                // exactly one call. Either it is in OnOperationCompleted's snapshot, or it sees
                // the stored args here.
                lock (CompletedHandlers)
                {
                    CompletedHandlers.Add(value);
                    done = completedArgs;
                }
                // The replay runs outside the lock, on the subscribing thread.
                if (done != null && value != null) value(done);
            }
            remove { lock (CompletedHandlers) { CompletedHandlers.Remove(value); } }
        }

        public virtual void OnOperationCompleted(ExportCompletedArgs e)
        {
            List<ExportCompletedDelegate> handlers;
            lock (CompletedHandlers)
            {
                completedArgs = e;
                // Handlers are invoked from a copy, outside the lock, so a handler may subscribe
                // or unsubscribe without altering the list being enumerated.
                handlers = new List<ExportCompletedDelegate>(CompletedHandlers);
            }
            foreach (var handler in handlers)
            {
                handler(e);
            }
        }
    }

    public class ExportCompletedArgs
    {
        public ExportCompletedArgs(AsyncParam par)
        {
            Param = par;
        }

        public AsyncParam Param { get; set; }        
    }
}
