using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using SoltaRio.Contracts;
using SoltaRio.Shared.Dtos.Ping;
using SoltaRio.Shared.Dtos.Processes;

namespace SoltaRio.Tests
{
    /// <summary>
    /// The client's callback channel as the service operation sees it through OperationContext
    /// (no net.pipe client connects under Mono); records every reply.
    /// </summary>
    internal class CallbackChannel : IWcfServiceCallback, IDuplexContextChannel
    {
        public readonly List<object> Replies = new List<object>();

        public T Single<T>() where T : class
        {
            var found = Replies.FindAll(x => x is T);
            Replies.Clear();
            Assert(found.Count == 1, typeof(T).Name);
            return (T)found[0];
        }

        private static void Assert(bool condition, string what)
        {
            if (!condition) throw new InvalidOperationException("expected one reply " + what);
        }

        public void UpdateProcessesInfo(ProcessesInfoResponse r) { Replies.Add(r); }
        public void UpdateInitialProcessesInfo(InitProcessesWindowResponse r) { Replies.Add(r); }
        public void UpdateProcState(ChangeProcStateResponse r) { Replies.Add(r); }
        public void UpdateAfterPing(PingResponse r) { Replies.Add(r); }
        public void ShowCurrentSettings(GetSettingsResponse r) { Replies.Add(r); }
        public void TellSetSettingsSuccess(SetSettingsResponse r) { Replies.Add(r); }
        public void ReceiveWorkFolderForErrorReport(ErrorReportWorkFolderResponse r) { Replies.Add(r); }
        public void ReceiveFolderForProjectDelete(ProjectDeleteFolderResponse r) { Replies.Add(r); }
        public void ReceiveFolderForProjectExport(ProjectExportFolderResponse r) { Replies.Add(r); }
        public void ReceiveFolderForProjectImport(ProjectImportFolderResponse r) { Replies.Add(r); }
        public void ReceiveTestInfo(GetTestInfoResponse r) { Replies.Add(r); }

        // channel plumbing the operation context needs, no behaviour
        public bool AutomaticInputSessionShutdown { get; set; }
        public InstanceContext CallbackInstance { get; set; }
        public IAsyncResult BeginCloseOutputSession(TimeSpan timeout, AsyncCallback callback, object state) => null;
        public void EndCloseOutputSession(IAsyncResult result) { }
        public void CloseOutputSession(TimeSpan timeout) { }
        public bool AllowOutputBatching { get; set; }
        public IInputSession InputSession => null;
        public EndpointAddress LocalAddress => null;
        public TimeSpan OperationTimeout { get; set; }
        public IOutputSession OutputSession => null;
        public EndpointAddress RemoteAddress => null;
        public string SessionId => "test";
        public IExtensionCollection<IContextChannel> Extensions => null;
        public CommunicationState State => CommunicationState.Opened;
        public event EventHandler Closed, Closing, Faulted, Opened, Opening;
        public void Abort() { }
        public void Close() { }
        public void Close(TimeSpan timeout) { }
        public void Open() { }
        public void Open(TimeSpan timeout) { }
        public IAsyncResult BeginClose(AsyncCallback callback, object state) => null;
        public IAsyncResult BeginClose(TimeSpan timeout, AsyncCallback callback, object state) => null;
        public IAsyncResult BeginOpen(AsyncCallback callback, object state) => null;
        public IAsyncResult BeginOpen(TimeSpan timeout, AsyncCallback callback, object state) => null;
        public void EndClose(IAsyncResult result) { }
        public void EndOpen(IAsyncResult result) { }
        public T GetProperty<T>() where T : class => null;
    }
}
