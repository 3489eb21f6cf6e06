/*
 * Printer for elementary types. It gives the translated type name, a value literal, the type
 * declaration and an expression cast for the elementary type passed in.
 */
namespace TranslatorST.DataTypes.TypePrinters
{
    public interface IElementaryTypePrinter
    {
        string TranslatedType(ElementaryType elementaryType);
        string TranslateValue(ElementaryType elementaryType, object obj);
        string DeclareType(ElementaryType elementaryType);
        string CastExpression(ElementaryType elementaryType, Expression.IExpression expression);
    }
}
