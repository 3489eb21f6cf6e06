namespace SoltaRio.Bus
{
    /// <summary>
    /// Broker methods to inject objects (decoration proctor)
    /// </summary>
    public interface ILocalBus  
    {
        /// <summary>
        /// Transmist a Local Event = no expected response
        /// </summary>
        void HandleLocalEvent<TLocalEvent>(TLocalEvent @event) where TLocalEvent : ILocalEvent;
    }
}
