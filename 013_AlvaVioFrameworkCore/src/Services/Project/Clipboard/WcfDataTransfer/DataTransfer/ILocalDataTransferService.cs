/*
 * Holds the current local clipboard data under a key as a snapshot, its project and a DTO. SetData
 * supplies the key, snapshot and project in one call.
 */
namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.DataTransfer
{
    using global::System.Xml.Serialization;
    using AlvaVio.Framework.Core.DataModel.Instances;
    using Dto;

    public interface ILocalDataTransferService
    {
        [XmlIgnore]
        string CurrentLocalDataKey { get; }

        [XmlIgnore]
        ItemsSnapshot CurrentLocalDataSnapshot { get; }

        [XmlIgnore]
        ProjectInstance CurrentProjectInstance { get; }

        [XmlIgnore]
        ItemsSnapshotDto CurrentLocalDataDto { get; }

        void SetData(string dataKey, ItemsSnapshot data, ProjectInstance projectInstance);
    }
}
