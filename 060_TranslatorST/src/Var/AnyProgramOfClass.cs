/*
 * Resolves a member access on a class instance to one of the class's programs by name, and
 * otherwise to the instance's ordinary variables.
 */
using System;
using System.Linq;
using TranslatorST.FunctionBlocks;

namespace TranslatorST.Var
{
    [Serializable]
    public class AnyProgramOfClass : AnyVarOfFunctionBlock
    {
        public AnyProgramOfClass(IVar var, string name) : base(var, name)
        {

        }

        public override IType CheckOp()
        {
            var clsBlock = FunctionBlock as ClassBlock;
            if (clsBlock == null)
                return base.CheckOp();
            // The match is exact and case-sensitive, and the first program found becomes both the
            // output variable and the returned type.
            var prg = clsBlock.Programs.FirstOrDefault(p => p.Name == OutputVarName);
            if (prg == null)
                return base.CheckOp();
            OutputVar = prg;
            return prg;
        }
    }
}
