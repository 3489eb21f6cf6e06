/*
 * Printer bound to one type, so its methods take no type argument. It also exposes FullTypeName
 * alongside the declaration, cast, type name and value text.
 */
using TranslatorST.DataTypes;
using TranslatorST.Expression;

namespace TranslatorST.DataTypes.TypePrinters
{
    public interface ITypePrinter
    {
        string DeclareType();
        string CastExpression(IExpression expression);
        string TranslatedType();
        string TranslateValue(object o);

        string FullTypeName { get; }
    }
}
