/*
 * Coordinates clipboard transfer between processes through a local service and its host, a logger,
 * and separate caches for snapshots and DTOs. CopyData turns a snapshot into a ClipboardMessage,
 * and the other methods take such a message to test whether it is local, load its DTO or get a
 * snapshot.
 */
namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer
{
    using global::System.Xml.Serialization;
    using AlvaVio.Framework.Core.DataModel.Instances;
    using Caching;
    using DataTransfer;
    using Dto;
    using Hosting;
    using Logging;

    /// <summary>
    /// Менеджер передачи данных буфера обмена между процессами.
    /// </summary>
    public interface IWcfDataTransferManager
    {
        [XmlIgnore]
        IWcfDataTransferServiceHost LocalServiceHost { get; }

        [XmlIgnore]
        ILocalDataTransferService LocalService { get; }

        [XmlIgnore]
        ICommonLogger Logger { get; }

        [XmlIgnore]
        IDataCache<ItemsSnapshot> SnapshotCache { get; }

        [XmlIgnore]
        IDataCache<ItemsSnapshotDto> DtoCache { get; }

        ClipboardMessage CopyData(ItemsSnapshot data, ProjectInstance projectInstance);

        /// <summary>
        /// Follows the Try pattern: the bool reports success and the snapshot comes back through
        /// out.
        /// </summary>
        bool TryGetSnapshot(ClipboardMessage message, ProjectInstance projectInstance, out ItemsSnapshot snapshot);

        bool TryLoadDto(ClipboardMessage message);

        bool IsLocalMessage(ClipboardMessage ctrlC_Message);

        bool DataIsLoaded(ClipboardMessage message);
    }
}
