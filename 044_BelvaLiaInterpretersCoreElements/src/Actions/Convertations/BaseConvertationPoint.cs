/*
 * Base for named conversion points, whose equality depends only on the name.
 */
namespace BelvaLia.Interpreters.Core.Elements.Actions.Convertations
{
    public abstract class BaseConvertationPoint
    {
        public string Name { get; set; }

        public override bool Equals(object obj)
        {
            if (!(obj is BaseConvertationPoint))
                return false;

            BaseConvertationPoint other = obj as BaseConvertationPoint;
            if (other == this)
                return true;

            // Names match ignoring case under the current thread culture, so "On" equals "ON"; two
            // null names also compare equal.
            if (string.Compare(Name, other.Name, true, System.Threading.Thread.CurrentThread.CurrentCulture) == 0)
                return true;

            return false;
        }
    }
}
