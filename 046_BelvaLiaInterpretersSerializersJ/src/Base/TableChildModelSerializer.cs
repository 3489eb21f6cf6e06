/*
 * Supplies a table element's changed properties for JSON output.
 * TableSerializer.AddChangedProperties runs on the element first, so anything it puts into the
 * element's changed-property dictionary is included in what is returned.
 */
using System.Collections.Generic;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Serializers.Json.Serializers.Elements;

namespace BelvaLia.Interpreters.Serializers.Json.Base
{
    internal class TableChildModelSerializer :
        ChildModelSerializerBase
    {
        protected override IDictionary<string, ComplexValue>
            SerializeChildProperties(IElement element)
        {
            TableSerializer.AddChangedProperties(element as TableElement);

            return element.ChangedProperties;
        }
    }
}
