/*
 * Extension helpers for a string-to-object dictionary used as a loose parameter bag: Create starts
 * one, With adds entries in a chain, and Get reads them back typed.
 */
using System.Collections.Generic;

namespace AlvaVio.Library.Extensions
{
    public static class ParametersDictionary
    {
        /// <summary>
        /// Returns defaultValue for a null dictionary, a null or empty key, a missing key, or a
        /// stored value that is not a TParam. A stored null also yields the default, because null
        /// is never "is TParam".
        /// </summary>
        public static TParam Get<TParam>(this Dictionary<string, object> parameters, string paramKey, TParam defaultValue = default)
        {
            if (parameters == null)
            {
                return defaultValue;
            }

            if (string.IsNullOrEmpty(paramKey))
            {
                return defaultValue;
            }

            object valueObject;
            if (!parameters.TryGetValue(paramKey, out valueObject))
            {
                return defaultValue;
            }

            if (!(valueObject is TParam))
            {
                return defaultValue;
            }

            return (TParam)valueObject;
        }

        public static Dictionary<string, object> Create()
        {
            return new Dictionary<string, object>();
        }

        public static Dictionary<string, object> With<TParam>(this Dictionary<string, object> parameters, string paramKey, TParam value)
        {
            // Dictionary.Add throws on a duplicate key, so each key can be set only once per
            // chain.
            parameters.Add(paramKey, value);
            return parameters;
        }

        public static Dictionary<string, object> With(this Dictionary<string, object> parameters, string paramKey, object value)
        {
            parameters.Add(paramKey, value);
            return parameters;
        }
    }
}
