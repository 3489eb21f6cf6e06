/*
 * Collection of actions that skips any action whose client id already matches one in the
 * collection.
 */
using BelvaLia.Interpreters.Core.Elements.Actions;

namespace BelvaLia.Interpreters.Core.Elements.Events
{
    /// <summary>
    /// Представляет коллекцию действий.
    /// </summary>
    /// <remarks>
    /// Коллекция исключает добавление действий с идентичным именем.
    /// </remarks>
    public class ActionCollection : RenderableCollection<IAction>
    {
        public ActionCollection(IRenderable iElement) : base(iElement) { }

        /// <summary>
        /// Compares client ids with exact, case-sensitive string equality and returns null when
        /// none matches.
        /// </summary>
        public IAction GetById(string clientId)
        {
            foreach (var action in this)
            {
                if (action.ClientId.Equals(clientId))
                    return action;
            }

            return null;
        }

        /// <summary>
        /// Actions with an empty Id all share the client id "", so only the first of them is kept.
        /// </summary>
        public override void Add(IAction item)
        {
            if (GetById(item.ClientId) == null )
                base.Add(item);
        }
    }
}
