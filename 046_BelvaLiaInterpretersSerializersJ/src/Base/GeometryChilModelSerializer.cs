/*
 * Serializes geometry elements, normalizing the border geometry before the changed properties are
 * emitted.
 */
using System.Collections.Generic;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Base;

namespace BelvaLia.Interpreters.Serializers.Json.Base
{
    internal class GeometryChilModelSerializer : ChilModelSerializerBase
    {
        protected override IDictionary<string, ComplexValue> SerializeChildProperties(IElement element)
        {
            if (element.ChangedProperties.ContainsKey("BorderGeometry"))
            {
                var geometryElement = element as GeometryElement;
                // This runs only when BorderGeometry is among the changed properties. The geometry
                // is normalized, then the normalized value is written back into that entry, so the
                // returned dictionary carries it.
                geometryElement.NormalizeGeometry();
                element.ChangedProperties["BorderGeometry"].Value = geometryElement.BorderGeometry;
            }

            return element.ChangedProperties;
        }
    }
}
