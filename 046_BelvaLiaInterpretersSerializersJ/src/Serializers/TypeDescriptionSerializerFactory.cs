/*
 * Maps a property-description type to its serializer. Each check compares exact types, so a
 * subclass of a listed type returns null, as does any unlisted type. TimePropertyDescription maps
 * to DatePropertyDescriptionSerializer, the same serializer DatePropertyDescription gets.
 */
using System;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Serializers.Json.Serializers.TypeDescriptions;

namespace BelvaLia.Interpreters.Serializers.Json.Serializers
{
    public class TypeDescriptionSerializerFactory
    {
        public static PropertyDescriptionSerializerBase GetByType(Type elementType)
        {
            if (elementType == typeof(NumberPropertyDescription))
            {
                return new NumberPropertyDescriptionSerializer();
            }

            if (elementType == typeof(BooleanPropertyDescription))
            {
                return new BooleanPropertyDescriptionSerializer();
            }

            if (elementType == typeof(EnumPropertyDescription))
            {
                return new EnumPropertyDescriptionSerializer();
            }

            if (elementType == typeof(ObjectPropertyDescription))
            {
                return new ObjectPropertyDescriptionSerializer();
            }

            if (elementType == typeof(DatePropertyDescription))
            {
                return new DatePropertyDescriptionSerializer();
            }

            if (elementType == typeof(TimePropertyDescription))
            {
                // Time descriptions are emitted through the date serializer, the same one
                // DatePropertyDescription uses.
                return new DatePropertyDescriptionSerializer();
            }

            if (elementType == typeof(TODPropertyDescription))
            {
                return new TODPropertyDescriptionSerializer();
            }

            if (elementType == typeof(ArrayPropertyDescription))
            {
                return new ArrayPropertyDescriptionSerializer();
            }

            if (elementType == typeof(StringPropertyDescription))
            {
                return new StringPropertyDescriptionSerializer();
            }

            return null;
        }
    }
}
