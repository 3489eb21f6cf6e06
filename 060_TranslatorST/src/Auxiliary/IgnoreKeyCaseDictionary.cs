/*
 * A string-keyed dictionary whose hiding members try an exact lookup first and then a linear,
 * ordinal, case-ignoring scan of the keys. The hiding members use new, not override, so calls made
 * through a Dictionary reference use only the exact comparer. Add is not hidden, so "A" and "a"
 * can both be stored. In that case the scan returns whichever comes first in enumeration order.
 */
using System;
using System.Collections.Generic;

namespace TranslatorST.Auxiliary
{
    [Serializable]
    public class IgnoreKeyCaseDictionary<T> : Dictionary<string,T>
    {
        public IgnoreKeyCaseDictionary()
        {
                
        }
        
        /// <summary>
        /// The base copy constructor takes the entries with the default, case-sensitive comparer.
        /// </summary>
        public IgnoreKeyCaseDictionary(Dictionary<string,T> dic)
            :base(dic)
        {

        }

        public bool BaseContainsKey(string key)
        {
            return base.ContainsKey(key);
        }
        
         protected bool BaseContainsKeyInternal(ref string key)
         {
             return base.ContainsKey(key);
         }

        /// <summary>
        /// Returns the stored spelling of a key, for example "Speed" for "SPEED", or null when
        /// nothing matches.
        /// </summary>
        public virtual string FindKey(string key)
        {
            if (base.ContainsKey(key)) return key;
            foreach (var local in Keys)
            {
                if (string.Equals(local, key, StringComparison.OrdinalIgnoreCase)) return local;
            }
            return null;
        }

        /// <summary>
        /// Replaces key with the stored spelling, or sets it to null when no key matches.
        /// </summary>
        protected virtual void FixKey(ref string key)
        {
            foreach (var local in Keys)
            {
                if (string.Equals(local, key, StringComparison.OrdinalIgnoreCase))
                {
                    key = local;
                    return;
                }
            }
            key = null;
        }

        protected virtual bool ContainsKeyInternal(ref string key)
        {
            foreach (var local in Keys)
            {
                if (string.Equals(local, key, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        public new bool ContainsKey(string key)
        {
            return base.ContainsKey(key) || ContainsKeyInternal(ref key);
        }

        public new bool Remove(string key)
        {
            if (!base.ContainsKey(key))
                FixKey(ref key);
            return key != null && base.Remove(key);
        }

        public new bool TryGetValue(string key, out T value)
        {
            if (base.TryGetValue(key, out value)) return true;
            FixKey(ref key);
            return key != null && base.TryGetValue(key, out value);
        }

        public new T this[string key]
        {
            get
            {
                // When no key matches, FixKey sets key to null and base[null] throws
                // ArgumentNullException instead of KeyNotFoundException.
                if(!base.ContainsKey(key)) FixKey(ref key);
                return base[key];
            }
            set
            {
                var originalKey = key;
                if (!base.ContainsKey(key)) FixKey(ref key);
                // A case-insensitive match overwrites the existing entry under its stored
                // spelling. For example, with "Speed" present, this["SPEED"] = 5 updates "Speed".
                // With no match, a new entry is added under the key as given.
                base[key ?? originalKey] = value;
            }
        }
    }
}
