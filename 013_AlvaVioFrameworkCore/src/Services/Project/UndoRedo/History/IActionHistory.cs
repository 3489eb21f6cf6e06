using System;
using System.Collections.Generic;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;

namespace AlvaVio.Framework.Core.Services.Project.UndoRedo.History
{
    /// <summary>
    /// Этот интерфейс определяет историю взаимодействий в рамках истории UNDO-REDO.
    /// </summary>
    public interface IActionHistory : IEnumerable<IMultiAction>
    {
        /// <summary>
        /// Следующее действие контекста.
        /// </summary>
        bool AppendAction(IMultiAction newAction);

        /// <summary>
        /// Очистка истории действий.
        /// </summary>
        void Clear();

        /// <summary>
        /// Сохранение контрольной точки.
        /// </summary>
        void SaveCheckpoint();

        /// <summary>
        /// Выполняет возврат истории действий назад.
        /// </summary>
        /// <param name="success">Возвращает результат выполнения.</param>
        /// <returns>Возвращает действие выполняемое при возврате назад.</returns>
        IMultiAction MoveBack(out bool success);

        /// <summary>
        /// Выполняет возврат истории действий вперед.
        /// </summary>
        /// <param name="success">Возвращает результат выполнения.</param>
        /// <returns>Возвращает действие выполняемое при возврате вперед.</returns>
        IMultiAction MoveForward(out bool success);

        /// <summary>
        /// Признак возможности перемещения назад.
        /// </summary>
        bool CanMoveBack { get; }

        /// <summary>
        /// Признак возможности перемещения вперед.
        /// </summary>
        bool CanMoveForward { get; }

        /// <summary>
        /// Контекст выполнения.
        /// </summary>
        ExecutionContext Context { get; set; }

        /// <summary>
        /// Следующее действие возврата назад.
        /// </summary>
        IMultiAction NextUndoAction { get; }

        /// <summary>
        /// Следующее действие возврата вперед.
        /// </summary>
        IMultiAction NextRedoAction { get; }

        /// <summary>
        /// Исполняемое в данный момент действие.
        /// </summary>
        IMultiAction ExecutingAction { get; }

        /// <summary>
        /// Ограничение на размер истории. -1 - ограничение отсутствует.
        /// </summary>
        int HistoryMaxSize { get; set; }

        /// <summary>
        /// История переполнена.
        /// </summary>
        bool HistoryOverloaded { get; }

        /// <summary>
        /// Действия истории, которые могут быть отменены.
        /// </summary>
        IEnumerable<IMultiAction> EnumUndoableActions();

        /// <summary>
        /// Действия истории, которые могут быть выполнены.
        /// </summary>
        IEnumerable<IMultiAction> EnumRedoableActions();

        /// <summary>
        /// Возбуждается, когда меняется содержимое истории.
        /// </summary>
        event EventHandler CollectionChanged;

        /// <summary>
        /// Возбуждается, когда меняется текущие состояние.
        /// </summary>
        event EventHandler CurrentStateChanged;
    }
}
