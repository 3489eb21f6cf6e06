/*
 * Holds per-runtime named values and integer counters in two dictionaries. Missing keys read as
 * null or 0, so the first IncrementCounter call on a key returns 1.
 */
using System.Collections.Generic;

namespace SelbeLia.RT
{
    public class RTManagerProperties
    {
        private readonly Dictionary<string, object> _props = new Dictionary<string, object>();
        private readonly Dictionary<string, int> _counters = new Dictionary<string, int>();

        public object GetProperty(string key)
        {
            object result;
            if (!_props.TryGetValue(key, out result))
            {
                return null;
            }
            return result;
        }

        public int GetCounterValue(string key)
        {
            int result;
            if (!_counters.TryGetValue(key, out result))
            {
                return 0;
            }
            return result;
        }

        public void PutProperty(string key, object value)
        {
            // Overwrites any existing value for the key instead of throwing.
            _props[key] = value;
        }

        /// <summary>
        /// Reads, adds one and stores, so a counter at 4 becomes 5 and 5 is returned.
        /// </summary>
        public int IncrementCounter(string key)
        {
            int count = GetCounterValue(key) + 1;
            _counters[key] = count;
            return count;
        }
    }
}
