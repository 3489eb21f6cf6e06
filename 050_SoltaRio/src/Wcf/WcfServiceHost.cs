/*
 * Hosts WcfService as a manager on a named pipe whose address ends with the configured suffix,
 * with a metadata exchange endpoint next to it. Start rebuilds the host from scratch. On a
 * communication failure, Start waits and then calls itself again to retry. Stop closes the host if
 * it is open, and Pause and Continue map to Stop and Start.
 */
using SoltaRio.Managers;
using SoltaRio.Managers.Log;
using SoltaRio.Shared.CommonSettings.Abstractions;
using System;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;

namespace SoltaRio.Wcf
{
    public class WcfServiceHost : IManager
    {
        private Uri _baseAddress;
        private ServiceHost _selfHost;
        private WcfService _wcfService;
        private ILogManager _logManager;
        private IWcfHostSettings _settings;
        private int _retryCount;
        /// <summary>
        /// Together these bound the retries: 900 attempts 5 seconds apart come to 4500 seconds,
        /// about 75 minutes, during which Start blocks its caller.
        /// </summary>
        private const int MaxRetryCount = 900;
        private const int RetryIntervalSeconds = 5;

        public WcfServiceHost(WcfService wcfService, IWcfHostSettings settings, ILogManager logManager)
        {
            _wcfService = wcfService;
            _logManager = logManager;
            _settings = settings;
        }

        public void Start()
        {
            try
            {
                // Any earlier host is closed first, so calling Start again, for example through
                // Continue, replaces it with a fresh ServiceHost.
                _selfHost?.Close();
                _baseAddress = new Uri(@"net.pipe://localhost/WCFServices/SoltaRio/" + _settings.Suffix);
                _selfHost = new ServiceHost(_wcfService, _baseAddress);
                // Sends may take up to three minutes, while opening, closing and receiving are
                // limited to one minute each.
                var netNamedPipeBinding = new NetNamedPipeBinding()
                {
                    CloseTimeout = TimeSpan.FromSeconds(60),
                    OpenTimeout = TimeSpan.FromSeconds(60),
                    ReceiveTimeout = TimeSpan.FromSeconds(60),
                    SendTimeout = TimeSpan.FromSeconds(180),
                };
                _selfHost.Description.Behaviors.Add(new ServiceMetadataBehavior());
                _selfHost.AddServiceEndpoint(typeof(Contracts.IWcfService), netNamedPipeBinding, "WcfService");
                _selfHost.AddServiceEndpoint("IMetadataExchange", MetadataExchangeBindings.CreateMexNamedPipeBinding(), _baseAddress + "mex");
                _selfHost.Open();
                // A successful open resets the counter, so a later failure is logged again and
                // gets a full set of retries.
                _retryCount = 0;
                _logManager.WriteInfo("Wcf host open successfully");
            }
            catch (CommunicationException cex)
            {
                _selfHost.Abort();
                // Only the first failure in a run of retries is logged, so hundreds of retries do
                // not flood the log.
                if (_retryCount == 0)
                {
                    _logManager.WriteError("Wcf host open error");
                    _logManager.WriteError(cex.Message);
                }
                _retryCount++;
                // Once the limit is reached, Start returns without throwing and leaves the host
                // aborted. The counter stays at the limit until a successful open.
                if (_retryCount >= MaxRetryCount) return;
                Thread.Sleep(TimeSpan.FromSeconds(RetryIntervalSeconds));
                Start();
            }
        }

        public void Stop()
        {
            try
            {
                // Only an opened host is closed, and a host in any other state is left alone. The
                // success message is logged only when a debugger is attached.
                if (_selfHost.State == CommunicationState.Opened)
                    _selfHost.Close();

                if (Debugger.IsAttached)
                    _logManager.WriteInfo("Wcf host closed successfully");
            }
            catch
            {
                _logManager.WriteError("Error closing wcf host");
            }

        }

        public void Restart()
        {}

        public void Pause()
        {
            Stop();
        }

        public void Continue()
        {
            Start();
        }
    }
}
