using BelvaLia.Interpreters.Core.Elements.Connection;

namespace BelvaLia.Interpreters.Core.Elements
{
    /// <summary>
    /// Интерфейс, определяющий объект, который может содержать соединения
    /// </summary>
    public interface IConnectionHolder : IRenderable
    {
        /// <summary>
        /// Возвращает или устанавливает коллекцию соединений
        /// </summary>
        RenderableCollection<IConnection> Connections { get; set; }
    }
}
