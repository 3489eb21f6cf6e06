/*
 * Typed value serialized with Json.NET under the names typeName, value, connections and metadata.
 * The file also defines a dictionary that builds these values from string keys or parameters.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using SelbeLia.View.Model.DataModel;

namespace BelvaLia.Interpreters.Core.Elements.Base
{
    public class ComplexValue
    {
        public ComplexValue()
        {
            Connections = new List<int>();
        }

        /// <summary>
        /// Takes the ST type from the parameter's ID after casting it to BaseIDElement; a parameter
        /// that is not a BaseIDElement throws InvalidCastException.
        /// </summary>
        public ComplexValue(Parameter param, object value)
        {
            STType = ((BaseIDElement)param).ID.STType;
            Value = value;
            Connections = new List<int>();
        }

        [JsonProperty("typeName")]
        public string STType { get; set; }

        [JsonProperty("value")]
        public object Value { get; set; }

        [JsonProperty("connections")]
        public IList<int> Connections { get; set; }
        
        [JsonProperty("metadata")]
        public object Metadata { get; set; }
    }

    public class PropertiesDictionary : Dictionary<string, ComplexValue>
    {
        public void Add(string key, object value, long typeHash, string stType)
        {
            this.Add(key, new ComplexValue
            {
                STType = stType,
                Value = value
            });
        }

        /// <summary>
        /// Keys the entry by the parameter's Role, so Dictionary.Add throws if that role is already
        /// present.
        /// </summary>
        public void Add(Parameter key, object value)
        {
            this.Add(key.Role, new ComplexValue
            {
                STType = ((BaseIDElement)key).ID.STType,
                Value = value
            });
        }
    }
}
