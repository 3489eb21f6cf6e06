/*
 * WCF contract for asking whether data exists under a key and fetching it as a DTO. The known
 * types let both property DTO subtypes be serialized.
 */
namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.DataTransfer
{
    using global::System.ServiceModel;
    using Dto;

    [ServiceContract]
    [ServiceKnownType(typeof(StringValuePropertyDto))]
    [ServiceKnownType(typeof(XmlValuePropertyDto))]
    public interface IOtherDataTransferService
    {
        [OperationContract]
        bool CanGetData(string dataKey);

        [OperationContract]
        ItemsSnapshotDto GetData(string dataKey);
    }
}
