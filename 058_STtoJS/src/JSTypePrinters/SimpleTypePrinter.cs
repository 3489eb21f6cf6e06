/*
 * Prints simple derived ST types by handing each operation to the printer of the elementary
 * parent, so such a type has its base's name, literal format and casts. DeclareType emits nothing.
 */
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Expression;

namespace STtoJS.JSTypePrinters
{
    public class SimpleTypePrinter : ISimpleTypePrinter
    {
        public string DeclareType(SimpleType simpleType)
        {
            return string.Empty;
        }

        public string TranslatedType(SimpleType simpleType)
        {
            return simpleType.ElementaryParent.TypePrinter.TranslatedType();
        }

        public string TranslateValue(SimpleType simpleType, object o)
        {
            return simpleType.ElementaryParent.TypePrinter.TranslateValue(o);
        }

        public string CastExpression(SimpleType simpleType, IExpression expression)
        {
            return simpleType.ElementaryParent.TypePrinter.CastExpression(expression);
        }
    }
}
