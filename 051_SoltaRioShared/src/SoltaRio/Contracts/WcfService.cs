/*
 * Duplex WCF contract: clients call one-way operations on IWcfService, and the service sends data
 * back by calling IWcfServiceCallback on the client. Every operation in both interfaces is
 * one-way, so a caller gets no return value or service fault from the call itself. Results arrive
 * later as separate callback calls. Response types mirror request types, for example
 * ChangeProcStateRequest and ChangeProcStateResponse.
 */
using System.ServiceModel;
using System.ServiceModel.Discovery;
using SoltaRio.Shared.Dtos.Ping;
using SoltaRio.Shared.Dtos.Processes;

namespace SoltaRio.Contracts
{
    /// <summary>
    /// CallbackContract ties IWcfServiceCallback to this contract, so it needs a binding that
    /// supports duplex communication.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IWcfServiceCallback))]
    public interface IWcfService
    {
        /// <summary>
        /// InitProcessesWindowResponse, the matching response type, is taken by the
        /// UpdateInitialProcessesInfo callback.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void InitProcessesWindow(InitProcessesWindowRequest initProcessesWindowRequest);

        [OperationContract(IsOneWay = true)]
        void LoadProcessesInfo(ProcessesInfoRequest processesInfoRequest);

        [OperationContract(IsOneWay = true)]
        void ChangeProcState(ChangeProcStateRequest chageProcStateRequest);

        //---

        [OperationContract(IsOneWay = true)]
        void Ping(PingRequest pingRequest);

        [OperationContract(IsOneWay = true)]
        void ChangePingMessage(ChangePingMessageRequest changePingMessageRequest);

        //---

        [OperationContract(IsOneWay = true)]
        void StartAll(StartAllRequest startAllRequest);

        [OperationContract(IsOneWay = true)]
        void StopAll(StopAllRequest stopAllRequest);

        [OperationContract(IsOneWay = true)]
        void RestartAll(RestartAllRequest restartAllRequest);

        //---

        [OperationContract(IsOneWay = true)]
        void GetSettings(GetSettingsRequest getSettingsRequest);

        [OperationContract(IsOneWay = true)]
        void SetSettings(SetSettingsRequest setSettingsRequest);

        /// <summary>
        /// Takes the same request type as IWcfForProjectEditorService.GetWorkFolderForErrorReport,
        /// but here the answer type is taken by the ReceiveWorkFolderForErrorReport callback
        /// instead of being returned.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void GetWorkFolderForErrorReport(ErrorReportWorkFolderRequest workFolderRequest);

        [OperationContract(IsOneWay = true)]
        void GetWorkFolderForProjectDelete(ProjectDeleteFolderRequest workFolderRequest);

        [OperationContract(IsOneWay = true)]
        void GetWorkFolderForProjectExport(ProjectExportFolderRequest workFolderRequest);
        
        [OperationContract(IsOneWay = true)]
        void GetWorkFolderForProjectImport(ProjectImportFolderRequest workFolderRequest);

        /// <summary>
        /// GetTestInfoResponse, the matching response type, is taken by the ReceiveTestInfo
        /// callback.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void GetTestInfo(GetTestInfoRequest getTestInfoRequest);
    }

    /// <summary>
    /// Implemented on the client side. Because each method is one-way, the service does not wait
    /// for the client to finish handling it.
    /// </summary>
    [ServiceContract]
    public interface IWcfServiceCallback
    {
        [OperationContract(IsOneWay = true)]
        void UpdateProcessesInfo(ProcessesInfoResponse processesInfoResponse);

        [OperationContract(IsOneWay = true)]
        void UpdateInitialProcessesInfo(InitProcessesWindowResponse initProcessesWindowResponse);

        [OperationContract(IsOneWay = true)]
        void UpdateProcState(ChangeProcStateResponse changeProcStateResponse);

        //---

        [OperationContract(IsOneWay = true)]
        void UpdateAfterPing(PingResponse pingResponse);

        //---
        
        [OperationContract(IsOneWay = true)]
        void ShowCurrentSettings(GetSettingsResponse getSettingsResponse);

        [OperationContract(IsOneWay = true)]
        void TellSetSettingsSuccess(SetSettingsResponse setSettingsResponse);

        [OperationContract(IsOneWay = true)]
        void ReceiveWorkFolderForErrorReport(ErrorReportWorkFolderResponse workFolderResponse);

        [OperationContract(IsOneWay = true)]
        void ReceiveFolderForProjectDelete(ProjectDeleteFolderResponse workFolderResponse);

        [OperationContract(IsOneWay = true)]
        void ReceiveFolderForProjectExport(ProjectExportFolderResponse workFolderResponse);
        
        [OperationContract(IsOneWay = true)]
        void ReceiveFolderForProjectImport(ProjectImportFolderResponse workFolderResponse);

        [OperationContract(IsOneWay = true)]
        void ReceiveTestInfo(GetTestInfoResponse testInfoResponse);
    }
}
