/*
 * Hosts the local data transfer service on a named-pipe address built from the base path and this
 * instance's host id, so other instances can reach it by id. Open rebuilds the WCF ServiceHost on
 * every call and discards any earlier one. It then adds a metadata exchange endpoint and the
 * IOtherDataTransferService endpoint, and opens the host; Close shuts it down. Both methods log
 * their outcome and swallow exceptions, so callers see the state only through IsOpen.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer;
using AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.DataTransfer;
using AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Logging;
using AlvaVio.Library;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Core.Services.Project.Clipboard.WcfDataTransfer.Hosting
{
    public class WcfDataTransferServiceHost : IWcfDataTransferServiceHost
    {
        #region Public properties

        public string HostId { get; }

        /// <summary>
        /// For host id h this gives BaseAddressPath/h. The service endpoint adds /CopyPasteService,
        /// which matches WcfDataTransferCommon.GetServiceAddress(h) as used by other instances.
        /// </summary>
        public string BaseAddress => WcfDataTransferCommon.BaseAddressPath + @"/" + HostId;
        
        public ICommonLogger Logger { get; }

        #endregion
        
        #region Private properties

        private ServiceHost m_ServiceHost;

        private IDataTransferService m_Service;
        
        #endregion
        
        #region Construction

        public WcfDataTransferServiceHost(string hostId, IDataTransferService dataService, ICommonLogger logger)
        {
            // The id becomes part of the pipe address, so it must be a GUID in N format.
            if (!WcfDataTransferCommon.IsValidIdentification(hostId))
            {
                throw new Exception("invalid wcf host id");
            }

            HostId = hostId;
            m_Service = dataService;
            Logger = logger;
        }

        #endregion
        
        #region Open / close

        [XmlIgnore] public bool IsOpen { get; private set; }

        public void Open()
        {
            try
            {
                // A faulted host cannot be closed cleanly, so it is aborted. Otherwise any earlier
                // host is closed before a new one takes the same address.
                if (m_ServiceHost?.State == CommunicationState.Faulted)
                {
                    m_ServiceHost.Abort();
                }
                else
                {
                    m_ServiceHost?.Close();
                }

                // Passing the service object rather than its type makes WCF use this one instance,
                // which its Single instance-context behavior requires.
                m_ServiceHost = new ServiceHost(m_Service, new Uri(BaseAddress));

                // The metadata behavior enables the mex endpoint below, which sits at the relative
                // address mex under the base address.
                var binding = new ServiceMetadataBehavior();
                m_ServiceHost.Description.Behaviors.Add(binding);

                m_ServiceHost.AddServiceEndpoint(
                    typeof(IMetadataExchange),
                    MetadataExchangeBindings.CreateMexNamedPipeBinding(),
                    "mex");

                var namedPipeBinding = new NetNamedPipeBinding
                {
                    MaxReceivedMessageSize = int.MaxValue,
                    MaxBufferSize = int.MaxValue,
                    MaxBufferPoolSize = int.MaxValue
                };

                // Exposes only the other-instance contract. The endpoint address is the base
                // address plus ServiceName.
                m_ServiceHost.AddServiceEndpoint(typeof(IOtherDataTransferService), namedPipeBinding, WcfDataTransferCommon.ServiceName);

                m_ServiceHost.Open();
                // Set only after the host opens without an exception.
                IsOpen = true;
                Logger.Write($"(001) IS OPEN");
            }
            catch (Exception e)
            {
                Logger.Write($"(002) Open host exception");
                TimedTrace.WriteException(e);
            }
        }

        public void Close()
        {
            try
            {
                // Cleared first, so IsOpen reads false even if closing throws.
                IsOpen = false;
                m_ServiceHost?.Close();
                m_ServiceHost = null;
                Logger.Write($"(003) CLOSED");
            }
            catch (Exception e)
            {
                Logger.Write($"(004) Close host exception");
                TimedTrace.WriteException(e);
            }
        }
        #endregion
    }
}
