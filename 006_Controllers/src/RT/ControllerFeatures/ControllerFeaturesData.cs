/*
 * Holds a controller's reported capabilities: parameter limits keyed by the decimal text of a
 * FeatureParameters value, and a bitmask of available options.
 */
using System.Collections.Generic;
using System.Linq;
using Controllers.RT.Commands;
using Newtonsoft.Json;

namespace Controllers.RT.ControllerFeatures
{
    public class ControllerFeaturesData
    {
        public Dictionary<string, int> parameters;
        public uint availableFeatures;

        public int GetParameter(FeatureParameters fp)
        {
            int value;
            if (parameters.TryGetValue(((int)fp).ToString(), out value))
                return value;
            // A parameter the controller does not list reads as 0, which the manager treats as
            // unsupported.
            return 0;
        }
        
        [JsonIgnore]
        public ILookup<FeatureParameters, int> ParametersMap =>
            parameters.ToLookup(pair => (FeatureParameters)int.Parse(pair.Key), pair => pair.Value);

    }
}
