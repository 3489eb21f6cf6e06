/*
 * Answers project editor requests over WCF with direct return values. The error-report work folder
 * request is forwarded to the service bus, while the suffix comes straight from the global
 * settings. One service instance handles calls one at a time, and a static lock also serializes
 * its bus calls.
 */
using SoltaRio.Bus;
using SoltaRio.Shared.Dtos.ForProjectEditor;
using SoltaRio.Shared.Dtos.Ping;
using SoltaRio.Shared.Dtos.Processes;
using SoltaRio.Shared.CommonSettings.Abstractions;
using SoltaRio.Shared.Interfaces;
using System;
using System.Linq;
using System.ServiceModel;

namespace SoltaRio.Wcf
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single
                                , ConcurrencyMode = ConcurrencyMode.Single)]
    public class WcfForProjectEditorService : IWcfForProjectEditorService
    {
        /// <summary>
        /// Because the lock object is static, it is shared by every instance of this class in the
        /// process.
        /// </summary>
        static readonly object _syncRoot = new object();
        WinServiceBus _bus;
        IGlobalSettings _globalSettings;

        public WcfForProjectEditorService(WinServiceBus winServiceBus, IGlobalSettings globalSettings)
        {
            _bus = winServiceBus;
            _globalSettings = globalSettings;
        }
        
        public ErrorReportWorkFolderResponse GetWorkFolderForErrorReport(ErrorReportWorkFolderRequest workFolderRequest)
        {
            return HandleRequestResponse<ErrorReportWorkFolderRequest, ErrorReportWorkFolderResponse>(workFolderRequest);
        }

        public GetSuffixResponse GetSuffix(GetSuffixRequest request)
        {
            // This call bypasses both the lock and the bus and only reads a settings value.
            var suffix = _globalSettings.Suffix;
            return new GetSuffixResponse { Suffix = suffix };
        }

        #region утилиты

        /// <summary>
        /// Any bus exception is written to the console and rethrown, so the caller gets a fault
        /// instead of null.
        /// </summary>
        protected TResponse HandleRequestResponse<TRequest, TResponse>(TRequest request)
             where TRequest : IWcfRequest
            where TResponse : class, IWcfResponse
        {
            // The lock is held for the whole bus call, so a slow handler delays every other bus
            // request made through this service.
            lock (_syncRoot)
            {
                try
                {
                    return _bus.HandleRequestResponse<TRequest, TResponse>(request);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error: " + ex.Message);
                    throw;
                }
                return default(TResponse);
            }
        }

        #endregion

    }
}
