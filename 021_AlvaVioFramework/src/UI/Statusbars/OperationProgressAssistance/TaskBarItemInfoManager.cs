/*
 * Mirrors a long operation's progress onto a window's taskbar item. Progress events only store
 * values, and a per-frame rendering callback writes the stored value to the taskbar. Start and
 * stop notifications set the progress state, and stopping resets every stored value to zero.
 */
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shell;

namespace AlvaVio.Framework.UI.Statusbars.OperationProgressAssistance
{
    public class TaskBarItemInfoManager
    {
        /// <summary>
        /// Values are percentages from 0 to 100. Updated is the newest converted value, Delayed the
        /// one before it, and LastShown the last value written to the taskbar.
        /// </summary>
        private double UpdatedProgressValue = 0;
        private double DelayedProgressValue = 0;
        private double LastShownDelayedProgressValue = 0;

        private TaskbarItemInfo m_TaskbarItemInfo;
        private bool m_IsRunning = false;
        private bool m_IndicateInstantIndeterminate = false;
        private ProgressValueConverter m_ProgressValueConverter;
        private LongOperationInfo m_LongOperationInfo;

        public TaskBarItemInfoManager(LongOperationInfo longOperationInfo, TaskbarItemInfo taskBarItemInfo, ProgressValueConverter progressValueConverter = null, bool indicateInstantIndeterminate = false)
        {
            m_LongOperationInfo = longOperationInfo;
            m_TaskbarItemInfo = taskBarItemInfo;
            m_IndicateInstantIndeterminate = indicateInstantIndeterminate;
            m_ProgressValueConverter = progressValueConverter;

            m_LongOperationInfo.OnLongOperationProgress += (s, e) => SetProgressValue(e.ProgressValue);
            m_LongOperationInfo.OnNotifyOperation += (s, e) => StartStop(e.IsRunning);

            // Rendering fires once per frame on the UI thread, so the taskbar is written at most
            // once per frame, however often progress arrives.
            CompositionTarget.Rendering += (s, e) => ShowDelayedProgressValueIfChanged();
        }

        private void ShowDelayedProgressValueIfChanged()
        {
            if (!m_IsRunning)
                return;

            if (LastShownDelayedProgressValue != DelayedProgressValue)
            {
                LastShownDelayedProgressValue = DelayedProgressValue;

                // In instant-indeterminate mode, the first shown value above zero switches the
                // state from Indeterminate to Normal.
                if (DelayedProgressValue > 0 && m_IndicateInstantIndeterminate)
                {
                    m_TaskbarItemInfo.ProgressState = TaskbarItemProgressState.Normal;
                }
                m_TaskbarItemInfo.ProgressValue = DelayedProgressValue / 100;
            }
        }

        private void SetProgressValue(double value)
        {
            // The display lags one event behind. After events 10, 20 and 30, Delayed is 20 and the
            // next frame shows 0.2; 30 appears only once another event arrives.
            DelayedProgressValue = UpdatedProgressValue;

            UpdatedProgressValue = m_ProgressValueConverter == null
                                       ? value
                                       : m_ProgressValueConverter.AdjustProgressValue(value);
        }

        /// <summary>
        /// Starting shows either an indeterminate bar or a normal bar at the converter's zero
        /// value; stopping hides the bar.
        /// </summary>
        private void StartStop(bool isRunning)
        {
            m_IsRunning = isRunning;
            if (isRunning)
            {
                if (m_IndicateInstantIndeterminate)
                {
                    m_TaskbarItemInfo.ProgressState = TaskbarItemProgressState.Indeterminate;
                }
                else
                {
                    m_TaskbarItemInfo.ProgressState = TaskbarItemProgressState.Normal;
                    if (m_ProgressValueConverter != null)
                        m_TaskbarItemInfo.ProgressValue = m_ProgressValueConverter.AdjustProgressValue(0) / 100;
                }
            }
            else
            {
                m_TaskbarItemInfo.ProgressState = TaskbarItemProgressState.None;

                UpdatedProgressValue = 0;
                DelayedProgressValue = 0;
                // Resetting LastShown lets the next run's first nonzero value differ from it, so
                // that value is shown.
                LastShownDelayedProgressValue = 0;
                m_TaskbarItemInfo.ProgressValue = 0;
            }
        }
    }
}
