/*
 * WCF service contract with two request/reply operations: one fetches the suffix, the other
 * fetches the work folder for an error report.
 */
using SoltaRio.Shared.Dtos.ForProjectEditor;
using System.ServiceModel;
using SoltaRio.Shared.Dtos.Processes;

namespace SoltaRio.Shared.Interfaces
{
    [ServiceContract]
    public interface IWcfForProjectEditorService
    {
        [OperationContract]
        GetSuffixResponse GetSuffix(GetSuffixRequest request);

        [OperationContract]
        ErrorReportWorkFolderResponse GetWorkFolderForErrorReport(ErrorReportWorkFolderRequest workFolderRequest);
    }

}
