/*
 * Picks the child-model serializer for an element type. Table and geometry elements get their own
 * serializers, matched by exact type. Element and any subclass fall back to the base serializer,
 * and any other type gets null.
 */
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Serializers.Json.Base;
using System;

namespace BelvaLia.Interpreters.Serializers.Json
{
    internal class ChildModelSerializeFactory
    {
        public ChildModelSerializeFactory()
        {
        }

        internal static ISerializer GetByType(Type elementType)
        {
            if (elementType == typeof(TableElement))
            {
                return new TableChildModelSerializer();
            }

            if (elementType == typeof(GeometryElement))
            {
                return new GeometryChildModelSerializer();
            }

            if (elementType == typeof(Element) || elementType.IsSubclassOf(typeof(Element)))
            {
                return new ChildModelSerializerBase();
            }

            return null;
        }
    }
}
