/*
 * A variable that holds a function-block instance and exposes that block.
 */
using TranslatorST.FunctionBlocks;
using TranslatorST.Variables;

namespace TranslatorST.Var
{
    public interface IFunctionBlockVar : IVar,IVariable
    {
        FunctionBlocks.FunctionBlock FunctionBlock { get; }
    }
}
