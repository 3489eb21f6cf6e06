using SoltaRio.Shared.Interfaces;

namespace SolreVel.Bus
{
    /// <summary>
    /// Defines a handler for a Request which doesn't returns a Response
    /// </summary>
    public interface IRequestHandler<in T> where T : IWcfRequest
    {
        /// <summary>
        /// One-way handling; no response is produced for the request.
        /// </summary>
        void HandleRequest(T request);
    }
}
