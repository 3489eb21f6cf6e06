/*
 * Gives WCF service classes three helpers that pass requests to the WinServiceBus and, where there
 * is a reply, hand it to the client's duplex callback channel. All three run under one lock and
 * write any exception to the console instead of letting it reach the WCF caller.
 */
using SoltaRio.Bus;
using SoltaRio.Contracts;
using SoltaRio.Shared.Interfaces;
using System;
using System.ServiceModel;

namespace SoltaRio.Wcf
{
    public class WcfServiceBase
    {
        /// <summary>
        /// Static, so calls through every instance and every derived service are serialized,
        /// including the time spent in the bus handler and in the callback.
        /// </summary>
        private static readonly object _syncRoot = new object();
        protected readonly WinServiceBus _bus;

        public WcfServiceBase(WinServiceBus eventBus)
        {
            _bus = eventBus;
        }

        protected void HandleRequestResponse<TRequest, TResponse>(TRequest request, Action<IWcfServiceCallback, TResponse> codeBlock)
            where TRequest : IWcfRequest
            where TResponse : class, IWcfResponse
        {
            lock (_syncRoot)
            {
                try
                {
                    TResponse response = _bus.HandleRequestResponse<TRequest, TResponse>(request);
                    // A null response or a missing callback channel ends the call without
                    // contacting the client.
                    if (response == null)
                    {
                        return;
                    }

                    // OperationContext.Current exists only inside a WCF operation; outside one
                    // this line throws, and the catch below writes the message to the console.
                    IWcfServiceCallback callbackChannel = OperationContext.Current.GetCallbackChannel<IWcfServiceCallback>();
                    if (callbackChannel == null)
                    {
                        return;
                    }

                    codeBlock?.Invoke(callbackChannel, response);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error: " + ex.Message);
                }
            }
        }

        protected void HandleRequest<TRequest>(TRequest request) where TRequest : IWcfRequest
        {
            lock (_syncRoot)
            {
                try
                {
                    _bus.HandleRequest(request);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// The code block receives the bus as IRequestBus together with the callback channel, so it
        /// can send several requests and push each reply to the client itself.
        /// </summary>
        protected void HandleRequestMultipleResponse(Action<IRequestBus, IWcfServiceCallback> codeBlock)
        {
            lock (_syncRoot)
            {
                try
                {
                    IWcfServiceCallback callbackChannel = OperationContext.Current.GetCallbackChannel<IWcfServiceCallback>();
                    if (callbackChannel == null)
                    {
                        return;
                    }

                    codeBlock?.Invoke(_bus, callbackChannel);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error: " + ex.Message);
                }
            }
        }
    }
}
