/*
 * Prints ST array types for the generated JavaScript. The type becomes a JSON-like metadata object
 * that names the element type and each subrange's bounds. An array value, held as one flat list,
 * becomes nested bracket literals whose depth follows the declared dimensions. The element type's
 * own printer handles element names and values, and a cast goes through
 * StandartFunctions.CopyTable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using STtoJS.ExpressionTranslators;
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Expression;
using static TranslatorST.FunctionBlocks.StandartFunction;

namespace STtoJS.JSTypePrinters
{

    public class ArrayTypePrinter : IArrayTypePrinter
    {
        public string TranslatedType(ArrayType arrayType)
        {
            var sb = new StringBuilder();

            
            sb.AppendFormat("\"oftype\":\"{0}\", ", arrayType.TypeOfElements.TypePrinter.TranslatedType());
           
            sb.Append("\"subranges\":[");
             sb.Append(String.Join(",",arrayType.subranges.Select(subrange => 
                      string.Format("{{ \"Begin\":{0}, \"End\":{1} }}", subrange.Begin, subrange.End))));

            sb.Append("]");
            
            // Doubled braces in the format strings give literal braces, so one dimension 1..2
            // yields a result shaped like {"ArrayMetadata" : { "oftype":"...", "subranges":[{
            // "Begin":1, "End":2 }] } }.
            return string.Format("{{\"ArrayMetadata\" : {{ {0} }} }}",sb);
        }

        public string TranslateValue(ArrayType arrayType, object obj)
        {
            var valueList = ((List<Value>) obj);
            var sb = new StringBuilder();
            // The subranges are reversed so the last dimension, whose index changes fastest in the
            // flat list, is tested first and the product of lengths grows outward.
            var curentDeep = new List<SubrangeType.Subrange>(arrayType.subranges);
            curentDeep.Reverse();
            
            for (var i = 0; i<valueList.Count; i++)
            {
                var value = valueList[i];

                long div = 1;
                // A bracket opens for each level whose cumulative length divides i, stopping at
                // the first that does not; closing uses i+1 the same way. For two dimensions of
                // lengths 2 and 3, the reversed lengths are 3 and 2: i=0 opens two brackets, i=2
                // closes one, i=3 opens one, and i=5 closes two, giving [[a,b,c],[d,e,f]].
                foreach (var z in curentDeep)
                {
                    div *= z.Length;
                    if (i % div != 0) { break; }              
                    sb.Append("[");
                }

                sb.Append(arrayType.TypeOfElements.TypePrinter.TranslateValue(value.Obj));

                div = 1;
                foreach (var z in curentDeep)
                {
                    div *= z.Length;
                    if ((i+1) % div != 0) { break; }             
                    sb.Append("]");
                }

                if (i != valueList.Count - 1)
                    sb.Append(",");
               
            }

            return sb.ToString();
        }

        public string DeclareType(ArrayType arrayType)
        {
            return string.Empty;
        }

        public string CastExpression(ArrayType arrayType, IExpression expression)
        {
            return "StandartFunctions.CopyTable(" + expression.ExpressionTranslator.Translate() + ")";
        }
    }
}
