/*
 * Handles the SEL standard function by reusing MUX's checks with a BOOL selector G and exactly two
 * inputs. The returned type still comes from the common type of the inputs.
 */
using System;
using System.Collections.Generic;
using TranslatorST.DataTypes;
using TranslatorST.Errors;
using TranslatorST.Var;

namespace TranslatorST.FunctionBlocks
{
    [Serializable]
    internal class SEL : MUX
    {
        public static readonly SEL Instance = new SEL();

        protected SEL()
        {
            Name = "SEL";
            KG = new Var.Var("G", ElementaryType.BOOL) {Access = AccessEnum.Input};
            ParameterType = ElementaryType.ANY;
        }

        protected override int GetParametersCount(int i)
        {
            // Always 2, so a formal check offers only IN1 and IN2, whatever the number of
            // assignments.
            return 2;
        }

        public override FunctionInvocationInfo CheckInformalFunctionInvocation(List<IType> paramTypes)
        {
            // The positional form needs G plus two inputs. Any other argument count is rejected
            // before MUX's checks run.
            if (paramTypes.Count == 3) return base.CheckInformalFunctionInvocation(paramTypes);
            return new FunctionInvocationInfo() {Exception = new IllegalInvocation(Name, false, false)};
        }
    }
}
