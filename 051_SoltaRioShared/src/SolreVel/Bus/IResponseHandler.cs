/*
 * Contravariant handler contract for a WCF response of class type T.
 */
using SoltaRio.Shared.Interfaces;

namespace SolreVel.Bus
{
    public interface IResponseHandler<in T> where T : class, IWcfResponse
    {
        void HandleResponse(T response);
    }
}
