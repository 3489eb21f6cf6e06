/*
 * Maps an element type to its JSON serializer. The table, geometry and root-node checks compare
 * exact types, while the Element check also accepts any subclass. The first check that matches
 * wins, and a type that no check matches returns null, so callers must handle null.
 */
using System;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Serializers.Json.Base;
using BelvaLia.Interpreters.Serializers.Json.Serializers.Elements;

namespace BelvaLia.Interpreters.Serializers.Json
{
    public class ElementSerializerFactory
    {
        public static IJsonSerializer GetByType(Type elementType)
        {
            if (elementType == typeof(TableElement))
            {
                return new TableSerializer();
            }

            if (elementType == typeof(GeometryElement))
            {
                return new GeometrySerializer();
            }

            // A subclass of TableElement or GeometryElement fails the exact checks above and lands
            // here, getting the generic base serializer.
            if (elementType == typeof(Element) || elementType.IsSubclassOf(typeof(Element)))
            {
                return new ElementSerializerBase<Element>();
            }

            if (elementType == typeof(RootNode))
            {
                return new RootNodeSerializer();
            }

            return null;
        }
    }
}
