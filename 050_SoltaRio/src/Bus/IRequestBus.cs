using SoltaRio.Shared.Interfaces;

namespace SoltaRio.Bus
{
    /// <summary>
    /// Broker methods to inject objects (decoration proctor), i.e abstraction of the underlying (kind of IoC)
    /// </summary>
    public interface IRequestBus  
    {
        /// <summary>
        /// Transmist Request (BUS command) - Expects a Response
        /// </summary>
        TResponse HandleRequestResponse<TRequest, TResponse>(TRequest request)
            where TRequest : IWcfRequest
            where TResponse : class, IWcfResponse;

        /// <summary>
        /// Transmist Request (BUS command) / Event = no expected response
        /// </summary>
        void HandleRequest<TRequest>(TRequest request) where TRequest : IWcfRequest;
    }
}
