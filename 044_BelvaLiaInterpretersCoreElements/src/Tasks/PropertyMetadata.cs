/*
 * Carries one property's hash code, name, type text, retain flag, custom metadata text, access
 * setting and value, with no behavior of its own.
 */
namespace BelvaLia.Interpreters.Core.Elements.Tasks
{
    public class PropertyMetadata
    {
        public int HashCode { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public bool Retain { get; set; }

        public string CustomMetadata { set; get; }

        public AccessEnum Access { get; set; }

        /// <summary>
        /// Value of property
        /// </summary>
        public object Value { get; set; }
    }
}
