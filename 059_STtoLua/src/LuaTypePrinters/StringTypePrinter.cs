/*
 * Produces Lua text for string types: quoted literals, ElementaryMetadata with a fixed storage
 * size, and casts that trim the value with StandardFunctions.LEFT when it may be longer than the
 * target string.
 */
using System.Text;
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Expression;

namespace STtoLua.LuaTypePrinters
{
    public class StringTypePrinter : IStringTypePrinter
    {
        /// <summary>
        /// Length used when a string type declares none, meaning a length of zero or less.
        /// </summary>
        private const int DefaultSize = 255;
        private const string TrimFunction = "LEFT";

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
            // The storage size is the declared length plus 4: STRING(10) gives 14, and an unsized
            // string gives 259.
            long size = (stringType.Length > 0 ? stringType.Length : DefaultSize) + 4;
            StringBuilder sb = new StringBuilder();

            sb.Append("{ ");
            sb.AppendFormat("size = {0}, ", size);
            sb.AppendFormat("Hash = 4, ");
            sb.AppendFormat("Dump = {0}, ", "DUMP.string");
            sb.AppendFormat("Load = {0}, ", "LOAD.string");
            sb.Append("} ");

            return string.Format("ElementaryMetadata({0}) ", sb);
        }

        public string CastExpression(StringType stringType, IExpression expression)
        {
            string result = expression.ExpressionTranslator.Translate();

            var type = expression.CheckOp();
            // The source length stays 0, which means no trim, for sources that are neither string
            // types nor derived from ANY_STRING.
            long length = 0;
            long stringTypeLength = stringType.Length;
            if (type is StringType)
            {
                length = ((StringType)type).Length > 0 ? ((StringType)type).Length : DefaultSize;
            }
            else if (type.IsDerivedFrom(ElementaryType.ANY_STRING))
            {
                if (expression is Value)
                {
                    var val = ((Value)expression).Obj;
                    if (val is string)
                    {
                        length = (val as string).Length;
                    }
                }
                else
                {
                    // The length of a non-literal source is unknown, so it is set one past the
                    // target length to force trimming.
                    length = stringTypeLength + 1;
                }
            }


            // Trims only when the target declares a length shorter than the source. Assigning the
            // 11-character literal 'Hello world' to STRING(5) yields LEFT(expr, 5).
            if (stringTypeLength > 0 && stringTypeLength < length)
            {
                string strTrimFunc = "StandardFunctions." + TrimFunction;

                var strB = new StringBuilder();
                strB.AppendFormat("{0}({1}, {2}) ", strTrimFunc, result, stringType.Length);

                result = strB.ToString();
            }

            return result;
        }
    }
}
