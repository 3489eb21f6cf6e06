using SoltaRio.Shared.Interfaces;

namespace SolreVel.Bus
{
    /// <summary>
    /// Defines an handler for a Notification
    /// </summary>
    public interface INotificationHandler<in T> where T : INotification
    {
        /// <summary>
        /// Handles an event
        /// </summary>
        void HandleNotification(T @event);
    }
}
