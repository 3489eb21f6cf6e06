/*
 * Prepares an element's changed properties for JSON output. When the border geometry is among
 * them, the geometry is normalized first, and the element's own changed-property dictionary is
 * returned.
 */
using System.Collections.Generic;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Base;

namespace BelvaLia.Interpreters.Serializers.Json.Base
{
    internal class GeometryChildModelSerializer : ChildModelSerializerBase
    {
        protected override IDictionary<string, ComplexValue> SerializeChildProperties(IElement element)
        {
            if (element.ChangedProperties.ContainsKey("BorderGeometry"))
            {
                var geometryElement = element as GeometryElement;
                geometryElement.NormalizeGeometry();
                // The stored value is replaced with the normalized geometry, so the returned
                // dictionary carries that value.
                element.ChangedProperties["BorderGeometry"].Value =
                    geometryElement.BorderGeometry;
            }
            return element.ChangedProperties;
        }
    }
}
