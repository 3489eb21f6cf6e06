/*
 * Holds one named value. ToString gives "name=value", or just the name when Value is null. The
 * hash uses only Name, which must be non-null.
 */
namespace BelvaLia.Interpreters.Core.Elements
{
    public class ElementAttribute
    {
        public string Name { get; set; }

        public object Value { get; set; }

        public override string ToString()
        {
            if (Value != null)
            {
                return string.Format("{0}={1}", Name, Value);
            }
            else
            {
                return Name;
            }
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }
    }
}
