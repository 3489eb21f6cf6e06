/*
 * Gives this stateless settings root a value equality in which every non-null DocumentSettings
 * counts as equal to every other.
 */
using System.Xml.Serialization;

namespace SelbeLia.Hlp.Settings.Document
{
    [XmlRoot("Settings")]
    public class DocumentSettings
    {
        public bool Equals(DocumentSettings other)
        {
            if (other == null)
                return false;

            return true;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // The exact type check makes a subclass instance unequal here, even though the typed
            // Equals would accept it.
            if (obj.GetType() != typeof(DocumentSettings))
                return false;
            return Equals((DocumentSettings)obj);
        }

        public override int GetHashCode()
        {
            return 0;
        }
    }
}
