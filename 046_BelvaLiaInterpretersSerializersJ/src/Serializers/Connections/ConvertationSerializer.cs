/*
 * Serializes conversion definitions and their usages. The definitions become a dictionary keyed by
 * id, and each entry is shaped by the kind of conversion. The usages become a list, and each one
 * names its type id and maps point names to source and target endpoints. Every endpoint goes
 * through ConnectionSerializer.ProcessConnectionEndpoint together with its own Source.
 */
using System.Collections.Generic;
using System.Linq;
using BelvaLia.Interpreters.Core.Elements.Actions.Convertations;
using BelvaLia.Interpreters.Serializers.Json.Base;

namespace BelvaLia.Interpreters.Serializers.Json.Serializers.Connections
{
    internal class ConvertationSerializer
    {
        /// <summary>
        /// Input order is kept, so the nth usage becomes the nth list entry.
        /// </summary>
        internal static IList<object> SerializeUsages(IList<CustomHashConvertationUsage> convertations)
            => convertations.Select(x => SerializeUsage(x)).ToList();

        internal static object SerializeTypes(IList<CustomConvertation> convertations)
        {
            IDictionary<string, object> typesDict = new Dictionary<string, object>();

            foreach (var conv in convertations)
            {
                // Assigning by indexer rather than Add means a later conversion with a repeated id
                // replaces the earlier one instead of throwing.
                typesDict[conv.Id] = SerializeType(conv);
            }

            return typesDict;
        }

        internal static object SerializeUsage(CustomHashConvertationUsage convertation)
        {
            IDictionary<string, object> points = new Dictionary<string, object>();

            foreach (var point in convertation.Points)
            {
                // Point names are keys, so when a name repeats, only the last point's endpoints
                // are kept.
                points[point.Name] = new 
                {
                    Source = ConnectionSerializer.ProcessConnectionEndpoint(point.Source.Source, point.Source),
                    Target = ConnectionSerializer.ProcessConnectionEndpoint(point.Target.Source, point.Target)
                };
            }

            return new
            {
                ConvertTypeId = convertation.TypeId,
                Points = points
            };
        }

        /// <summary>
        /// A hash conversion gives its points, source and target types, interpolation flags, value
        /// format and default value. A default-value conversion gives only its format. Any other
        /// kind gives null, and SerializeTypes still stores that null under its id.
        /// </summary>
        private static object SerializeType(CustomConvertation conv)
        {
            if (conv is CustomHashConvertationType)
            {
                var convType = conv as CustomHashConvertationType;

                IDictionary<string, object> points = new Dictionary<string, object>();

                foreach (var point in convType.Points)
                {
                    points[point.Name] = new 
                    {
                        Source = ConnectionSerializer.ProcessConnectionEndpoint(point.Source.Source, point.Source),
                        Target = ConnectionSerializer.ProcessConnectionEndpoint(point.Target.Source, point.Target)
                    };
                }

                return new
                {
                    Points = points,
                    SourceType = convType.SourceType,
                    TargetType = convType.TargetType,
                    InterpolateSource = convType.InterpolateSource,
                    InterpolateTarget = convType.InterpolateTarget,
                    ValueFormat = convType.ValueFormat,
                    DefaultValue = ConnectionSerializer.ProcessConnectionEndpoint(convType.DefaultValue.Source, convType.DefaultValue)
                };
            }

            if (conv is CustomDefaultValueTypeConvertation)
                return new
                {
                    ValueFormat = (conv as CustomDefaultValueTypeConvertation).ValueFormat
                };

            return null;
        }
    }
}
