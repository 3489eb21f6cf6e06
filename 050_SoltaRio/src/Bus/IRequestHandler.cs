using SoltaRio.Shared.Interfaces;

namespace SoltaRio.Bus
{
    /// <summary>
    /// Decoration proctor - contract against a single request-no-response handler
    /// </summary>
    public interface IRequestHandler<TRequest> where TRequest : IWcfRequest
    {
        /// <summary>
        /// General local event request-no-response
        /// </summary>
        void HandleRequest(TRequest request);
    }
}
