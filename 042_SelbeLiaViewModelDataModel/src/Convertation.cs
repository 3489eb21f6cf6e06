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
