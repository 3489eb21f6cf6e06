/*
 * Prints subrange types under their elementary parent's name, with literals printed through
 * ToString. DeclareType emits a JavaScript function Check<Name> that returns its argument inside
 * the inclusive bounds and throws an Error otherwise. Every cast calls that function, so casts
 * depend on that declaration being emitted.
 */
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Expression;

namespace STtoJS.JSTypePrinters
{
    public class SubrangeTypePrinter : ISubrangeTypePrinter
    {
        public string TranslateValue(SubrangeType subrangeType, object obj)
        {
            return obj.ToString();
        }

        public string TranslatedType(SubrangeType subrangeType)
        {
            return subrangeType.ElementaryParent.TypePrinter.TranslatedType();
        }

        public string DeclareType(SubrangeType subrangeType)
        {
            const string template =
                "function Check{0}(value) {{ if (value>={1} && value<={2}) return value; else throw new Error(\"value is out of range\"); }} ";
            // A subrange Percent with bounds 0..100 gives CheckPercent, which tests value>=0 &&
            // value<=100.
            return string.Format(template,  Name(subrangeType), subrangeType.subrange.BeginCnst, subrangeType.subrange.EndCnst);
        }

        private static string Name(SubrangeType subrangeType)
        {
            return subrangeType.Name;
        }

        public string CastExpression(SubrangeType subrangeType, IExpression expression)
        {
            return "Check" + Name(subrangeType) + "(" + expression.ExpressionTranslator.Translate() + ")";
        }
    }
}
