namespace SolreVel.Bus
{
    /// <summary>
    /// Внутренняя шина монитора: запросы, ответы службы и уведомления
    /// </summary>
    public interface ITrayBus
    {
        /// <summary>
        /// Delivers the message to every registered handler of its type, on the calling thread.
        /// </summary>
        void Raise(object message);
    }
}
