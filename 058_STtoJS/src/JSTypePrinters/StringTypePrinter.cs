/*
 * Prints ST strings for JavaScript. Every string type is named STRING and needs no declaration,
 * and literals become double-quoted text with CR and LF escaped. A cast shortens the value with
 * StandartFunctions.LEFT when the source may be longer than the destination. A length of 0 counts
 * as unsized, using DefaultSize 255.
 */
using System.Text;
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Expression;

namespace STtoJS.JSTypePrinters
{
    public class StringTypePrinter : IStringTypePrinter
    {
        const int DefaultSize = 255;
        const string TrimFunction = "LEFT";
        public string DeclareType(StringType stringType)
        {
           return string.Empty;
        }

        public string TranslateValue(StringType type, object o)
        {
            return "\"" + o.ToString().Replace("\r", "\\r").Replace("\n", "\\n") + "\"";
        }

        public string TranslatedType(StringType stringType)
        {
            var sb = new StringBuilder();
            sb.Append("{ ");
            sb.AppendFormat("size = {0}, ", (stringType.Length > 0 ? stringType.Length : DefaultSize) + 4);
            sb.AppendFormat("Hash = 4, ");
            sb.AppendFormat("Dump = DUMP.string, ");
            sb.AppendFormat("Load = LOAD.string, ");
            sb.Append("} ");
            return "STRING";
        }

        public string CastExpression(StringType stringType, IExpression expression)
        {
            var innerExpr = expression.ExpressionTranslator.Translate();
            var castedToType = expression.CheckOp();

            // argLen estimates the source length. A STRING source gives its length, or 255 if
            // unsized. A string literal of another string type gives its character count. Any
            // other string expression gives destLen + 1 to force a trim. Non-string sources keep 0
            // and are never trimmed.
            long argLen = 0;
            var destLen = stringType.Length;

            if (castedToType is StringType)
            {
                argLen = ((StringType) castedToType).Length > 0 ? ((StringType) castedToType).Length : DefaultSize;
            }
            else if(castedToType.IsDerivedFrom(ElementaryType.ANY_STRING))
            {
                if (expression is Value)
                {
                    var obj = ((Value) expression).Obj;
                    if (obj is string)
                    {
                        argLen = ((string)obj).Length;
                    }
                }
                else
                {
                    argLen = destLen + 1;
                }
            }

            // A STRING(20) value s cast to STRING(10) becomes StandartFunctions.LEFT(s, 10); a
            // destination length of 0 never trims.
            if (destLen > 0 && destLen < argLen)
            {
                var castStr = new StringBuilder();
                var func = ("StandartFunctions." + TrimFunction);                
                castStr.AppendFormat("{0}({1}, {2}) ", func, innerExpr, stringType.Length);

                innerExpr = castStr.ToString();
            }

            return innerExpr;
        }
    }
}
