/*
 * An expression node. CheckOp returns its resulting type, and ExpressionTranslator renders it as
 * text.
 */
using TranslatorST.DataTypes;

namespace TranslatorST.Expression
{
    public interface IExpression
    {
        IExpressionTranslator ExpressionTranslator { get; }

        IType CheckOp();
    }
}
