namespace SoltaRio.Bus
{
    /// <summary>
    /// Marks an event raised inside the service (not coming from a client) - see <see cref="ILocalBus"/>
    /// </summary>
    public interface ILocalEvent
    {
    }
}
