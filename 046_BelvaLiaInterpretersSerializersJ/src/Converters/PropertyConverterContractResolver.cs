/*
 * Contract resolver that attaches this namespace's write-only converters to the contracts of enum,
 * ListItemElement, TimeSpan and CustomHashConvertationUsage types.
 */
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Actions.Convertations;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;

namespace BelvaLia.Interpreters.Serializers.Json.Converters
{
    class PropertyConverterContractResolver : DefaultContractResolver
    {
        public static readonly PropertyConverterContractResolver Instance = new PropertyConverterContractResolver();

        /// <summary>
        /// Json.NET resolves contracts on a value's runtime type, so values held in object-typed
        /// fields or dictionary entries also get these converters.
        /// </summary>
        protected override JsonContract CreateContract(Type objectType)
        {
            var contract = base.CreateContract(objectType);

            // The tests are independent, but at most one can match, since an enum can never be any
            // of the other three types.
            if (objectType.IsEnum)
            {
                contract.Converter = new EnumConverter();
            }
            if (objectType == typeof(ListItemElement))
            {
                contract.Converter = new ListItemElementConverter();
            }
            if (objectType == typeof(TimeSpan))
            {
                contract.Converter = new TimeSpanConverter();
            }
            if (objectType == typeof(CustomHashConvertationUsage))
            {
                contract.Converter = new CustomHashConvertationUsageConverter();
            }

            return contract;
        }
    }
}
