/*
 * Builds a manager with a fresh host id and wires its parts together. One DataTransferService
 * instance serves both as the local service the manager writes to and as the object the WCF host
 * exposes. That way, the data set by CopyData is what other instances read. The host is created
 * here but not opened.
 */
using System.ServiceModel;
using System.ServiceModel.Description;
using AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Caching;
using AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.DataTransfer;
using AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Dto;
using AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Hosting;
using AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Logging;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer
{
    public class WcfDataTransferManagerFactory
    {
        public static IWcfDataTransferManager Create(bool enableLogging = false, bool enableDiskLogging = false)
        {
            var hostId = WcfDataTransferCommon.GenerateId();
            var dataService = new DataTransferService();
            
            ICommonLogger logger;
            
            if (!enableLogging)
            {
                // Without logging a stub logger is used; with logging, a DebugLogger keyed by the
                // host id.
                logger = new DebugLoggerStub();
            }
            else
            {
                logger = new DebugLogger(hostId);
            }

            var serviceHost = new WcfDataTransferServiceHost(hostId, dataService, logger);
            var snapshotCache = new DataCache<ItemsSnapshot>();
            var dtoCache = new DataCache<ItemsSnapshotDto>();
            var result = new WcfDataTransferManager(dataService, serviceHost, snapshotCache, dtoCache, logger, enableDiskLogging);

            return result;
        }
    }
}
