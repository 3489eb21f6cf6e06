/*
 * Both directions of the duplex WCF link to the background service live here. TrayWcfService sends
 * each request through the base class's UseChannel, and TrayWcfCallbackService receives the
 * service's replies. Each reply is posted to the synchronization context captured when the
 * callback object was created, where TrayBus.Instance.Raise publishes it. MainManager builds the
 * callback first, hands it to TrayWcfService and routes channel errors to the same bus, so UI code
 * sees replies and errors only as bus events.
 */
namespace SolreVel.Wcf
{
using System;
using System.ComponentModel;
using System.ServiceModel;
using System.Threading;

using SoltaRio.Shared;
using SoltaRio.Contracts;
using SoltaRio.Shared.Interfaces;
using SoltaRio.Shared.Dtos.Ping;
using SoltaRio.Shared.Dtos.Processes;

using SolreVel.Common;
using SolreVel.Bus;


    /// <summary>
    /// With UseSynchronizationContext set to false, WCF runs callbacks on its own threads, and
    /// Respond does the marshalling instead.
    /// </summary>
    [CallbackBehavior(
    UseSynchronizationContext = false)]
    public class TrayWcfCallbackService : IWcfServiceCallback
    {
        //Contract method implementations

        SynchronizationContext _syncContext = AsyncOperationManager.SynchronizationContext;

        /// <summary>
        /// _syncContext holds AsyncOperationManager's context at construction time, or a default
        /// one that posts to the thread pool if none was current; Post is asynchronous, so the WCF
        /// thread returns before Raise runs.
        /// </summary>
        private void Respond(IWcfResponse response)
        {
            _syncContext.Post(SingletonBase<TrayBus, ITrayBus>.Instance.Raise, response);
        }

        /// <summary>
        /// Each Update or Receive method only forwards its response to Respond, so a new callback
        /// contract method needs just one such forwarder.
        /// </summary>
        public void UpdateAfterPing(PingResponse pingResponse)
        {
            Respond(pingResponse);
        }

        public void UpdateProcessesInfo(ProcessesInfoResponse processesInfoResponse)
        {
            Respond(processesInfoResponse);
        }

        public void UpdateInitialProcessesInfo(InitProcessesWindowResponse initProcessesWindowResponse)
        {
            Respond(initProcessesWindowResponse);
        }

        public void UpdateProcState(ChangeProcStateResponse changeProcStateResponse)
        {
            Respond(changeProcStateResponse);
        }

        public void ShowCurrentSettings(GetSettingsResponse getSettingsResponse)
        {
            Respond(getSettingsResponse);
        }

        /// <summary>
        /// When processes changed, a second ProcessesInfoResponse is posted after the settings
        /// response; it carries only NewProcessesInfo, and its other fields keep their defaults.
        /// </summary>
        public void TellSetSettingsSuccess(SetSettingsResponse setSettingsResponse)
        {
            Respond(setSettingsResponse);

            // если процессы были изменены в процессе сохранения настроек,
            // то нужно проинформировать об этом открытое (при его наличии) главное окно
            // клиента, для того чтобы оно тоже перерисовало карщки процессов
            // поэтому в случае если процессы были изменены, то
            // сформируем ответ ProcessesInfoResponse

            if(setSettingsResponse.IsProcessesUpdated == false)
            {
                return;
            }

            ProcessesInfoResponse resp = new ProcessesInfoResponse
            {
                ProcessesInfo = setSettingsResponse.NewProcessesInfo,
            };

            Respond(resp);
        }

        public void ReceiveWorkFolderForErrorReport(ErrorReportWorkFolderResponse workFolderResponse)
        {
            Respond(workFolderResponse);
        }

        public void ReceiveFolderForProjectDelete(ProjectDeleteFolderResponse workFolderResponse)
        {
            Respond(workFolderResponse);
        }
        public void ReceiveFolderForProjectExport(ProjectExportFolderResponse workFolderResponse)
        {
            Respond(workFolderResponse);
        }
        public void ReceiveFolderForProjectImport(ProjectImportFolderResponse workFolderResponse)
        {
            Respond(workFolderResponse);
        }

        public void ReceiveTestInfo(GetTestInfoResponse testInfoResponse)
        {
        }
    }

    public class TrayWcfService : DuplexWcfServiceBase, IWcfService
    {
        /// <summary>
        /// The callback instance goes to the duplex base, and notifyError is handed to the base as
        /// well; MainManager passes a delegate that raises errors on the TrayBus.
        /// </summary>
        public TrayWcfService(TrayWcfCallbackService wcfCallback, string endpointAddress, Action<INotification> notifyError)
            : base(wcfCallback, endpointAddress, notifyError)
        {
        }
        /// <summary>
        /// Each request method wraps one proxy call in UseChannel, passing the request's Token and
        /// a whole-channel input timeout in seconds; every other UseChannel call in this class
        /// passes 0.
        /// </summary>
        public void ChangePingMessage(ChangePingMessageRequest changePingMessageRequest)
        {
            UseChannel(c => c.ChangePingMessage(changePingMessageRequest), changePingMessageRequest.Token, 0);
        }

        public void Ping(PingRequest pingDto)
        {
            UseChannel(c => c.Ping(pingDto), pingDto.Token, 0);
        }

        public void InitProcessesWindow(InitProcessesWindowRequest initProcessesWindowRequest)
        {
            UseChannel(c => c.InitProcessesWindow(initProcessesWindowRequest), initProcessesWindowRequest.Token, 0);
        }

        public void LoadProcessesInfo(ProcessesInfoRequest request)
        {
            UseChannel(c => c.LoadProcessesInfo(request), request.Token, 0);
        }

        public void ChangeProcState(ChangeProcStateRequest chageProcStateRequest)
        {
            UseChannel(c => c.ChangeProcState(chageProcStateRequest), chageProcStateRequest.Token, 0);
        }

        public void StartAll(StartAllRequest startAllRequest)
        {
            UseChannel(c => c.StartAll(startAllRequest), startAllRequest.Token, 0);
        }

        public void StopAll(StopAllRequest stopAllRequest)
        {
            UseChannel(c => c.StopAll(stopAllRequest), stopAllRequest.Token, 0);
        }

        public void GetSettings(GetSettingsRequest getSettingsRequest)
        {
            UseChannel(c => c.GetSettings(getSettingsRequest), getSettingsRequest.Token, 0);
        }

        public void SetSettings(SetSettingsRequest setSettingsRequest)
        {
            // Settings saves pass 75 seconds instead of the 0 used by the other requests.
            UseChannel(c => c.SetSettings(setSettingsRequest), setSettingsRequest.Token, wholeChannelInputTimeoutSeconds: 75);
        }

        public void RestartAll(RestartAllRequest restartAllRequest)
        {
            UseChannel(c => c.RestartAll(restartAllRequest), restartAllRequest.Token, 0);
        }

        public void GetWorkFolderForErrorReport(ErrorReportWorkFolderRequest workFolderRequest)
        {
            UseChannel(c => c.GetWorkFolderForErrorReport(workFolderRequest), workFolderRequest.Token, 0);
        }

        public void GetWorkFolderForProjectDelete(ProjectDeleteFolderRequest workFolderRequest)
        {
            UseChannel(c => c.GetWorkFolderForProjectDelete(workFolderRequest), workFolderRequest.Token, 0);
        }

        public void GetWorkFolderForProjectExport(ProjectExportFolderRequest workFolderRequest)
        {
            UseChannel(c => c.GetWorkFolderForProjectExport(workFolderRequest), workFolderRequest.Token, 0);
        }
        public void GetWorkFolderForProjectImport(ProjectImportFolderRequest workFolderRequest)
        {
            UseChannel(c => c.GetWorkFolderForProjectImport(workFolderRequest), workFolderRequest.Token, 0);
        }

        public void GetTestInfo(GetTestInfoRequest getTestInfoRequest)
        {
        }
    }
}
