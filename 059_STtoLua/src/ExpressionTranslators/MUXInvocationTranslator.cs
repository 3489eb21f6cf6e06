/*
 * Translates a MUX selection into a pcall of the translated MUX function, appending the Lua code
 * to the shared file output and returning the temporary that holds the selected value. The
 * selector KG is passed first, followed by the inputs in order. On failure, or when EN is false,
 * the result falls back to the input named by ParamValueOnError or to the type's default. ENO
 * records whether the call succeeded.
 */
using System.Linq;
using System.Text;
using STtoLua.ExpressionTranslators;
using TranslatorST.Auxiliary;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using static TranslatorST.Settings;
using MUXInvocation = TranslatorST.FunctionBlocks.MUX.MUXInvocation;

namespace STtoLua.ExpressionTranslators
{
    public class MUXInvocationTranslator : IExpressionTranslator
    {
        private readonly MUXInvocation muxInvocation;
        protected FileStructure FileStructure => GetTranslationSettings.CurrentCodeGenerator.FileStructure;

        public MUXInvocationTranslator(MUXInvocation muxInvocation)
        {
            this.muxInvocation = muxInvocation;
        }

        string IExpressionTranslator.Translate()
        {
            string functionName = muxInvocation.Function.TranslatedName;
            StringBuilder paramsString = new StringBuilder();
            // The selector always leads the argument list, before the inputs.
            paramsString.Append(muxInvocation.KG.ExpressionTranslator.Translate() + ",");
            foreach (IExpression parameter in muxInvocation.Parameters)
            {
                paramsString.Append(parameter.ExpressionTranslator.Translate());
                if(parameter!=muxInvocation.Parameters.Last()) paramsString.Append(",");
            }
            var tempVariableName = StatementTranslators.StatementManager.CurrentManager.GetTempVarDeclaration();

            

            // The declaration is emitted once, ahead of both the guarded and the unguarded form.
            FileStructure.Append(tempVariableName.Declaration);
            if (muxInvocation.EN != null)
            {
                StringBuilder enoContent = new StringBuilder();

                enoContent.AppendFormat("if {0} then ", muxInvocation.EN.ParameterTranslator.AsFuncArgument());
                enoContent.AppendFormat("{0}, {1} = ", "__TempValueEnO", tempVariableName.Result);
                enoContent.AppendFormat("pcall( {0}, {1})", functionName, paramsString);
                // When EN is false the function is not called and the flag is false, which routes
                // to the fallback below.
                enoContent.AppendFormat($"else __TempValueEnO = false end ");

                FileStructure.Append(enoContent.ToString());

            }
            else
            {
                StringBuilder invocationContent = new StringBuilder();

                invocationContent.AppendFormat("{0}, {1} = ", "__TempValueEnO", tempVariableName.Result);
                invocationContent.AppendFormat("pcall( {0}, {1})", functionName, paramsString);

                FileStructure.Append(invocationContent.ToString());
            }

            // Unlike the user-function translators, no conversion of the result is emitted on
            // success; only ENO is set.
            var adjustmentFunctionInvocation = new StringBuilder("if __TempValueEnO then ");


            if (muxInvocation.ENO != null)
            {
                adjustmentFunctionInvocation.AppendFormat("{0} = {1}; ", muxInvocation.ENO.OutputVariable.VariableTranslator.AsTarget(), "__TempValueEnO");
            }
            adjustmentFunctionInvocation.AppendFormat($" else ");
            // One-based index into Parameters, which excludes KG: a value of 2 picks the second
            // input after the selector, and 0 or less picks the default.
            var paraIndexOnError = muxInvocation.Function.ParamValueOnError - 1;

            adjustmentFunctionInvocation.AppendFormat("{0} = {1}; ", tempVariableName.Result,
                paraIndexOnError >= 0
                    ? muxInvocation.Parameters[paraIndexOnError].ExpressionTranslator.Translate()
                    : muxInvocation.CheckOp().DefaultValue.Translate());
            if (muxInvocation.ENO != null)
                adjustmentFunctionInvocation.Append(muxInvocation.ENO.OutputVariable.VariableTranslator
                                                                .Assign(Value.FALSE) + "; ");
            adjustmentFunctionInvocation.Append("end; ");

            FileStructure.Append(adjustmentFunctionInvocation.ToString());

            return tempVariableName.Result;




        }
    }
}
