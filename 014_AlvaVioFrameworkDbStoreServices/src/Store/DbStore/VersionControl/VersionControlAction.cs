
using AlvaVio.Framework.Core.Services.Project.UndoRedo;

namespace AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionControl
{
    /// <summary>
    /// Действие контроля версий в истории проекта. Его работу делает поток хранилища: для возврата
    /// к старой транзакции он пишет в базу транзакцию, обратную всем транзакциям начиная с
    /// OldTransId, а затем сообщает ее номер (LastTransId) через Completed. WaitCompleted ждет этого
    /// и, если нужно обновить проект, переносит записанную транзакцию в загруженные элементы.
    /// Откат и повтор действия хранилище записывает само (обратная транзакция или ее копия), проект
    /// обновляется тем же WaitCompleted.
    /// </summary>
    public class VersionControlAction : IAction
    {
        private readonly DbStoreVersionControlService _service;

        public readonly VersionControlActionType ActionType;

        /// <summary>
        /// Обновлять загруженный проект по записанной транзакции
        /// </summary>
        public readonly bool RefreshProject;

        /// <summary>
        /// Транзакция, до которой (включая ее) откатывается проект
        /// </summary>
        public long OldTransId;

        /// <summary>
        /// Транзакция, записанная для этого действия
        /// </summary>
        public long LastTransId;

        /// <summary>
        /// Записываемая транзакция (для WriteTransEntry)
        /// </summary>
        public TransactionInfo Trans;

        /// <summary>
        /// Устанавливается потоком хранилища после записи транзакции действия
        /// </summary>
        public readonly System.Threading.ManualResetEvent Completed = new System.Threading.ManualResetEvent(false);

        public VersionControlAction(VersionControlActionType actionType, bool refreshProject, DbStoreVersionControlService service, string description)
        {
            ActionType = actionType;
            RefreshProject = refreshProject;
            _service = service;
            Description = description;
        }

        public string Description { get; set; }

        /// <summary>
        /// Действие не ждет объединения со следующим: хранилище пишет его сразу, а WaitCompleted ждет записи
        /// </summary>
        public bool AllowToMergeWithPrevious
        {
            get { return false; }
            set { }
        }

        public void Execute(ExecutionContext context)
        {
            Completed.Reset();
        }

        public void UnExecute(ExecutionContext context)
        {
            Completed.Reset();
        }

        public bool TryToMerge(ExecutionContext context, IAction followingAction)
        {
            return false;
        }

        public void ClearDescriptions()
        {
            Description = null;
        }

        /// <summary>
        /// Ждет записи транзакции действия и обновляет по ней проект
        /// </summary>
        public void WaitCompleted()
        {
            Completed.WaitOne();
            if (RefreshProject)
                _service.ApplyTransToProject(LastTransId);
        }

        public override string ToString()
        {
            return Description;
        }
    }
}
