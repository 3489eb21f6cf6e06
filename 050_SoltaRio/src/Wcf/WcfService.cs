/*
 * Implements the main WCF contract. Each method returns nothing and forwards its request through
 * the base class helper to the service bus, then passes the typed response to a method on the
 * client callback. Each operation fixes its own pairing of request type, response type and
 * callback method. Four process operations (loading info, start all, stop all and restart all)
 * share ProcessesInfoResponse and UpdateProcessesInfo, so the client refreshes the same view after
 * each. ChangePingMessage is the only operation sent without a response type. One instance serves
 * all calls, one at a time.
 */
using SoltaRio.Shared.Dtos.Processes;
using SoltaRio.Shared.CommonSettings.Abstractions;
using SoltaRio.Shared.Interfaces;
using System;
using System.ServiceModel;
using System.Linq;
using SoltaRio.Bus;
using SoltaRio.Contracts;
using SoltaRio.Shared.Dtos.Ping;

namespace SoltaRio.Wcf
{
    /// <summary>
    /// WcfServiceHost passes a prebuilt instance to ServiceHost, which requires
    /// InstanceContextMode.Single. ConcurrencyMode.Single means calls on that instance are
    /// processed one after another.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single
                                , ConcurrencyMode = ConcurrencyMode.Single)]
    public class WcfService : WcfServiceBase, IWcfService
    {
        public WcfService(WinServiceBus requestBus) : base(requestBus)
        {
        }

        public void Ping(PingRequest request)
        {
            // The lambda receives the client callback and the response. Because the operation
            // returns void, the result reaches the client only through UpdateAfterPing.
            HandleRequestResponse<PingRequest, PingResponse>(request, (callback, response) =>
            {
                callback.UpdateAfterPing(response);
            });
        }

        public void ChangePingMessage(ChangePingMessageRequest changePingMessageRequest)
        {
            // Uses HandleRequest, the helper that takes no response type, so no callback is made
            // here.
            HandleRequest(changePingMessageRequest);
        }

        public void LoadProcessesInfo(ProcessesInfoRequest processesInfoRequest)
        {
            HandleRequestResponse<ProcessesInfoRequest, ProcessesInfoResponse>(processesInfoRequest, (callback, response) =>
            {
                callback.UpdateProcessesInfo(response);
            });
        }

        public void InitProcessesWindow(InitProcessesWindowRequest initProcessesWindowRequest)
        {
            HandleRequestResponse<InitProcessesWindowRequest, InitProcessesWindowResponse>(initProcessesWindowRequest, (callback, response) =>
            {
                callback.UpdateInitialProcessesInfo(response);
            });
        }

        public void ChangeProcState(ChangeProcStateRequest chageProcStateRequest)
        {
            HandleRequestResponse<ChangeProcStateRequest, ChangeProcStateResponse>(chageProcStateRequest, (callback, response) =>
            {
                callback.UpdateProcState(response);
            });
        }
        /// <summary>
        /// Starting all processes replies with a full ProcessesInfoResponse rather than one
        /// process's state. The reply goes through the same callback as LoadProcessesInfo.
        /// </summary>
        public void StartAll(StartAllRequest startAllRequest)
        {
            HandleRequestResponse<StartAllRequest, ProcessesInfoResponse>(startAllRequest, (callback, response) =>
            {
                callback.UpdateProcessesInfo(response);
            });
        }
        public void StopAll(StopAllRequest stopAllRequest)
        {
            HandleRequestResponse<StopAllRequest, ProcessesInfoResponse>(stopAllRequest, (callback, response) =>
            {
                callback.UpdateProcessesInfo(response);
            });
        }
        public void GetSettings(GetSettingsRequest getSettingsRequest)
        {
            HandleRequestResponse<GetSettingsRequest, GetSettingsResponse>(getSettingsRequest, (callback, response) =>
            {
                callback.ShowCurrentSettings(response);
            });
        }
        public void SetSettings(SetSettingsRequest setSettingsRequest)
        {
            HandleRequestResponse<SetSettingsRequest, SetSettingsResponse>(setSettingsRequest, (callback, response) =>
            {
                callback.TellSetSettingsSuccess(response);
            });
        }
        public void RestartAll(RestartAllRequest restartAllRequest)
        {
            HandleRequestResponse<RestartAllRequest, ProcessesInfoResponse>(restartAllRequest, (callback, response) =>
            {
                callback.UpdateProcessesInfo(response);
            });
        }
        /// <summary>
        /// WcfForProjectEditorService also handles this request type, but there the response is
        /// returned directly instead of through a callback.
        /// </summary>
        public void GetWorkFolderForErrorReport(ErrorReportWorkFolderRequest workFolderRequest)
        {
            HandleRequestResponse<ErrorReportWorkFolderRequest, ErrorReportWorkFolderResponse>(workFolderRequest, (callback, response) =>
            {
                callback.ReceiveWorkFolderForErrorReport(response);
            });
        }

        public void GetWorkFolderForProjectDelete(ProjectDeleteFolderRequest workFolderRequest)
        {
            HandleRequestResponse<ProjectDeleteFolderRequest, ProjectDeleteFolderResponse>(workFolderRequest, (callback, response) =>
            {
                callback.ReceiveFolderForProjectDelete(response);
            });
        }

        public void GetWorkFolderForProjectExport(ProjectExportFolderRequest workFolderRequest)
        {
            HandleRequestResponse<ProjectExportFolderRequest, ProjectExportFolderResponse>(workFolderRequest, (callback, response) =>
            {
                callback.ReceiveFolderForProjectExport(response);
            });
        }
        public void GetWorkFolderForProjectImport(ProjectImportFolderRequest workFolderRequest)
        {
            HandleRequestResponse<ProjectImportFolderRequest, ProjectImportFolderResponse>(workFolderRequest, (callback, response) =>
            {
                callback.ReceiveFolderForProjectImport(response);
            });
        }
        public void GetTestInfo(GetTestInfoRequest getTestInfoRequest)
        {
            HandleRequestResponse<GetTestInfoRequest, GetTestInfoResponse>(getTestInfoRequest, (callback, response) =>
            {
                callback.ReceiveTestInfo(response);
            });
        }
    }
}
