/*
 * Turns a non-generic enumerator into a lazy sequence. The sequence advances the given enumerator
 * itself, so it can be read only once.
 */
using System.Collections;
using System.Collections.Generic;

namespace SelbeLia.Controllers.Adapters.Protocols.OPC.OPCUA.Client.DT.Settings
{
    public static class OpcClientHelperExtetntions
    {
        public static IEnumerable<object> GetValueEmumerator(this IEnumerator enumerator)
        {
            while (enumerator.MoveNext())
            {
                yield return enumerator.Current;
            }
        }
    }
}
