/*
 * Renders IEC array types and array literals as Lua text. TranslatedType builds an ArrayMetadata
 * call, taking the element type from the element type's own printer. TranslateValue turns a flat
 * list of element values into nested Lua tables, or into a CREATE_ARRAY call for a uniform
 * one-dimensional list. CastExpression wraps any array expression in StandardFunctions.CopyTable,
 * and DeclareType emits nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Expression;

namespace STtoLua.LuaTypePrinters
{
    public class ArrayTypePrinter : IArrayTypePrinter
    {
        public string TranslatedType(ArrayType arrayType)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("{ ");
            sb.AppendFormat("oftype={0}, ", arrayType.TypeOfElements.TypePrinter.TranslatedType());

            sb.Append("subranges={");
            foreach (var r in arrayType.subranges)
            {
                sb.AppendFormat("{{ Begin={0}, End={1}, IsDynamic={2} }}, ", r.Begin, r.End, r.IsDynamic?"true":"false");
            }
            sb.Append("}, ");
            sb.Append(" }");

            return $"ArrayMetadata({sb}) ";
        }

        public string TranslateValue(ArrayType arrayType, object obj)
        {
            List<Value> values = (List<Value>)obj;

            // An empty list becomes an empty Lua table, however many dimensions are declared.
            if (values.Count == 0)
            {
                return "{}";
            }

            int dimensionCount = arrayType.subranges.Count;
            // The shortcut applies only to one-dimensional arrays with at least two elements that
            // all compare equal to the first with ==. A single-element list goes through the
            // nested path and becomes {v}.
            if (values.Count > 1 && values.All(i => i == values[0]) && dimensionCount == 1)
            {
                return TranslateArrayWithSameValues(arrayType, values[0], values.Count);
            }
            else
            {
                StringBuilder result = new StringBuilder();
                // The subranges are copied and reversed so that the innermost (last declared)
                // dimension is checked first when deciding how many braces to open or close.
                List<SubrangeType.Subrange> subrangeType = new List<SubrangeType.Subrange>(arrayType.subranges);
                subrangeType.Reverse();

                for (int i = 0; i < values.Count; i++)
                {
                    Value value = values[i];

                    long elementsPerDimension = 1;
                    // Opens one brace for each dimension whose block of elements starts at index
                    // i. For ARRAY[1..2,1..3] the reversed lengths are 3 and 2: i=0 is divisible
                    // by both 3 and 6 and opens two braces, while i=3 is divisible only by 3 and
                    // opens one.
                    foreach (var subrange in subrangeType)
                    {
                        // A dynamic subrange has no fixed length, so it opens a single brace at
                        // the first element and stops the scan of outer dimensions.
                        if (subrange.IsDynamic)
                        {
                            if (i == 0)
                            {
                                result.Append("{");
                            }
                            break;
                        }

                        elementsPerDimension *= subrange.Length;

                        if (i % elementsPerDimension != 0)
                        {
                            break;
                        }

                        result.Append("{");
                    }

                    result.Append(arrayType.TypeOfElements.TypePrinter.TranslateValue(value.Obj));

                    elementsPerDimension = 1;
                    // Mirrors the opening loop using i+1. With lengths 3 and 2, i=2 closes one
                    // brace and i=5 closes two, giving {{a,b,c},{d,e,f}}.
                    foreach (var subrange in subrangeType)
                    {
                        if (subrange.IsDynamic)
                        {
                            if (i == values.Count - 1)
                            {
                                result.Append("}");
                            }
                            break;
                        }

                        elementsPerDimension *= subrange.Length;

                        if ((i + 1) % elementsPerDimension != 0)
                        {
                            break;
                        }

                        result.Append("}");
                    }

                    if (i != values.Count - 1)
                    {
                        result.Append(",");
                    }
                }

                return result.ToString();
            }
        }

        public string TranslateArrayWithSameValues(ArrayType arrayType, Value value, int listCount)
        {
            StringBuilder result = new StringBuilder();
            result.Append("StandardFunctions.CREATE_ARRAY(");
            result.Append(arrayType.TypeOfElements.TypePrinter.TranslateValue(value.Obj));
            result.Append(", " + listCount + ")");
            return result.ToString();
        }

        public string DeclareType(ArrayType arrayType)
        {
            return String.Empty;
        }

        public string CastExpression(ArrayType arrayType, IExpression expression)
        {
            return "StandardFunctions.CopyTable(" + expression.ExpressionTranslator.Translate() + ")";
        }
    }
}
