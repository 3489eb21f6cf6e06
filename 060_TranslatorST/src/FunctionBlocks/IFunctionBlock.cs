/*
 * The parameters and variables of a function block, grouped by section in case-insensitive
 * dictionaries, plus a flat Params list. FBDeclarationDecorator implements this by forwarding
 * every member to a FunctionBlock.
 */
using System.Collections.Generic;
using TranslatorST.Auxiliary;
using TranslatorST.Var;

namespace TranslatorST.FunctionBlocks
{
    public interface IFunctionBlock
    {
        string Name { get; }
        IgnoreKeyCaseDictionary<IVar> InputParams { get; }
        IgnoreKeyCaseDictionary<IVar> OutputParams { get; }
        IgnoreKeyCaseDictionary<IVar> InputOutputParams { get; }
        IgnoreKeyCaseDictionary<IVar> TempVars { get; }
        IgnoreKeyCaseDictionary<IVar> IncomplLocatedVars { get; }
        IgnoreKeyCaseDictionary<IVar> ExternalVars { get; }
        List<IVar> Params { get; }
    }
}
