/*
 * Printer shared by all function blocks, taking the block as an argument. The void DeclareType
 * overload that takes start and end lines is the one FBDeclarationDecorator.Declare calls, and it
 * returns nothing. The string overload returns the declaration text.
 */
using TranslatorST.Expression;
using TranslatorST.Var;
using TranslatorST.Variables;

namespace TranslatorST.FunctionBlocks
{
    public interface IStaticFunctionBlockPrinter
    {
        void DeclareType(FunctionBlock functionBlock, int stratLine, int endLine);
        string DeclareType(FunctionBlock functionBlock);
        string CastExpression(FunctionBlock functionBlock, IExpression expression);
        string TranslatedType(FunctionBlock functionBlock);
        string TranslateValue(FunctionBlock functionBlock, object o);
        string Assign(FunctionBlock functionBlock, IVariable variable, IExpression expression);
    }
}
