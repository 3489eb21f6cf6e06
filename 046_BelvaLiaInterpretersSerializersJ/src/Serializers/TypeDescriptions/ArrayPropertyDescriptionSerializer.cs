/*
 * Describes an array property type by its item type's STType and its dimensions, with each
 * dimension written as a two-item array of start and end.
 */
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Serializers.Json.Base;
using System.Linq;

namespace BelvaLia.Interpreters.Serializers.Json.Serializers.TypeDescriptions
{
    internal class ArrayPropertyDescriptionSerializer : PropertyDescriptionSerializerBase
    {
        protected override object SerializeInternal(IPropertyDescription type)
        {
            var prop = type as ArrayPropertyDescription;

            return new
            {
                ArrayItemType = prop.ArrayItemType.STType,
                Dimensions = prop.Dimensions.Select(x => new int[] { x.Start, x.End })
            };
        }
    }
}
