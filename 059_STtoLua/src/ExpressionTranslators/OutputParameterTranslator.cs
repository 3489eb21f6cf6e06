/*
 * Prints an output argument of a call. As a function argument it passes the parameter's init
 * expression. After the call it assigns PreExpression into the bound output variable. The
 * reference form throws MyBags.
 */
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.Variables;

namespace STtoLua.ExpressionTranslators
{
    public class OutputParameterTranslator : IParameterTranslator
    {
        private readonly OutputParameter _outputParameter;
        public OutputParameterTranslator(OutputParameter outputParameter)
        {
            _outputParameter = outputParameter;
        }

        public string AsFuncArgument()
        {
            // The parameter must be a VarProxy; the cast throws otherwise.
            return ((TranslatorST.Var.VarProxy)_outputParameter.Parameter).Init.ExpressionTranslator.Translate();
        }

        public string AsRefArgument()
        {
            throw new MyBags("OutputFuncParameterTranslator.AsRefArgument()");
        }

        public string AsOutputExpression()
        {
            return _outputParameter.OutputVariable.VariableTranslator.Assign(_outputParameter.PreExpression);
        }

        public string GetTempVar
        {
            get { return StatementTranslators.StatementManager.CurrentManager.CurTempVar + Transliter.TransliteChars(_outputParameter.VarName) ; }
        }
    }
}
