/*
 * Long operations report progress. An operation ticks toward a maximum count and can start nested
 * operations, while the info side keeps the last reported text and progress value along with a
 * stack of operations.
 */
using System;
using System.Collections.Generic;

namespace AlvaVio.Framework.Core.Services.Project.LongOperations
{
    public interface ILongOperationInfo
    {
        string LastReportedDisplayText { get; }
        double? LastReportedProgressValue { get; }
        void ReportProgress(string displayText, double progressValue);
        /// <summary>
        /// doNotReport appears here as on Tick, allowing a change of state without reporting it.
        /// </summary>
        void StartStop(bool isRunning, bool doNotReport = false);
        void DisplayText(string displayText);
        Stack<ILongOperation> Stack { get; }
    }

    /// <summary>
    /// Интерфейс, описывающий длительную операцию.
    /// </summary>
    public interface ILongOperation : IDisposable
    {
        string Name { get; }

        void Tick(int count = 1, bool doNotReport = false);

        /// <summary>
        /// The nested overloads differ in whether they take a full name, a name detail or neither;
        /// each can block further name detail.
        /// </summary>
        ILongOperation StartNestedLongOperation(int maxCount, bool blockFutherNameDetalization = false);

        ILongOperation StartNestedLongOperation(string name, int maxCount, bool blockFutherNameDetalization = false);

        ILongOperation StartNestedLongOperation(int maxCount, string nameDetalization, bool blockFutherNameDetalization = false);

        void SetName(string newName);

        void DisplayText(string displayText);

        void Tick(string displayText);
    }
}
