/*
 * Printer for string types. It gives the declaration, a value literal, the translated type name
 * and an expression cast for the given string type.
 */
namespace TranslatorST.DataTypes.TypePrinters
{
    public interface IStringTypePrinter
    {
        string DeclareType(StringType stringType);
        string TranslateValue(StringType type, object o);
        string TranslatedType(StringType stringType);
        string CastExpression(StringType stringType, Expression.IExpression expression);
    }
}
