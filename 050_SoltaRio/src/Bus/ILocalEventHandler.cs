namespace SoltaRio.Bus
{
    /// <summary>
    /// Decoration proctor - contract against a single local event handler
    /// </summary>
    public interface ILocalEventHandler<TLocalEvent> where TLocalEvent : ILocalEvent
    {
        /// <summary>
        /// General local event request
        /// </summary>
        void HandleLocalEvent(TLocalEvent @event);
    }
}
