/*
 * Emits Lua metadata for enumerated types and represents each value by its position in the element
 * list. The metadata is appended to the shared file structure once per code generator.
 * TranslatedType declares the type first, so the TYPES.Names entry exists before it is referenced.
 */
using System.Text;
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Expression;

namespace STtoLua.LuaTypePrinters
{
    public class EnumeratedTypePrinter : IEnumeratedTypePrinter
    {
        public string TranslateValue(EnumeratedType enumeratedType, object obj)
        {
            // A value is printed as the index of its name among the elements: with elements RED
            // and GREEN, the value GREEN prints as 1.
            return enumeratedType.Elements.IndexOf((string)obj).ToString();
        }

        public string DeclareType(EnumeratedType enumeratedType)
        {
            // Checking DeclaredTypes keeps the same metadata from being written twice.
            if (LuaCodeGenerator.Current.DeclaredTypes.Contains(enumeratedType))
            {
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder();

            sb.Append("{ ");
            sb.AppendFormat("Name = '{0}', ", Transliter.Translite(enumeratedType.Name));
            sb.AppendFormat("Hash = 5, ");
            sb.AppendFormat("size = 8, ");
            sb.AppendFormat("Load = LOAD.double, ");
            sb.AppendFormat("Dump = DUMP.double, ");

            int maxElem = 0;
            sb.Append("Values = {");
            foreach(var val in enumeratedType.Elements)
            {
                sb.AppendFormat("'{0}', ", val);
                if(val.Length > maxElem)
                {
                    maxElem = val.Length;
                }
            }
            sb.Append(" }, ");
            // Set to the longest element name plus two; for elements RED and GREEN it is 7.
            sb.AppendFormat("MaxValueSize = {0}, ", maxElem + 2);
            sb.Append("} ");

            LuaCodeGenerator.Current.FileStructure.AppendFormat("TYPES.Names.{0} = ElementaryMetadata({1}) "
                ,Transliter.Translite(enumeratedType.Name)
                ,sb);

            LuaCodeGenerator.Current.DeclaredTypes.Add(enumeratedType);
            
            // The declaration goes to the file structure, so callers always receive an empty
            // string.
            return string.Empty;
        }

        public string TranslatedType(EnumeratedType enumeratedType)
        {
            DeclareType(enumeratedType);

            return string.Format("TYPES.Names.{0}", Transliter.Translite(enumeratedType.Name));
        }

        public string CastExpression(EnumeratedType enumeratedType, IExpression expression)
        {
            return expression.ExpressionTranslator.Translate();
        }
    }
}
