/*
 * Translates ST assignments into JavaScript. Translate writes its statements straight into the
 * current code generator's FileStructure and returns an empty string. SimpleAssign formats "target
 * = value; " followed by a newline.
 */
using System;
using System.Linq;
using System.Text;
using TranslatorST.Statement;
using TranslatorST.Variables;

namespace STtoJS.StatementTranslators
{
    public class AssigmentTranslator : IStatementTranslator
    {
        private readonly Assigment Assigment;

        public AssigmentTranslator(Assigment assigment)
        {
            Assigment = assigment;
        }

        string IStatementTranslator.Translate()
        {
            // First throws on an empty list, so an assignment needs at least one variable.
            var firstVar = Assigment.Variables.First();
            var code = new StringBuilder();

	        foreach (var x in Assigment.Variables)
	        {
		        // The first variable receives the expression and each later one is assigned from
		        // the first, so targets x and y with value 5 give x from 5, then y from x.
		        code.Append(x.VariableTranslator.Assign(x != firstVar ? firstVar : Assigment.Exp) + " ");
	        }

            TranslatorST.Settings.GetTranslationSettings.CurrentCodeGenerator.FileStructure.Append(code.ToString());
            return string.Empty;
        }

        public static string SimpleAssign(IVariable variable, string castExpression)
	    {
	       return SimpleAssign(variable.VariableTranslator.AsTarget(), castExpression);
	    }

	    public static string SimpleAssign(string variable, string castExpression)
	    {
            return string.Format("{0} = {1}; ", variable, castExpression) + Environment.NewLine;
	    }
    }
}
