/*
 * A composite action is both an action and a list of actions. It carries the id of its first
 * transaction and can set a root description.
 */
namespace AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions
{
    using global::System.Collections.Generic;

    /// <summary>
    /// Составное действие, объединяющее список действий.
    /// </summary>
    public interface IMultiAction : IAction, IList<IAction>
    {
        long FirstTransId { get; set; }

        void SetRootDescription();

        bool DescriptionAssigned { get; }

        void FillList(List<IAction> list);
    }
}
