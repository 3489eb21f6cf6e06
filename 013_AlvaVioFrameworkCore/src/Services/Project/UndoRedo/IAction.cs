namespace AlvaVio.Framework.Core.Services.Project.UndoRedo
{
    /// <summary>
    /// Интерфейс действия, которе может выполняться в контексте выполнения изменений.
    /// </summary>
    public interface IAction
    {
        /// <summary>
        /// Выполнить действие.
        /// </summary>
        /// <param name="context">Контекст выполнения.</param>
        void Execute(ExecutionContext context);

        /// <summary>
        /// Отменить выполнения дейтсвия.
        /// </summary>
        /// <param name="context">Контекст выполнения.</param>
        void UnExecute(ExecutionContext context);

        /// <summary>
        /// Попытаться объединить последующее действие с текущим.
        /// </summary>
        /// <param name="context">Контекст выполнения.</param>
        /// <param name="followingAction">Последующее действие.</param>
        bool TryToMerge(ExecutionContext context, IAction followingAction);

        /// <summary>
        /// Признак присоединения выполнения последующего действия к текущему..
        /// </summary>
        bool AllowToMergeWithPrevious { get; set; }

        /// <summary>
        /// Описание выполняемого действия.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Clears the description, and in composite actions those of its nested actions.
        /// </summary>
        void ClearDescriptions();
    }

}
