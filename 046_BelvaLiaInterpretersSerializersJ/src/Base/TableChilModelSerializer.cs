/*
 * Serializes table elements, letting the table serializer add its entries before the changed
 * properties are returned.
 */
using System.Collections.Generic;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Serializers.Json.Serializers.Elements;

namespace BelvaLia.Interpreters.Serializers.Json.Base
{
    internal class TableChilModelSerializer : ChilModelSerializerBase
    {
        protected override IDictionary<string, ComplexValue> SerializeChildProperties(IElement element)
        {
            // Runs before the return, so anything this call adds to ChangedProperties is included
            // in the output.
            TableSerializer.AddChangedProperties(element as TableElement);

            return element.ChangedProperties;
        }
    }
}
