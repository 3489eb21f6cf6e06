/*
 * Printer for simple types. It gives the declaration, the translated type name, a value literal
 * and an expression cast for the given simple type.
 */
namespace TranslatorST.DataTypes.TypePrinters
{
    public interface ISimpleTypePrinter
    {
        string DeclareType(SimpleType simpleType);
        string TranslatedType(SimpleType simpleType);
        string TranslateValue(SimpleType simpleType,object o);
        string CastExpression(SimpleType simpleType, Expression.IExpression expression);
    }
}
