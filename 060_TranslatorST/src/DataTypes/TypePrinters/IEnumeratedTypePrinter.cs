/*
 * Printer for enumerated types. It gives value literals, the type declaration, the translated type
 * name and expression casts, each for the enumerated type passed in.
 */
namespace TranslatorST.DataTypes.TypePrinters
{
    public interface IEnumeratedTypePrinter
    {
        string TranslateValue(EnumeratedType enumeratedType, object obj);
        string DeclareType(EnumeratedType enumeratedType);
        string TranslatedType(EnumeratedType enumeratedType);
        string CastExpression(EnumeratedType enumeratedType, Expression.IExpression expression);
    }
}
