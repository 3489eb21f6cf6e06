using SoltaRio.Shared.Interfaces;

namespace SoltaRio.Bus
{
    /// <summary>
    /// Decoration proctor - contract against a single request-response handler
    /// </summary>
    public interface IRequestResponseHandler<TRequest, TResponse>
        where TRequest : IWcfRequest
        where TResponse : class, IWcfResponse
    {
        /// <summary>
        /// General local event request-response
        /// </summary>
        TResponse HandleRequestResponse(TRequest request);
    }
}
