/*
 * Routes each request type received from the monitoring service to the matching method of the
 * injected TrayWcfService. One class implements IRequestHandler for all fourteen request types, so
 * a dispatcher holding it as IRequestHandler of a given type reaches the overload for that type.
 * Every handler is a one-line pass-through that returns nothing, so any reply or side effect comes
 * from the service method.
 */
using SolreVel.Bus;
using SolreVel.Services.WorkingWithSetting;
using SoltaRio.Shared.Dtos.Ping;
using SoltaRio.Shared.Dtos.Processes;

namespace SolreVel.Wcf
{
  /// <summary>
  /// Реализация обработчиков запросов, полученных от службы мониторинга по WCF.
  /// </summary>
  public class TrayWcfServiceRequestHandlers :
       IRequestHandler <PingRequest>
    , IRequestHandler <ChangePingMessageRequest>
    , IRequestHandler <ProcessesInfoRequest>
    , IRequestHandler <InitProcessesWindowRequest>
    , IRequestHandler <ChangeProcStateRequest>
    , IRequestHandler <StartAllRequest>
    , IRequestHandler <StopAllRequest>
    , IRequestHandler <RestartAllRequest>
    , IRequestHandler <ProjectDeleteFolderRequest>
    , IRequestHandler <ProjectExportFolderRequest>
    , IRequestHandler <ProjectImportFolderRequest>
    , IRequestHandler <ErrorReportWorkFolderRequest>
    , IRequestHandler <SetSettingsRequest>
    , IRequestHandler <GetSettingsRequest>
  {
    /// <summary>
    /// Every handler forwards to this one instance, set once in the constructor and never replaced.
    /// </summary>
    private readonly TrayWcfService _wcfService;
    private readonly ServiceSettingsService _settingsService;

    public TrayWcfServiceRequestHandlers(TrayWcfService wcfService,
      ServiceSettingsService settingsService)
    {
      _wcfService = wcfService;
      _settingsService = settingsService;
    }

    public void HandleRequest(ChangePingMessageRequest request)
    {
      _wcfService.ChangePingMessage(request);
    }
    
    /// <summary>
    /// The ping is passed on unchanged; building any reply is left to TrayWcfService.
    /// </summary>
    public void HandleRequest(PingRequest request)
    {
      _wcfService.Ping(request);
    }

    public void HandleRequest(InitProcessesWindowRequest request)
    {
      _wcfService.InitProcessesWindow(request);
    }

    public void HandleRequest(StartAllRequest request)
    {
      _wcfService.StartAll(request);
    }

    public void HandleRequest(StopAllRequest request)
    {
      _wcfService.StopAll(request);
    }

    /// <summary>
    /// Maps to LoadProcessesInfo, whose name does not follow the request type name.
    /// </summary>
    public void HandleRequest(ProcessesInfoRequest request)
    {
      _wcfService.LoadProcessesInfo(request);
    }
    
    public void HandleRequest(ChangeProcStateRequest request)
    {
      _wcfService.ChangeProcState(request);
    }

    public void HandleRequest(RestartAllRequest request)
    {
      _wcfService.RestartAll(request);
    }
    

    /// <summary>
    /// Each folder request type has its own GetWorkFolderFor method, so the purpose of the folder
    /// is carried by which overload is picked, not by a parameter.
    /// </summary>
    public void HandleRequest(ErrorReportWorkFolderRequest request)
    {
      _wcfService.GetWorkFolderForErrorReport(request);
    }

    public void HandleRequest(ProjectDeleteFolderRequest request)
    {
      _wcfService.GetWorkFolderForProjectDelete(request);
    }
    
    public void HandleRequest(ProjectExportFolderRequest request)
    {
      _wcfService.GetWorkFolderForProjectExport(request);
    }
    
    public void HandleRequest(ProjectImportFolderRequest request)
    {
      _wcfService.GetWorkFolderForProjectImport(request);
    }

    /// <summary>
    /// Settings reads go to TrayWcfService like every other request.
    /// </summary>
    public void HandleRequest(GetSettingsRequest request)
    {
      _wcfService.GetSettings(request);
    }
    
    /// <summary>
    /// Settings writes are forwarded too; the void signature means any confirmation has to come
    /// from the service itself.
    /// </summary>
    public void HandleRequest(SetSettingsRequest request)
    {
      _wcfService.SetSettings(request);
    }
  }
}
