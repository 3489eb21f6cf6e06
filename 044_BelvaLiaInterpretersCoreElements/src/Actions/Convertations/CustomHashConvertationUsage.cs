/*
 * Use of a custom hash conversion: the id of the conversion type, its source and target connection
 * point pairs, and a value format.
 */
using BelvaLia.Interpreters.Core.Elements.Connection;

namespace BelvaLia.Interpreters.Core.Elements.Actions.Convertations
{
    public class CustomHashConvertationUsage
    {
        public string TypeId { get; set; }

        public CustomUsagePoint[] Points { get; set; }

        public string ValueFormat { get; set; }
    }

    public class CustomUsagePoint : BaseConvertationPoint
    {
        public IConnection Source { get; set; }
        public IConnection Target { get; set; }
    }
}
