/*
 * Printer for subrange types. It gives the translated type name, a value literal, the declaration
 * and an expression cast for the given subrange type.
 */
namespace TranslatorST.DataTypes.TypePrinters
{
    public interface ISubrangeTypePrinter
    {
        string TranslatedType(SubrangeType subrangeType);
        string TranslateValue(SubrangeType subrangeType, object obj);
        string DeclareType(SubrangeType subrangeType);
        string CastExpression(SubrangeType subrangeType, Expression.IExpression expression);
    }
}
