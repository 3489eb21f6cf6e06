/*
 * Collects progress reports from a stack of LongOperation instances and forwards them to optional
 * callbacks and, through a dispatcher, to the OnNotifyOperation and OnLongOperationProgress
 * events. It remembers the last reported text and value, which LongOperation uses for throttling
 * and DisplayText reuses as the current position. StartStop and ReportProgress together track
 * IsRunning. A start may be hidden, but the first progress report still raises the running event
 * and marks that the matching stop must be announced too.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;


namespace AlvaVio.Framework.Core.Services.Project.LongOperations
{
    public class LongOperationInfo : ILongOperationInfo
    {
        public event NotifyLongOperation OnNotifyOperation = delegate { };
        public event NotifyLongOperationProgress OnLongOperationProgress = delegate { };

        private Action<string, double> m_OnProgress;
        private Action<bool> m_OnStartStop;
        private Dispatcher m_Dispatcher;
        private DispatcherPriority m_DispatcherPriority;

        /// <summary>
        /// Notifications go to the given dispatcher at the given priority.
        /// </summary>
        public LongOperationInfo(DispatcherPriority dispatcherPriority, Dispatcher dispatcher)
        {
            m_DispatcherPriority = dispatcherPriority;
            m_Dispatcher = dispatcher;
        }

        /// <summary>
        /// Also calls onProgress with each report and onStartStop with each start and stop.
        /// </summary>
        public LongOperationInfo(DispatcherPriority dispatcherPriority, Dispatcher dispatcher, Action<string, double> onProgress, Action<bool> onStartStop)
            : this(dispatcherPriority, dispatcher)
        {
            m_OnProgress = onProgress;
            m_OnStartStop = onStartStop;
        }

        public LongOperationInfo()
        {
        }

        public string LastReportedDisplayText { get; private set; }
        public double? LastReportedProgressValue { get; private set; }
        public bool IsRunning { get; private set; }

        private bool m_UndoDoNotReportStartStop;
        private bool m_FirstTime;
        
        /// <summary>
        /// Shared by all operations using this info. LongOperation pushes on construction and pops
        /// on Dispose, and GetCurrentLongOperation peeks at the top.
        /// </summary>
        Stack<ILongOperation> ILongOperationInfo.Stack { get; } = new Stack<ILongOperation>();

        public void Reset()
        {
            this.LastReportedDisplayText = null;
            this.LastReportedProgressValue = null;
        }

        // Just in case VM forgot to unsubscribe from events
        public void ResetEventHandlers()
        {
            this.OnNotifyOperation = null;
            this.OnLongOperationProgress = null;
        }

        void ILongOperationInfo.ReportProgress(string displayText, double progressValue)
        {
            // Example: "Loading: Model" becomes "Loading: model", since everything after the first
            // character is lowercased.
            displayText = LongOperationInfo.ToFirstUpperLetterCase(displayText);
            this.LastReportedDisplayText = displayText;
            this.LastReportedProgressValue = progressValue;

            if (m_OnProgress != null)
                m_OnProgress(displayText, progressValue);

            var tmpDispatcherPriority = m_DispatcherPriority;
            // StartStop(true) sets m_FirstTime, so the first report after a start goes at Send
            // priority and later ones at the configured priority.
            if (m_FirstTime)
            {
                m_FirstTime = false;
                tmpDispatcherPriority = DispatcherPriority.Send;
            }

            // Covers a start whose notification was suppressed. Setting m_UndoDoNotReportStartStop
            // makes the later stop notify as well, so listeners see a matching running and stopped
            // pair.
            if (!IsRunning)
            {
                m_UndoDoNotReportStartStop = true;
                IsRunning = true;
                DoOnUi(
                    () => 
                    {
                        OnNotifyOperation?.Invoke(this, new NotifyLongOperationEventArgs(isRunning: true));
                    },

                    tmpDispatcherPriority);
            }

            DoOnUi(
                () => OnLongOperationProgress?.Invoke(this, new NotifyLongOperationProgressEventArgs(displayText, progressValue)),
                tmpDispatcherPriority);
        }

        private void DoOnUi(Action codeBlock, DispatcherPriority dispatcherPriority)
        {
            // Dispatcher.Invoke runs synchronously, so the reporting thread waits for the
            // handlers. With no dispatcher, as after the parameterless constructor, no events are
            // raised, but m_OnProgress still runs.
            m_Dispatcher?.Invoke(dispatcherPriority, codeBlock);
        }

        void ILongOperationInfo.StartStop(bool isRunning, bool doNotReport = false)
        {
            m_FirstTime = isRunning;
            m_OnStartStop?.Invoke(isRunning);
            if (doNotReport == false || m_UndoDoNotReportStartStop)
            {
                IsRunning = isRunning;
                m_Dispatcher?.Invoke(
                    DispatcherPriority.Send,
                    new Action(() =>
                    {
                        OnNotifyOperation?.Invoke(this, new NotifyLongOperationEventArgs(isRunning));
                    }));
            }
            // On stop the flag and the last reported values are cleared, so the next operation's
            // throttling starts from 0.
            if (isRunning == false)
            {
                m_UndoDoNotReportStartStop = false;
                this.Reset();
            }
        }

        public void DisplayText(string displayText)
        {
            displayText = LongOperationInfo.ToFirstUpperLetterCase(displayText);
            // Keeps the last progress value, or 0 if none has been reported since the last reset.
            this.AsInterface().ReportProgress(displayText, LastReportedProgressValue ?? 0);
        }

        /// <summary>
        /// Null stays null, and a single character or an empty string is just uppercased.
        /// </summary>
        private static string ToFirstUpperLetterCase(string str)
        {
            if (str != null)
            {
                if (str.Length > 1)
                {
                    return Char.ToUpper(str[0]) + str.Substring(1).ToLower();
                }
                else
                {
                    return str.ToUpper();
                }
            }
            else
            {
                return null;
            }
        }
    }
}
