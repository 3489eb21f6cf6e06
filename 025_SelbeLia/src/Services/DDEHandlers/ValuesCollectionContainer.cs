/*
 * Keeps a process-wide table of IValuesCollection objects keyed by string. A COM-visible class
 * returns the collection stored under a key, and yields null for an unknown key.
 */
using System;
using System.Collections;
using SelbeLiaLib;

namespace SelbeLia.Services.DDEHandlers
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("82426EA1-E4B3-49a7-B771-73CFA2821360")]
    public class ValuesCollectionForSelbeLia : IValuesCollection
    {

        public ValuesCollectionForSelbeLia()
        {
        }

        public object GetValue(string bstrKey)
        {
            return ValuesCollectionContainer.GetValuesCollection(bstrKey);
        }
    }

    public class ValuesCollectionContainer
    {
        private ValuesCollectionContainer()
        {
        }

        /// <summary>
        /// Setting an existing key replaces the stored collection. A null key makes Hashtable
        /// throw.
        /// </summary>
        private static Hashtable valuesCollections = new Hashtable();
        public static IValuesCollection GetValuesCollection(string key)
        {
            return (IValuesCollection)valuesCollections[key];
        }

        public static void SetValuesCollection(string key, IValuesCollection valuesCollection)
        {
            valuesCollections[key] = valuesCollection;
        }
    }

}
