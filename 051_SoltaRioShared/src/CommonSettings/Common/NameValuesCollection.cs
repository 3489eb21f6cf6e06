/*
 * Dictionary from a name to several string values: Get yields the first value, or null for a
 * missing name, and GetValues yields a new array that is empty when the name is missing.
 */
using System.Collections.Generic;
using System.Linq;

namespace SoltaRio.Shared.CommonSettings.Common
{
    public class NameValuesCollection : Dictionary<string, List<string>>
    {
		public string Get(string name)
        {
            if (!TryGetValue(name, out var values))
                return null;
            return values.FirstOrDefault();
        }

        public string[] GetValues(string name)
        {
            if (!TryGetValue(name, out var values))
                return new string[0];
            return values.ToArray();
        }
    }
}
