/*
 * Printer for array types. It gives the translated type name, a value literal, the type
 * declaration and an expression cast, each taking the array type.
 */
using TranslatorST.DataTypes;

namespace TranslatorST.DataTypes.TypePrinters
{
    public interface IArrayTypePrinter
    {
        string TranslatedType(ArrayType arrayType);
        string TranslateValue(ArrayType arrayType, object obj);
        string DeclareType(ArrayType arrayType);
        string CastExpression(ArrayType arrayType, Expression.IExpression expression);
    }
}
