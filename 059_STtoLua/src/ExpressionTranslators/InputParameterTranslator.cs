/*
 * Prints an input argument of a call in three forms. As a value argument it is cast to the
 * parameter's type. As a reference argument it is the plain expression text. As output it assigns
 * a temporary back into the argument's variable after the call.
 */
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.Variables;

namespace STtoLua.ExpressionTranslators
{
	public class InputParameterTranslator : IParameterTranslator
	{
	    private readonly InputParameter _inputParameter;
		public InputParameterTranslator(InputParameter inputParameter)
		{
		    _inputParameter = inputParameter;
		}

	    public string AsFuncArgument()
	    {
	        return _inputParameter.Parameter.Type.TypePrinter.CastExpression(_inputParameter.Expression);
	    }

	    public string AsRefArgument()
	    {
	        return _inputParameter.Expression.ExpressionTranslator.Translate();
	    }

	    public string AsOutputExpression()
	    {
	        // Only a variable can receive the temporary's value; any other expression throws
	        // MyBags.
	        if (!(_inputParameter.Expression is IVariable))
	            throw new MyBags("InputFuncParameterTranslator.AsOutputExpression()");
            return StatementTranslators.AssigmentTranslator.SimpleAssign((IVariable) _inputParameter.Expression, GetTempVar);
	    }

	    public string GetTempVar
	    {
	        // The name joins the current temp prefix with the transliterated parameter name.
	        get { return StatementTranslators.StatementManager.CurrentManager.CurTempVar + Transliter.TransliteChars(_inputParameter.VarName); }
	    }
	}
}
