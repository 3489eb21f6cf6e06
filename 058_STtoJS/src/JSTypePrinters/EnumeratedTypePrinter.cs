/*
 * Prints enumerated ST types. A value becomes the zero-based index of its element name, the type
 * name is transliterated, and casts pass the expression through unchanged. DeclareType returns an
 * empty string and records the type in the current generator's DeclaredTypes.
 */
using System;
using System.Linq;
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.TypePrinters;
using  TranslatorST.Expression;
using System.Text;
using AlvaVio.Library.LanguageService;

namespace STtoJS.JSTypePrinters
{
    public class EnumeratedTypePrinter : IEnumeratedTypePrinter
    {
        public string TranslateValue(EnumeratedType enumeratedType, object obj)
        {
            // With elements RED, GREEN, BLUE, the value "GREEN" prints as 1.
            return enumeratedType.Elements.IndexOf((String)obj).ToString();
        }

        public string DeclareType(EnumeratedType enumeratedType)
        {
            // DeclaredTypes belongs to the current code generator, so a type already recorded
            // during this run returns at once.
            if (JSCodeGenerator.Current.DeclaredTypes.Contains(enumeratedType))
                return string.Empty;

            var sb = new StringBuilder();

            sb.Append("{ ");
            sb.AppendFormat("Name = '{0}', ", Transliter.Translite(enumeratedType.Name));
            sb.AppendFormat("Hash = 5, ");
            sb.AppendFormat("size = 8, ");
            sb.AppendFormat("Load = LOAD.double, ");
            sb.AppendFormat("Dump = DUMP.double, ");
            int maxValueLen = 0;
            sb.Append("Values = {");
            foreach (var value in enumeratedType.Elements)
            {
                sb.AppendFormat("'{0}', ", value);
                if (value.Length > maxValueLen)
                    maxValueLen = value.Length;
            }

            sb.Append(" }, ");
            sb.AppendFormat("MaxValueSize = {0}, ", maxValueLen + 2);
            sb.Append("} ");
            JSCodeGenerator.Current.DeclaredTypes.Add(enumeratedType);
            
            return string.Empty;
        }
 
        public string TranslatedType(EnumeratedType enumeratedType)
        {
            // Declaring first registers the type on every use of its name, and repeated calls cost
            // only the lookup.
            DeclareType(enumeratedType);
            return Transliter.Translite(enumeratedType.Name);
        }

        public string CastExpression(EnumeratedType enumeratedType, IExpression expression)
        {
            return expression.ExpressionTranslator.Translate();
        }
    }
}
