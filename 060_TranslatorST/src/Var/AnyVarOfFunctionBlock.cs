/*
 * Resolves the name that follows a function-block instance to one of that block's declared
 * variables, stores it as the output variable, then type-checks it. The lookup walks the block's
 * variable tables in a fixed order and raises a semantic error when none of them holds the name.
 */
using System;

using TranslatorST.Errors;

namespace TranslatorST.Var
{
    [Serializable]
    public class AnyVarOfFunctionBlock : VarOfFunctionBlock
    {
        public AnyVarOfFunctionBlock(IVar var, string name)
            : base(var, name)
        {
            
        }

        public override IType CheckOp()
        {
            // The three BaseContainsKey checks run before any ContainsKey check, so a name they
            // accept is taken from a parameter table even if a local variable has the same name.
            if (FunctionBlock.OutputParams.BaseContainsKey(OutputVarName))
            {
                OutputVar = FunctionBlock.OutputParams[OutputVarName];
            }
            else if (FunctionBlock.InputOutputParams.BaseContainsKey(OutputVarName))
            {
                OutputVar = FunctionBlock.InputOutputParams[OutputVarName];
            }
            else if (FunctionBlock.InputParams.BaseContainsKey(OutputVarName))
            {
                OutputVar = FunctionBlock.InputParams[OutputVarName];
            }
            else if (FunctionBlock.LocalVars.ContainsKey(OutputVarName))
            {
                OutputVar = FunctionBlock.LocalVars[OutputVarName];
            }
            else if (FunctionBlock.OutputParams.ContainsKey(OutputVarName))
            {
                OutputVar = FunctionBlock.OutputParams[OutputVarName];
            }
            else if (FunctionBlock.InputOutputParams.ContainsKey(OutputVarName))
            {
                OutputVar = FunctionBlock.InputOutputParams[OutputVarName];
            }
            else if (FunctionBlock.InputParams.ContainsKey(OutputVarName))
            {
                OutputVar = FunctionBlock.InputParams[OutputVarName];
            }
            else if (FunctionBlock.TempVars.ContainsKey(OutputVarName))
            {
                OutputVar = FunctionBlock.TempVars[OutputVarName];
            }
            else if (FunctionBlock.GlobalVars.ContainsKey(OutputVarName))
            {
                OutputVar = FunctionBlock.GlobalVars[OutputVarName];
            }
            else
                throw new SemanticErrorMessage(null, null, "ST.SemanticError.IllegalOutputVarOfFBVariable", OutputVarName, Var.ToString());

            // The returned type comes from the chosen variable's own CheckOp.
            return OutputVar.CheckOp();
        }
    }
}
