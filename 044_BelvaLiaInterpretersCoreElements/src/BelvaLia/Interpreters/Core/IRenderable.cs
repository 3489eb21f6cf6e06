using BelvaLia.Interpreters.Core.Elements.Events;

namespace BelvaLia.Interpreters.Core
{
    /// <summary>
    /// Base contract for anything placed in the rendered tree; Parent links each node to its
    /// container.
    /// </summary>
    public interface IRenderable
    {
        /// <summary>
        /// Идентификатор
        /// </summary>
        string Id { get; set; }

        /// <summary>
        /// Идентификатор на клиенте
        /// </summary>
        string ClientId { get; }

        /// <summary>
        /// Родительский элемент
        /// </summary>
        IRenderable Parent { get; set; }

    }
}
