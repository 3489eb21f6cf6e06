// Stand-in for Stimulsoft's JSON object (Stimulsoft.Base.Json.Linq.JObject), not served: Newtonsoft.Json's
// JObject (served) with the AddProperty* helpers the report objects call; adding a property that exists
// replaces its value.
namespace Stimulsoft.Base.Json.Linq
{
    public class JObject : Newtonsoft.Json.Linq.JObject
    {
        public void AddPropertyString(string name, string value)
        {
            this[name] = value;
        }

        /// <summary>
        /// Adds the property only when the value is neither null nor empty.
        /// </summary>
        public void AddPropertyStringNullOfEmpty(string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
                this[name] = value;
        }

        public void AddPropertyInt(string name, int value)
        {
            this[name] = value;
        }

        public void AddPropertyBool(string name, bool value)
        {
            this[name] = value;
        }

        public void AddPropertyDouble(string name, double value)
        {
            this[name] = value;
        }

        public void AddPropertyJObject(string name, JObject value)
        {
            if (value != null)
                this[name] = value;
        }
    }
}
