/*
 * Returns the CacheItemValue stored for a given long state id.
 */
using SelbeLia.Interfaces;


namespace SelbeLia.RT.ObjectCall
{
    public interface IItemStoreProvider
    {
        CacheItemValue ReadStoreTimeAndValue(long stateId);
    }
}
