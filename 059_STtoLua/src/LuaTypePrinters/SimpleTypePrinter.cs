/*
 * Prints a simple type by passing each type, value and cast request to the printer of its
 * elementary parent, so the Lua output matches the parent's. DeclareType emits nothing.
 */
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Expression;

namespace STtoLua.LuaTypePrinters
{
    public class SimpleTypePrinter : ISimpleTypePrinter
    {
        public string DeclareType(SimpleType simpleType)
        {
            return string.Empty;
        }

        public string TranslatedType(SimpleType simpleType)
        {
            // The cast to DataType is what gives access to the parent's TypePrinter.
            return ((DataType)simpleType.ElementaryParent).TypePrinter.TranslatedType();
        }

        public string TranslateValue(SimpleType simpleType, object o)
        {
            return ((DataType)simpleType.ElementaryParent).TypePrinter.TranslateValue(o);
        }

        public string CastExpression(SimpleType simpleType, IExpression expression)
        {
            return ((DataType)simpleType.ElementaryParent).TypePrinter.CastExpression(expression);
        }
    }
}
