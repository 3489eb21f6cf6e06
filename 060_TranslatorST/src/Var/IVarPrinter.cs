/*
 * A variable translator that also gives property and field declarations, a function-parameter form
 * and the variable's name.
 */
using TranslatorST.DataTypes;
using TranslatorST.Expression;
using TranslatorST.Variables;

namespace TranslatorST.Var
{
    public interface IVarPrinter: IVariableTranslator, IExpressionTranslator 
    {
        string DeclareProperty();
        string DeclareField();
        string AsFuncParam();
        string Name();
    }
}
