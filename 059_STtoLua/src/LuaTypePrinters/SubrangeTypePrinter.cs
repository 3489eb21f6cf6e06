/*
 * Handles subrange types by reusing the parent type's Lua name and checking values at run time.
 * DeclareType returns a Lua function, named Check followed by the transliterated type name, that
 * returns a value only if it lies between the subrange bounds and raises an error otherwise.
 * CastExpression wraps every cast in a call to that function, so the function must be emitted
 * before any cast runs.
 */
using TranslatorST.DataTypes;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Expression;

namespace STtoLua.LuaTypePrinters
{
    public class SubrangeTypePrinter : ISubrangeTypePrinter
    {
        public string TranslateValue(SubrangeType subrangeType, object obj)
        {
            return obj.ToString();
        }

        public string TranslatedType(SubrangeType subrangeType)
        {
            return ((DataType)subrangeType.ElementaryParent).TypePrinter.TranslatedType();
        }

        public string DeclareType(SubrangeType subrangeType)
        {
            return ("function Check" +
                   Transliter.Translite(subrangeType.Name) +
                   "(value) if value>=" +
                   subrangeType.subrange.BeginCnst +
                   " and value<=" +
                   subrangeType.subrange.EndCnst + " then return value else error('value is out of range') end;" + "end; ");
        }
        public string CastExpression(SubrangeType subrangeType, IExpression expression)
        {
            return ("Check" +
                    Transliter.Translite(subrangeType.Name) +
                    "(" +
                    expression.ExpressionTranslator.Translate() + ")");
        }
    }
}
