/*
 * Adapts an output parameter to the parameter-translator interface. As a call argument it
 * contributes its initial value, as an output it becomes an assignment of its pre-expression to
 * the bound variable, and by-reference use throws.
 */
using TranslatorST.Errors;
using TranslatorST.FunctionBlocks;
using STtoJS.StatementTranslators;
using AlvaVio.Library.LanguageService;


namespace STtoJS.ExpressionTranslators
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
            return _outputParameter.Parameter.Init.ExpressionTranslator.Translate();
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
            get
            {
                // Appends the transliterated parameter name to the manager's current temporary
                // name, giving a temporary per parameter.
                return StatementManager.CurrentManager.CurTempVar + Transliter.TransliteChars(_outputParameter.VarName);
            }
        }

    }
}
