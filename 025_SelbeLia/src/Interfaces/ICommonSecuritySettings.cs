/*
 * Exposes security settings as get-only properties grouped by region: login delays, password
 * policy, action log behaviour, export server address, settings provider, and program and project
 * monitoring. Implementations supply the values and callers only read them.
 */
using System;
using AlvaVio.Library;
using System.ComponentModel.DataAnnotations;
using SelbeLia.Resources;
using SelbeLia.Common.UIEditors;
using SelbeLia.Services;

namespace SelbeLia.Interfaces
{
    public interface ICommonSecuritySettings
    {
        #region Параметры входа пользователей
        TimeSpan StartWorktimeDelayTime { get; }

        TimeSpan EndWorktimeDelayTime { get; }
        #endregion

        #region Параметры управления паролями
        /// <summary>
        /// Unsigned, so zero is the smallest value it can hold.
        /// </summary>
        uint PasswordMinSize { get; }

        uint PasswordNonRepeatingCount { get; }

        bool PasswordIsComplex { get; }

        TimeSpan PasswordExpirationTime { get; }
        #endregion

        #region Параметры журнала действий
        bool IsWriteActionBeforeConfirmation { get; }

        bool UseUnsuccessActionLog { get; }

        bool IsExportActionLogBeforeClear { get; }

        bool IsLoggingPressedKeys { get; }

        ProviderInfo ActionLogProvider { get; }
        #endregion

        #region Параметры управлением сервером паролей
        /// <summary>
        /// Port and address are separate members, an int and a string, so callers combine them
        /// themselves.
        /// </summary>
        int ExportServerPort { get;}
        string ExportServerIP { get;}
        #endregion

        #region Параметры системных настроек
        ProviderInfo SettingsProvider { get; }
        #endregion

        #region Параметры мониторинга

        /// <summary>
        /// Режим работы с БД журнала действий:
        /// если false - через промежуточный сервер exportServer,
        /// если true - напрямую (параметры ActionLogProvider).
        /// </summary>
        bool IsDirectConnectionToDB { get; }

        /// <summary>
        /// Program and project monitoring each get the same trio: an enable flag, a flag against
        /// running after a change, and a TimeSpan period.
        /// </summary>
        bool IsMonitoringProgram { get; }

        bool IsNotRunIfProgramChanged { get; }

        TimeSpan MonitoringProgramPeriod { get; }

        bool IsMonitoringProject { get; }

        bool IsNotRunIfProjectChanged { get; }

        TimeSpan MonitoringProjectPeriod { get; }

        #endregion
    }
}
