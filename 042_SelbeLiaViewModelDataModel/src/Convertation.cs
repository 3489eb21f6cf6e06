using System.Linq;
using System.Xml.Serialization;
using TranslatorST.Metadata;

namespace SelbeLia.View.Model.DataModel
{
    /// <summary>
    /// Тип преобразования значения на связи.
    /// </summary>
    [XmlInclude(typeof(HashConvertationType)), XmlInclude(typeof(DefaultValueConvertationType))]
    public class ConvertationType : BaseIDElement
    {
        public string SourceSTType;

        public string TargetSTType;

        public string SourceInterpolationType;

        public string TargetInterpolationType;

        [XmlAttribute]
        public string ValueFormat;

        public HashPoint[] Points;

        public ConvertationType(UID parent)
            : base(parent)
        {
        }

        public ConvertationType()
        {
        }

        /// <summary>
        /// Равенство типов без динамических данных: связи динамизированных значений точек не сравниваются.
        /// </summary>
        public bool IsEqualExceptDynamic(ConvertationType other)
        {
            if (other == null || other.GetType() != GetType())
                return false;
            if (SourceSTType != other.SourceSTType || TargetSTType != other.TargetSTType ||
                SourceInterpolationType != other.SourceInterpolationType || TargetInterpolationType != other.TargetInterpolationType ||
                ValueFormat != other.ValueFormat)
                return false;
            if ((Points?.Length ?? 0) != (other.Points?.Length ?? 0))
                return false;
            for (int i = 0; i < (Points?.Length ?? 0); i++)
            {
                if (!IsEqualExceptDynamic(Points[i].SourceValue, other.Points[i].SourceValue) ||
                    !IsEqualExceptDynamic(Points[i].TargetValue, other.Points[i].TargetValue))
                    return false;
            }
            if (this is HashConvertationType hash)
            {
                var otherHash = (HashConvertationType)other;
                if (hash.InterpolateSource != otherHash.InterpolateSource || hash.InterpolateTarget != otherHash.InterpolateTarget ||
                    !IsEqualExceptDynamic(hash.DefaultValue, otherHash.DefaultValue))
                    return false;
            }
            return true;
        }

        private static bool IsEqualExceptDynamic(Parameter a, Parameter b)
        {
            if (a == null || b == null)
                return a == b;
            return a.IsDynamized == b.IsDynamized && a.IsEqual(b);
        }

        /// <summary>
        /// Копия типа без динамических данных: точки копируются без связей (связи остаются в использовании, ConvertationUsage).
        /// </summary>
        public ConvertationType CloneExceptDynamic()
        {
            var cloned = (ConvertationType)MemberwiseClone();
            cloned.Points = Points?.Select(p =>
            {
                var point = p.Clone();
                if (point.SourceValue != null)
                    point.SourceValue.Connections = null;
                if (point.TargetValue != null)
                    point.TargetValue.Connections = null;
                return point;
            }).ToArray();
            return cloned;
        }
    }

    /// <summary>
    /// Преобразование по таблице точек.
    /// </summary>
    public class HashConvertationType : ConvertationType
    {
        public bool InterpolateSource;

        public bool InterpolateTarget;

        public Parameter DefaultValue;

        public Parameter[] Parameters;

        public HashConvertationType(UID parent)
            : base(parent)
        {
        }

        public HashConvertationType()
        {
        }
    }

    /// <summary>
    /// Преобразование, задающее только формат значения.
    /// </summary>
    public class DefaultValueConvertationType : ConvertationType
    {
        public DefaultValueConvertationType(UID parent)
            : base(parent)
        {
        }

        public DefaultValueConvertationType()
        {
        }
    }

    /// <summary>
    /// Использование типа преобразования на связи; Points - точки с динамическими значениями.
    /// </summary>
    public class ConvertationUsage
    {
        public ConvertationType Type;

        public HashPoint[] Points;
    }
}
