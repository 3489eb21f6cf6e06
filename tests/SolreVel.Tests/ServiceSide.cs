using System.Collections.Concurrent;
using System.Linq;
using SolreVel.Bus;
using SolreVel.Notifications;
using SoltaRio.Shared.Dtos.Processes;

namespace SolreVel.Tests
{
    /// <summary>
    /// Takes the place of TrayWcfServiceRequestHandlers on the tray bus: records the requests that
    /// would go to the service, and the messages the tray shows.
    /// </summary>
    internal class ServiceSide :
        IRequestHandler<ProcessesInfoRequest>, IRequestHandler<ChangeProcStateRequest>,
        IRequestHandler<StartAllRequest>, IRequestHandler<StopAllRequest>, IRequestHandler<RestartAllRequest>,
        IRequestHandler<GetSettingsRequest>, IRequestHandler<SetSettingsRequest>,
        IRequestHandler<ProjectDeleteFolderRequest>,
        INotificationHandler<MessageNotification>, INotificationHandler<BusyNotification>
    {
        public readonly ConcurrentQueue<object> Received = new ConcurrentQueue<object>();

        public T[] Of<T>() => Received.OfType<T>().ToArray();

        public void HandleRequest(ProcessesInfoRequest request) => Received.Enqueue(request);
        public void HandleRequest(ChangeProcStateRequest request) => Received.Enqueue(request);
        public void HandleRequest(StartAllRequest request) => Received.Enqueue(request);
        public void HandleRequest(StopAllRequest request) => Received.Enqueue(request);
        public void HandleRequest(RestartAllRequest request) => Received.Enqueue(request);
        public void HandleRequest(GetSettingsRequest request) => Received.Enqueue(request);
        public void HandleRequest(SetSettingsRequest request) => Received.Enqueue(request);
        public void HandleRequest(ProjectDeleteFolderRequest request) => Received.Enqueue(request);
        public void HandleNotification(MessageNotification notification) => Received.Enqueue(notification);
        public void HandleNotification(BusyNotification notification) => Received.Enqueue(notification);
    }
}
