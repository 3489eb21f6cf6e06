/*
 * Tracks the progress of a long task as a queue of ascending milestones on a 0–100 scale and
 * reports them through a shared LongOperationInfo, which raises the UI notifications. A top-level
 * operation spans 0 to 100. A nested operation takes the interval between its parent's last and
 * next milestone and splits it again, so every level reports on the same absolute scale. Each
 * instance pushes itself onto the info's stack when built, and Dispose pops the top entry, so
 * operations must be disposed innermost first. Small moves are throttled, and the tick that
 * reaches the last milestone forces a report with the completion text.
 */
using AlvaVio.Library.Extensions;
using AlvaVio.Library.Gui;
using AlvaVio.Library.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.Core.Services.Project.LongOperations
{
    public class LongOperation : CursorChanger, ILongOperation
    {
        public const double MaxProgressLength = 100;
        /// <summary>
        /// The comparison is against the shared info's last reported value, not this instance's.
        /// With steps of 0.25, roughly every fourth tick reports.
        /// </summary>
        public const double MinProgressDeltaWorthReporting = 1; //We do not want to report (and redraw splash screen and toolbar) too often,
        //Thus we do not report if changes of carret positions are small
        private const int DefaultWeight = 1;
        private const string Delimiter = ": ";
        private bool m_IsNameDetalizationBlocked;
        private LongOperationInfo m_loInfo;
        private Action m_OnDispose;
        private string m_Name;
        private string m_TmpDisplayName;
        /// <summary>
        /// Holds the milestones not yet reached, in ascending order. m_LastDequedMilestone keeps
        /// the last one removed, so once the queue is empty every further dequeue returns the final
        /// value.
        /// </summary>
        private Queue<double> m_ProgressMilestones = new Queue<double>();
        private double m_LastDequedMilestone;
        private string m_DisplayTextOnCompletion;
        /// <summary>
        /// Four hex characters of a new GUID, used only to label this instance in the debug log
        /// indent.
        /// </summary>
        private readonly string Id = new string(Guid.NewGuid().ToString("N").Take(4).ToArray());
        /// <summary>
        /// Set when the step count is zero or less. Such an instance reports nothing, ignores ticks
        /// and hands out stubs for nested operations.
        /// </summary>
        private bool m_hasZeroSteps;

        public readonly bool IsDebugLogging = false; // Writes a tree structure of long operations to the debug log file
        //Long operation with 1 tick is no more reports as a top level longOperation or a nested one
        private bool m_IsShortAndTopLevel;

        private IndentDebug m_IndentDebug;

        public string Name
        {
            get
            {
                return m_Name;
            }
        }

        /// <summary>
        /// Both other constructors chain here, so every instance is pushed onto the stack, which is
        /// how GetCurrentLongOperation finds the innermost live operation.
        /// </summary>
        private LongOperation(string name, LongOperationInfo loInfo, string displayTextOnCompletion)
            : base(false)
        {
            m_Name = name;
            if (this.IsDebugLogging)
            {
                m_IndentDebug = SharpDebug.CreateIndent("LO_" + Id + Delimiter + name);
                SharpDebug.FileWriteLine("BEGIN: " + m_Name);
                SharpDebug.FileLoggerIndent++;
            }
            if (loInfo == null)
            {
                throw new ArgumentNullException();
            }
            LongOperationsHelper.AsInterface(loInfo).Stack?.Push(this);
            m_loInfo = loInfo;
            m_DisplayTextOnCompletion = displayTextOnCompletion;
        }

        public LongOperation(string name, int maxCount, LongOperationInfo longOperationInfo, Action onDispose = null, string displayTextOnCompletion = null)
            : this(name, longOperationInfo, displayTextOnCompletion ?? name)
        {
            m_IsShortAndTopLevel = maxCount == 1;
            // The one-step flag is passed as doNotReport, so LongOperationInfo raises no running
            // notification for such an operation unless progress is reported later.
            LongOperationsHelper.AsInterface(m_loInfo).StartStop(true, m_IsShortAndTopLevel);
            // Example: maxCount 4 gives milestones 0, 25, 50, 75, 100. The first is dequeued below
            // as the starting position, and each of the four ticks takes one more.
            InitProgressMilestones(0, MaxProgressLength, maxCount);
            // Only the public constructor sets this, so only top-level operations send the stop
            // signal on Dispose. Nested ones built by the protected constructor leave it null.
            m_OnDispose = () =>
            {
                LongOperationsHelper.AsInterface(m_loInfo).StartStop(false, m_IsShortAndTopLevel);
                if (onDispose != null)  onDispose();
            };

            if (m_IsShortAndTopLevel == false) // do not show top level LO with 1 step
            {
                ForceReportProgress(m_Name, DequeueMilestone());
            }
            else
            {
                // for zero-step long ops
                DequeueMilestone();
            }
        }

        /// <summary>
        /// Used for nested operations: min and max are the parent's interval, and
        /// displayTextOnCompletion is the parent's name, so finishing the child shows the parent's
        /// name at the interval's end.
        /// </summary>
        protected LongOperation(string name, int maxCount, LongOperationInfo longOperationInfo,
                                double minProgressValue, double maxProgressValue, string displayTextOnCompletion = null, bool blockNameDetalization = false)
            : this(name, longOperationInfo, displayTextOnCompletion ?? name)
        {
            InitProgressMilestones(minProgressValue, maxProgressValue, maxCount);
            // Reports the interval's start at once under the child's name. With maxCount 0 the
            // call returns early because m_hasZeroSteps is set.
            ForceReportProgress(name, DequeueMilestone());
        }

        private void InitProgressMilestones(double min, double max, int count)
        {
            if (count > 0)
            {
                // Enqueues count + 1 values from min to max. With min 25, max 50 and count 5 that
                // is 25, 30, 35, 40, 45, 50. Repeated floating-point addition can leave the last
                // value slightly off max.
                var len = (max - min) / count;
                var minProgress = min;

                var counter = 0;
                while (counter <= count)
                {
                    m_ProgressMilestones.Enqueue(minProgress);
                    counter++;

                    minProgress += len;
                }
            }
            else
            {
                m_hasZeroSteps = true;
            }
        }

        /// <summary>
        /// Takes count milestones, the extra ones in BeforeTick. While milestones remain, progress
        /// is reported only if it moved by at least MinProgressDeltaWorthReporting. The tick that
        /// empties the queue forces a report of the completion text, and ticks past the end keep
        /// forcing it at the final value. doNotReport and one-step operations suppress both
        /// reports.
        /// </summary>
        public void Tick(int count = 1, bool doNotReport = false)
        {
            if (!BeforeTick(count))
                return;

            var progressValue = DequeueMilestone();
            if (doNotReport == false && m_IsShortAndTopLevel == false && m_ProgressMilestones.Count > 0)
            {
                ReportProgressIfWorthReporting(m_TmpDisplayName ?? m_Name, progressValue);
                m_TmpDisplayName = null;
            }
            else if (doNotReport == false && m_IsShortAndTopLevel == false) // last Tick();
            {
                this.ForceReportProgress(m_DisplayTextOnCompletion, progressValue);
            }
            this.WriteLog("----- tick without text -----");
        }

        /// <summary>
        /// Shows "name: detail". A report is forced when the integer part of the position changes,
        /// e.g. 25.9 to 26.1 but not 25.4 to 25.9; otherwise only the throttled report is tried.
        /// </summary>
        private void TickAndText(string nameDetalization, int count = 1)
        {
            if (!BeforeTick(count))
                return;

            var displayText = m_Name + Delimiter + nameDetalization;
            var lastPreviousPixel = m_LastDequedMilestone;
            var progressValue = DequeueMilestone();
            if (m_IsNameDetalizationBlocked == false && (int)lastPreviousPixel != (int)m_LastDequedMilestone)
            {
                this.ForceReportProgress(displayText, m_LastDequedMilestone);
            }
            else if (m_IsShortAndTopLevel == false)
            {
                this.ReportProgressIfWorthReporting(displayText, m_LastDequedMilestone);
            }
            this.WriteLog(nameDetalization);
        }

        /// <summary>
        /// Returns false, consuming nothing, for a zero-step or disposed operation or a count of
        /// zero or less. Otherwise it dequeues count − 1 milestones so the caller's own dequeue
        /// makes count. Tick(3) on 0, 25, 50, 75, 100 after the start moves from 0 to 75.
        /// </summary>
        private bool BeforeTick(int count)
        {
            if (m_hasZeroSteps == true)
            {
                return false;
            }

            if (m_loInfo == null)
            {
                return false;
            }
            if (count == 0 || m_hasZeroSteps == true)
            {
                return false;
            }
            if (count < 0)
            {
                return false;
            }

            int remainderCount = count - 1;
            for (int cnt = 1; cnt <= remainderCount; cnt++)
            {
                DequeueMilestone();
            }

            return true;
        }

        /// <summary>
        /// Each overload passes this instance's name, a new name or name plus detail, and ORs in
        /// this instance's block flag.
        /// </summary>
        public ILongOperation StartNestedLongOperation(int maxCount, bool blockFutherNameDetalization = false)
        {
            if(m_hasZeroSteps == true)
            {
                //CreateLongOperationStub
                return LongOperationStub.Create();
            }
            return this.StartNestedLongOperation(m_Name, maxCount, DefaultWeight, blockFutherNameDetalization || m_IsNameDetalizationBlocked);
        }

        public ILongOperation StartNestedLongOperation(string newName, int maxCount, bool blockFutherNameDetalization = false)
        {
            if (m_hasZeroSteps == true)
            {
                //CreateLongOperationStub
                return LongOperationStub.Create();
            }
            return this.StartNestedLongOperation(newName, maxCount, DefaultWeight, blockFutherNameDetalization || m_IsNameDetalizationBlocked);
        }

        public ILongOperation StartNestedLongOperation(int maxCount, string nameDetalization, bool blockFutherNameDetalization = false)
        {
            if (m_hasZeroSteps == true)
            {
                //CreateLongOperationStub
                return LongOperationStub.Create();
            }
            return this.StartNestedLongOperation(m_Name + Delimiter + nameDetalization, maxCount, DefaultWeight, blockFutherNameDetalization || m_IsNameDetalizationBlocked);
        }

        /// <summary>
        /// Starting a child consumes weight parent milestones, just as a Tick would. Example: a
        /// parent at 25 with 50, 75, 100 left gives the child the interval 25 to 50 and leaves the
        /// parent at 50. Throws once the parent is disposed.
        /// </summary>
        private ILongOperation StartNestedLongOperation(string name, int maxCount, int weight, bool blockNameDetalization)
        {
            if (m_loInfo == null)
            {
                throw new Exception("LongOperation is disposed");
            }
            if (weight <= 0)
            {
                throw new ArgumentException("StartNestedLongOperation() has input parameter 'weight', which should be > 0");
            }
            double curMinProgress = m_LastDequedMilestone;

            bool WeightNot1 = weight != DefaultWeight;
            if (WeightNot1)
            {
                int remainderCount = weight - 1;
                for (int cnt = 1; cnt <= remainderCount; cnt++)
                {
                    DequeueMilestone();
                }
            }

            double curMaxProgress = DequeueMilestone();
            return new LongOperation(name, maxCount, m_loInfo, curMinProgress, curMaxProgress, m_Name, blockNameDetalization);
        }

        /// <summary>
        /// Сообщает о прогрессе, только если его изменение достаточно велико, чтобы пользователь увидел изменения.
        /// </summary>
        private void ReportProgressIfWorthReporting(string displayText, double progressValue)
        {
            if (m_hasZeroSteps == true)
            {
                return;
            }
            // A null last value counts as 0. Because the value is shared, the threshold compares
            // against whichever level reported last.
            var previousProgress = m_loInfo.LastReportedProgressValue.HasValue ? m_loInfo.LastReportedProgressValue.Value : 0;
            if (progressValue - previousProgress >= MinProgressDeltaWorthReporting)
            {
                LongOperationsHelper.AsInterface(m_loInfo).ReportProgress(displayText ?? "", progressValue);
            }
        }

        private void ForceReportProgress(string displayText, double progressValue)
        {
            if (m_hasZeroSteps == true)
            {
                return;
            }
            LongOperationsHelper.AsInterface(m_loInfo).ReportProgress(displayText ?? "", progressValue);
        }

        private void ForceDisplayText(string displayText)
        {
            if (m_hasZeroSteps == true)
            {
                return;
            }
            LongOperationsHelper.AsInterface(m_loInfo).DisplayText(displayText);
        }

        /// <summary>
        /// Never fails on an empty queue: it returns the last value again, which lets extra ticks
        /// and zero-step constructors run through.
        /// </summary>
        private double DequeueMilestone()
        {
            if (m_ProgressMilestones.Count > 0)
            {
                m_LastDequedMilestone = m_ProgressMilestones.Dequeue();
            }
            return m_LastDequedMilestone;
        }

        public void SetName(string newName)
        {
            if (m_hasZeroSteps == true)
            {
                return;
            }
            newName = newName ?? "";
            m_Name = newName;
        }

        /// <summary>
        /// Prefixes the current name and shows the text at the last reported progress value without
        /// moving any milestone.
        /// </summary>
        public void DisplayText(string displayText)
        {
            if (m_hasZeroSteps == true)
            {
                return;
            }
            displayText = displayText ?? "";
            displayText = m_Name + Delimiter + displayText;
			this.WriteLog(displayText);

			ForceDisplayText(displayText);
        }

        /// <summary>
        /// Advances one step with the detail text, then shows it again through DisplayText, so the
        /// text appears even when the tick's own report was throttled.
        /// </summary>
        public void Tick(string displayText)
        {
            if (m_hasZeroSteps == true)
            {
                return;
            }
            TickAndText(displayText, 1);
            DisplayText(displayText);
        }

        /// <summary>
        /// Runs the top-level stop callback first, then pops the stack's top entry, which is this
        /// instance only when operations are disposed innermost first. Clearing m_loInfo makes
        /// later ticks no-ops and makes starting a nested operation throw.
        /// </summary>
        public void Dispose()
        {
            if (m_OnDispose != null)
                m_OnDispose();
            base.Dispose();

            int stackCount = m_loInfo?.AsInterface().Stack?.Count ?? 0;
            if (stackCount > 0)
            {
                var lo = m_loInfo.AsInterface().Stack.Pop();
            }

            m_loInfo = null;
#region IsDebugLogging
            if (this.IsDebugLogging)
            {
                m_IndentDebug.Dispose();
                SharpDebug.FileLoggerIndent--;

                SharpDebug.FileWriteLine("END: " + m_Name);
            }
#endregion
        }

        /// <summary>
        /// Writes a tree structure of long operations to the debug log file.
        /// </summary>
        public void WriteLog(string text)
        {
			// Does nothing unless IsDebugLogging is set, and that field is false here.
			if (this.IsDebugLogging)
			{
                m_IndentDebug.WriteLine("LO: " + text);
                SharpDebug.FileWriteLine(text);
			}
        }
    }
}
