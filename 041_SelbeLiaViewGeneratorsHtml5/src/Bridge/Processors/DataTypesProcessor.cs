/*
 * Converts the core's type descriptions (enumerations, arrays, elementary and structure types)
 * into property descriptions of the view data model. ProcessTypes is the entry point. It passes
 * each type to ProcessType, which dispatches on the runtime type to a specific converter and then
 * stamps the source type name and hash onto the result. Array conversion calls ProcessType again
 * for the element type, so nested types are converted too, but only top-level results are recorded
 * in the processing context.
 */
using System.Collections.Generic;
using System.Linq;
using BelvaLia.Interpreters.Core.Elements.Base;
using TranslatorST;
using TranslatorST.Auxiliary;
using TranslatorST.DataTypes;

namespace SelbeLia.View.Generators.Html5.Bridge.Processors
{
    /// <summary>
    /// Класс конвертует внутренний тип данных "ядра" в типы от корневого элемента DataModel
    /// </summary>
    internal class DataTypesProcessor
    {
        /// <summary>
        /// Returns one description per input type, in input order, and appends the same objects to
        /// ctx.DataTypes, so the context accumulates types across calls. Array element types are
        /// not added to the context separately.
        /// </summary>
        internal static IList<IPropertyDescription> ProcessTypes(IType[] types, ProcessingContext ctx)
        {
            IList<IPropertyDescription> res = new List<IPropertyDescription>();
            foreach (var type in types)
            {
                var processedType = ProcessType(type);
                res.Add(processedType);

                ctx.DataTypes.Add(processedType);
            }

            return res;
        }

        private static IPropertyDescription ProcessType(IType type)
        {
            IPropertyDescription result = null;
            switch (type)
            {
                case EnumeratedType enumType: result = ProcessEnumType(enumType); break;
                case ArrayType arrayType: result = ProcessArrayType(arrayType); break;
                case ElementaryType elementaryType: result = ProcessElementaryType(elementaryType); break;
                case StructureType structureType: result = ProcessObjectType(structureType); break;
            }

            // These are set after the switch, so every converted type carries its original name
            // and hash, including array element types reached by recursion.
            result.STType = type.Name;
            result.TypeHash = type.TypeHash;

            return result;
        }

        private static ArrayPropertyDescription ProcessArrayType(ArrayType type)
        {
            var desc = new ArrayPropertyDescription();

            // Each subrange becomes one dimension, in declaration order, with its bounds cast to
            // int. For example, a subrange 1..10 yields Start 1 and End 10.
            foreach(var v in type.subranges)
            {
                desc.Dimensions.Add(new ArrayDimension{ Start = (int)v.Begin, End = (int)v.End});
            }

            // This is a recursive call, so an array of a structure type yields an
            // ArrayPropertyDescription whose item type is an ObjectPropertyDescription.
            desc.ArrayItemType = ProcessType(type.TypeOfElements);
            return desc;
        }

        private static SimplePropertyDescription ProcessElementaryType(ElementaryType type)
        {
            // Names are matched case-sensitively, and STRING or any name not listed falls through
            // to a string description. Integer types get the exact range of the matching .NET
            // type; for example, INT maps to -32768..32767. REAL and LREAL leave IsInteger unset.
            switch (type.Name)
            {
                case "BYTE":
                case "USINT":
                    return new NumberPropertyDescription { Max = byte.MaxValue, Min = byte.MinValue, IsInteger = true };
                case "SINT":
                    return new NumberPropertyDescription { Max = sbyte.MaxValue, Min = sbyte.MinValue, IsInteger = true };
                case "INT":
                    return new NumberPropertyDescription { Max = short.MaxValue, Min = short.MinValue, IsInteger = true };
                case "DINT":
                    return new NumberPropertyDescription { Max = int.MaxValue, Min = int.MinValue, IsInteger = true };
                case "DWORD":
                case "UDINT":
                    return new NumberPropertyDescription { Max = uint.MaxValue, Min = uint.MinValue, IsInteger = true };
                case "UINT":
                case "WORD":
                    return new NumberPropertyDescription { Max = ushort.MaxValue, Min = ushort.MinValue, IsInteger = true };
                case "LINT":
                    return new NumberPropertyDescription { Max = long.MaxValue, Min = long.MinValue, IsInteger = true };
                case "LWORD":
                case "ULINT":
                    return new NumberPropertyDescription { Max = ulong.MaxValue, Min = ulong.MinValue, IsInteger = true };
                case "REAL":
                    return new NumberPropertyDescription { Max = float.MaxValue, Min = float.MinValue };
                case "LREAL":
                    return new NumberPropertyDescription { Max = double.MaxValue, Min = double.MinValue };
                case "BOOL":
                    return new BooleanPropertyDescription();
                case "DATE":
                case "DT":
                case "DATE_AND_TIME":
                    return new DatePropertyDescription();
                case "TIME":
                    return new TimePropertyDescription();
                case "TOD":
                case "TIME_OF_DAY":
                    return new TODPropertyDescription();
                case "STRING":
                default: return new StringPropertyDescription();
            }
        }

        private static ObjectPropertyDescription ProcessObjectType(StructureType type)
        {

            // When no roles are defined, a role table mapping each field name to itself is built
            // and stored back on the type, so later calls find it already filled.
            if (type.FieldRoles == null)
                type.FieldRoles = new IgnoreKeyCaseDictionary<string>(type.Fields.Keys.ToDictionary( s => s ));

            var desc = new ObjectPropertyDescription();
            // Each role adds an entry keyed by the role's value. The entry holds the field's Name
            // when the role key names an existing field, and the role value otherwise. For
            // example, role Speed→"v" with field Speed named "Speed" adds ("v", "Speed").
            foreach (var fieldRole in type.FieldRoles)
                desc.Properties.Add(fieldRole.Value, (type.Fields.ContainsKey(fieldRole.Key))
                    ? type.Fields[fieldRole.Key].Name
                    : fieldRole.Value);
            return desc;
        }

        private static EnumPropertyDescription ProcessEnumType(EnumeratedType type)
        {
            // The element list is taken as is. DisplayValues is assigned only when display names
            // exist; otherwise it keeps its default.
            var desc = new EnumPropertyDescription { Values = type.Elements };
            if (type.DisplayElements != null)
                desc.DisplayValues = type.DisplayElements;
            return desc;
        }


    }
}
