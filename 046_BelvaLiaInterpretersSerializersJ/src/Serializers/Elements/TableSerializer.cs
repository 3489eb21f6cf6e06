/*
 * Serializes a table element after writing its row and column definitions into the element's
 * ChangedProperties. They go under "RowDefinition" and "ColumnDefinition", each as a complex value
 * of type STRING that holds a list.
 */
using System.Collections.Generic;
using System.Linq;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Serializers.Json.Base;

namespace BelvaLia.Interpreters.Serializers.Json.Serializers.Elements
{
    internal class TableSerializer : ElementSerializerBase<TableElement>
    {
        protected override object SerializeModel(TableElement element)
        {
            // This runs before the base call so the entries are already in place when the base
            // model is built.
            AddChangedProperties(element);

            return base.SerializeModel(element);
        }

        internal static void AddChangedProperties(TableElement element)
        {
            var rowDefinitions = element.Rows.Select(x => GetDefiniton(x.Definition)).ToList();
            var columnDefinitions = element.Columns.Select(x => GetDefiniton(x.Definition)).ToList();

            // Indexer assignment overwrites the entries from an earlier call instead of throwing.
            element.ChangedProperties["RowDefinition"] = ConvertDefToComplexValue(rowDefinitions);
            element.ChangedProperties["ColumnDefinition"] = ConvertDefToComplexValue(columnDefinitions);
        }

        private static ComplexValue ConvertDefToComplexValue(IList<object> definitions)
        {
            return new ComplexValue()
            {
                STType = "STRING",
                Value = definitions
            };
        }

        private static object GetDefiniton(string definition)
        {
            // Numeric text becomes an int, so "120" gives 120, while "Auto" or "2*" stay strings.
            // The list can therefore mix both kinds even though its type is STRING.
            if (int.TryParse(definition, out var value))
            {
                return value;
            }

            return definition;
        }
    }
}
