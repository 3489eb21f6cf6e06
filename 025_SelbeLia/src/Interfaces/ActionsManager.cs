using System;
using System.Collections.Generic;
using AlvaVio.Library.Interop.WinAPI;
using SelbeLia.Common;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Archive;
using static SelbeLia.Hlp.OperatorsHlp;
using SelbeLia.Resources;

namespace SelbeLia.Interfaces
{
    /// <summary>
    /// Receives each message added to the action log.
    /// </summary>
    public delegate void ActionHandler(ActionMessageHlp message);

    /// <summary>
    /// Интерфейс центрального звена системы управления журналом действий пользователя
    /// </summary>
    /// <remarks></remarks>
    public interface IActionsManager
    {
        /// <summary>
        /// Raised after an action has been added to the log.
        /// </summary>
        event ActionHandler ActionAdded;

        /// <summary>
        /// Возвращает имя папки таблицы, для текущего узла
        /// </summary>
        /// <returns></returns>
        string GetCurrentActionsFolderName();

        /// <summary>
        /// Возвращает имя папки таблицы указанного узла.
        /// </summary>
        /// <returns></returns>
        string GetActionsFolderName(ComputerHlp computer);

        /// <summary>
        /// Archive that holds the action records for the given host item.
        /// </summary>
        PinDataArchiveHlp GetPinArchive(ITreeItemHlp hostItem);
        /// <summary>
        /// Handle to the system archive item of the given host item.
        /// </summary>
        SysArchiveItemHandle GetSysArchiveItemHandle(ITreeItemHlp hostItem);

        /// <summary>
        /// Возвращает список действий сформированных на приемную станцию указанного узла.
        /// Или с указанного узла при просмотре с локального узла.
        /// </summary>
        /// <param name="hostItem">Узел на котором запускается проект</param>
        /// <param name="begin">Начала фильтра по времени</param>
        /// <param name="end">Окончания фильтра по времени</param>
        /// <param name="isIncludeDynamicComps">Выводить ли записи динамически создаваемых компонент</param>
        /// <returns></returns>
        List<ActionMessageHlp> GetActions(ComputerHlp hostItem, DateTime begin, DateTime end, bool isIncludeDynamicComps = false);

        /// <summary>
        /// Добавляет действие пользователя системы в журнал действий указанного пользователя
        /// </summary>
        /// <param name="text"></param>
        void ReportAction(string text, string description = null);

        /// <summary>
        /// Добавляет действие пользователя системы в журнал действий указанного пользователя
        /// </summary>
        /// <param name="user">Пользователь чьи действия нужно занести в журнал. При null в
        /// качестве пользователя будет использованы данные пользователя, проживающего в операционной системе.</param>
        /// <param name="text"></param>
        void ReportAction(OperatorHlp user, string text, string description = null);

        /// <summary>
        /// Добавляет действие пользователя системы в журнал действий указанного пользователя
        /// </summary>
        /// <param name="hostItem">Целевой ПК</param>
        /// <param name="userName">Пользователь чьи действия нужно занести в журнал. При null в
        /// качестве пользователя будет использованы данные пользователя, проживающего в операционной системе.</param>
        /// <param name="text"></param>
        void ReportAction(ComputerHlp hostItem, string userName, string text, string description = null);

        /// <summary>
        /// Экспортирует события заданного периода из журнала действий в заданнуый файл.
        /// </summary>
        /// <param name="fileName">Путь к файлу.</param>
        /// <param name="beginTime">Граница периода.</param>
        /// <param name="endTime">Граница периода.</param>
        /// <param name="isIncludeDynamicComps">Выводить ли записи динамически создаваемых компонент</param>
        /// <param name="message">Сообщение о выполнении.</param>
        /// <returns>Признак выполнения.</returns>
        bool Export(ComputerHlp hostItem, string fileName, DateTime beginTime, 
            DateTime endTime, out string message, bool isIncludeDynamicComps = false);
        
        /// <summary>
        /// Очищает журнал сообщений
        /// </summary>
        /// <remarks></remarks>
        void Clear(ITreeItemHlp hostItem);

        /// <summary>
        /// Отображает журнал сообщений 
        /// </summary>
        /// <remarks></remarks>
        void ShowActionLog(ITreeItemHlp hostItem);
    }
}
