/*
 * Holds a source and a target Parameter plus extra parameters; IsEqual compares it with another
 * point, and Clone copies it but deep-copies only the two value parameters.
 */
namespace SelbeLia.View.Model.DataModel
{
    public class HashPoint : BaseIDElement
    {
        public HashPoint(TranslatorST.Metadata.UID parent)
            : base(parent)
        {
            Parent = parent;
        }

        public HashPoint()
        {
        }

        public Parameter[] Parameters;

        public Parameter SourceValue; // Значение
        public Parameter TargetValue; // Целевое значение

        /// <summary>
        /// Returns false at the first mismatch: source and target must match the other point's, and
        /// this point's source and target Connections must both be null or have equal length and
        /// match index by index.
        /// </summary>
        public bool IsEqual(HashPoint otherPoint)
        {
            if (!this.SourceValue.IsEqual(otherPoint.SourceValue))
                    return false;

            if (!this.TargetValue.IsEqual(otherPoint.TargetValue))
                return false;

            if (this.SourceValue.Connections != null && this.TargetValue.Connections == null)
                return false;

            if (this.SourceValue.Connections == null && this.TargetValue.Connections != null)
                return false;

            if (this.SourceValue.Connections != null && this.TargetValue.Connections != null)
            {
                if (this.SourceValue.Connections.Length != this.TargetValue.Connections.Length)
                    return false;

                for (int i = 0; i < this.SourceValue.Connections.Length; i++)
                {
                    Connection input = this.SourceValue.Connections[i];
                    Connection output = this.TargetValue.Connections[i];
                    if (!input.IsEqual(output))
                        return false;
                }
            }

            return true;
        }

        public HashPoint Clone()
        {
            // MemberwiseClone leaves Parameters shared with the original; only SourceValue and
            // TargetValue get their own clones, and null values stay null.
            var cloned = (HashPoint)MemberwiseClone();
            if (this.SourceValue != null)
                cloned.SourceValue = this.SourceValue.Clone();

            if (this.TargetValue != null)
                cloned.TargetValue = this.TargetValue.Clone();

            return cloned;
        }
    }
}
