/*
 * Calls NormalizeGeometry on the element before the base serialization runs, so the model is built
 * from the normalized state.
 */
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Serializers.Json.Base;

namespace BelvaLia.Interpreters.Serializers.Json.Serializers.Elements
{
    internal class GeometrySerializer : ElementSerializerBase<GeometryElement>
    {
        protected override object SerializeModel(GeometryElement element)
        {
            element.NormalizeGeometry();

            return base.SerializeModel(element);
        }
    }
}
