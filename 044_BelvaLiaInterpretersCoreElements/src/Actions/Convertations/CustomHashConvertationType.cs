using BelvaLia.Interpreters.Core.Elements.Connection;

namespace BelvaLia.Interpreters.Core.Elements.Actions.Convertations
{
    /// <summary>
    /// Maps source values to target values through named points. DefaultValue is a connection, not
    /// a literal value.
    /// </summary>
    public class CustomHashConvertationType : CustomConvertation
    {
        /// <summary>
        /// Интерполировать недостающие точки на источнике данных? В случае, если значение лежит в диапазоне точек
        /// </summary>
        public bool InterpolateSource { get; set; }

        /// <summary>
        /// Интерполировать недостающие точки на получателе данных? В случае, если значение лежит в диапазоне точек
        /// </summary>
        public bool InterpolateTarget { get; set; }

        public IConnection DefaultValue { get; set; }

        /// <summary>
        /// Строка, описывающая источник данных
        /// </summary>
        public string SourceType { get; set; }

        /// <summary>
        /// Строка, описывающая получателя данных
        /// </summary>
        public string TargetType { get; set; }

        /// <summary>
        /// Points starts null. Points whose names match, ignoring case, count as equal under
        /// BaseConvertationPoint.Equals.
        /// </summary>
        public CustomTypePoint[] Points { get; set; }

        public string ValueFormat { get; set; }
    }

    public class CustomTypePoint : BaseConvertationPoint
    {
        public IConnection Source { get; set; }
        public IConnection Target { get; set; }
    }
}
