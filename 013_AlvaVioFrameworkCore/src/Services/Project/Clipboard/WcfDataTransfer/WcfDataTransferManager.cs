/*
 * Coordinates clipboard transfer between program instances. CopyData registers a snapshot with the
 * local service under a new data key and returns the message to put on the clipboard. On paste,
 * TryLoadDto or TryGetSnapshot fetch the data over a named pipe from the instance named in the
 * message, using the snapshot and DTO caches to avoid repeated calls. Messages from this
 * instance's own host are refused. Keys whose fetch failed are remembered and refused until a
 * later fetch succeeds and clears the list.
 */
using System;
using System.Collections.Generic;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Caching;
using AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.DataTransfer;
using AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Dto;
using AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Hosting;
using AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Logging;
using AlvaVio.Library;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer
{
    public class WcfDataTransferManager : WcfNamedPipe<IOtherDataTransferService>, IWcfDataTransferManager
    {
        private readonly bool m_EnableDiskLogging;
        
        [XmlIgnore] public IDataCache<ItemsSnapshot> SnapshotCache { get; }

        [XmlIgnore] public IDataCache<ItemsSnapshotDto> DtoCache { get; }

        [XmlIgnore] public ILocalDataTransferService LocalService { get; }

        [XmlIgnore] public IWcfDataTransferServiceHost LocalServiceHost { get; }
        
        [XmlIgnore] public ICommonLogger Logger { get; }
        
        #region Private properties

        /// <summary>
        /// Data keys whose TryLoadDto failed. TryLoadDto refuses these at once until a success
        /// clears the list.
        /// </summary>
        private IList<string> m_KeysLoadDtoThrewException = new List<string>();
        
        /// <summary>
        /// Data keys whose TryGetSnapshot failed. TryGetSnapshot refuses these at once until a
        /// success clears the list.
        /// </summary>
        private IList<string> m_KeysLoadSnapshotThrewException = new List<string>();

        #endregion
        
        #region Construction

        public WcfDataTransferManager(
            ILocalDataTransferService localService,
            IWcfDataTransferServiceHost localServiceHost,
            IDataCache<ItemsSnapshot> snapshotCache,
            IDataCache<ItemsSnapshotDto> dtoCache,
            ICommonLogger logger,
            bool enableDiskLogging = false)
        {
            LocalService = localService;
            LocalServiceHost = localServiceHost;
            SnapshotCache = snapshotCache;
            DtoCache = dtoCache;
            Logger = logger;
            m_EnableDiskLogging = enableDiskLogging;
        }
        
        #endregion

        #region Public methods

        public ClipboardMessage CopyData(ItemsSnapshot data, ProjectInstance projectInstance)
        {
            // Without a snapshot no message is made, so nothing is offered for the clipboard.
            if (data == null)
            {
                return null;
            }
            
            try
            {
                // Every copy gets a fresh key, so a paste can tell a new copy from a cached one.
                var dataKey = WcfDataTransferCommon.GenerateId();
                var result = new ClipboardMessage(dataKey, LocalServiceHost.HostId);

                // Replaces whatever this instance served before, so other instances can fetch only
                // the latest copy.
                LocalService.SetData(dataKey, data, projectInstance);

                Logger.Write($"(102) Host set data to service");

                return result;
            }
            catch (Exception e)
            {
                Logger.Write($"(104) WcfDataTransferServiceHost.CopyData(..) method threw exception: {e.Message}");
                TimedTrace.WriteException(e);
                return null;
            }
        }
        
        public bool TryLoadDto(ClipboardMessage message)
        {
            // The instance's own messages are not fetched, because that data is already local.
            if (message == null || LocalServiceHost.HostId == message.HostId || m_KeysLoadDtoThrewException.Contains(message.DataKey))
            {
                return false;
            }

            // The callback runs against the remote service. It fetches only while the key still
            // matches that instance's current copy, and stores the DTO in DtoCache.
            var loadDataSuccess = TryUseOtherService(WcfDataTransferCommon.GetServiceAddress(message.HostId), service =>
            {
                if (!service.CanGetData(message.DataKey))
                {
                    return;
                }
                
                var dto = service.GetData(message.DataKey);
                
                DtoCache.SetData(message.DataKey, dto);
                
            });

            Logger.Write($"(105) TryLoadDto success is: {loadDataSuccess.ToString()}");

            // Success here means only that the call completed. Suppose the other instance has
            // since copied something else: CanGetData returns false, the call still counts as
            // success, and DtoCache is unchanged.
            if (loadDataSuccess && m_KeysLoadDtoThrewException.Count > 0)
            {
                m_KeysLoadDtoThrewException.Clear();
            }
            else if (!loadDataSuccess)
            {
                // A failed key is skipped on later calls. For example, after a failed fetch of key
                // K, TryLoadDto(K) returns false at once until some other fetch succeeds.
                m_KeysLoadDtoThrewException.Add(message.DataKey);
            }

            return loadDataSuccess;
        }

        public bool TryGetSnapshot(ClipboardMessage message, ProjectInstance projectInstance, out ItemsSnapshot snapshot)
        {
            if (message == null || LocalServiceHost.HostId == message.HostId || m_KeysLoadSnapshotThrewException.Contains(message.DataKey))
            {
                snapshot = null;
                return false;
            }

            var successResult = false;
            ItemsSnapshot snapshotResult = null;

            // Lookup order: a built snapshot first, then a prefetched DTO, then a remote call.
            if (SnapshotCache.CurrentDataKey == message.DataKey)
            {
                snapshotResult = SnapshotCache.CurrentData;
                
                Logger.Write($"(106) TryGetSnapshot(): taken from cache");

                successResult = true;
            }
            else if (DtoCache.CurrentDataKey == message.DataKey)
            {
                // The DTO is consumed here: it is converted once, the result moves into
                // SnapshotCache, and the DTO cache is cleared.
                snapshotResult = DtoCache.CurrentData.ToSnapshot(projectInstance);
                
                DtoCache.Reset();

                Logger.Write($"(111) Got data from dtoCache");

                SnapshotCache.SetData(message.DataKey, snapshotResult);

                successResult = true;
            }
            else
            {
                Logger.Write($"(107) Using other service");
            
                // UseOtherService discards the pipe result. Success therefore comes only from
                // successResult, which the callback sets after the conversion.
                WcfNamedPipe<IOtherDataTransferService>.UseOtherService(WcfDataTransferCommon.GetServiceAddress(message.HostId), service =>
                    {
                        if (!service.CanGetData(message.DataKey))
                        {
                            return;
                        }
                        
                        var dto = service.GetData(message.DataKey);
                        
                        Logger.Write($"(110) Something received, may be null");
                        
                        // An exception here is caught by the pipe helper and logged through the
                        // error callback, and successResult stays false.
                        snapshotResult = dto.ToSnapshot(projectInstance);
                        SnapshotCache.SetData(message.DataKey, snapshotResult);

                        successResult = true;
                        
                    },
                    errorMessage => Logger.Write($"(109) Pipe exception: {errorMessage}"));
            }
            
            Logger.Write($"(108) Using other service success is: {successResult.ToString()}");
               
            if (successResult && m_KeysLoadSnapshotThrewException.Count > 0)
            {
                m_KeysLoadSnapshotThrewException.Clear();
            }
            else if (!successResult)
            {
                // Unlike TryLoadDto, a reply refused by CanGetData counts as failure here, so that
                // key is blocked afterwards.
                m_KeysLoadSnapshotThrewException.Add(message.DataKey);
            }

            snapshot = snapshotResult;
            return successResult;
        }

        public bool IsLocalMessage(ClipboardMessage ctrlC_Message)
        {
            // True when the message came from this instance's own host.
            var res = ctrlC_Message.HostId == LocalServiceHost.HostId;
            return res;
        }

        /// <summary>
        /// True when either cache already holds data for the message's key, whether a built
        /// snapshot or a fetched DTO.
        /// </summary>
        public bool DataIsLoaded(ClipboardMessage message)
        {
            if (SnapshotCache.CurrentDataKey == message.DataKey)
            {
                return true;
            }

            if (DtoCache.CurrentDataKey == message.DataKey)
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
