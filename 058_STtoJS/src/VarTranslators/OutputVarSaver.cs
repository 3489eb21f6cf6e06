/*
 * Translates access to an output of a function block instance as the instance text, a dot, then
 * the output text. The prefix switch is turned off while the output part is translated, so the
 * output carries no visibility prefix from VisibilityStr, while the instance part keeps its
 * prefix. OffVisibility and OnVisibility toggle one static switch shared by every wrapper, so each
 * Off is paired with an On. The declaration members and Value throw.
 */
using TranslatorST.Expression;
using TranslatorST.Var;

namespace STtoJS.VarTranslators
{
    class OutputVarSaver : IVarTranslator, IValueSaver
	{
		private VarOfFunctionBlock VarOfFunctionBlock { get; set; }

        public OutputVarSaver(VarOfFunctionBlock varOfFunctionBlock)
		{
			VarOfFunctionBlock = varOfFunctionBlock;
		}

		public string Translate()
		{
			// For instance, with FB visibility an instance fb1 and a local output Q give
			// "this.fb1.Q" and not "this.fb1.this.Q".
			VarTranslators.VarTranslatorWrapper.OffVisibility();
			var output = VarOfFunctionBlock.OutputVar.VarTranslator.Translate();
			VarTranslators.VarTranslatorWrapper.OnVisibility();
			return VarOfFunctionBlock.Var.VarTranslator.Translate() + "." + output;
		}

		public string AsTarget()
		{
			VarTranslators.VarTranslatorWrapper.OffVisibility();
			var output = VarOfFunctionBlock.OutputVar.VarTranslator.AsTarget();
            VarTranslators.VarTranslatorWrapper.OnVisibility();
			return VarOfFunctionBlock.Var.VarTranslator.Translate() + "." + output;
		}
		
		public string Assign(IExpression expression)
		{
			// The cast is done before the prefix switch is turned off, so variables inside the
			// expression are still translated with their usual prefix.
			var visExpression = VarOfFunctionBlock.CheckOp().TypePrinter.CastExpression(expression);

			VarTranslators.VarTranslatorWrapper.OffVisibility();
			// VarInitAssig chooses the assignment form for the output's translator type.
			var output = VarInitAssig.Assign(VarOfFunctionBlock.OutputVar.VarTranslator, visExpression);
			VarTranslators.VarTranslatorWrapper.OnVisibility();

			return VarOfFunctionBlock.Var.VarTranslator.Translate() + "." + output;
		}

		string IVarPrinter.DeclareProperty()
		{
			throw new System.NotSupportedException();
		}

		string IVarPrinter.DeclareField()
		{
			throw new System.NotSupportedException();
		}

		string IVarPrinter.AsFuncParam()
		{
			throw new System.NotSupportedException();
		}

	    /// <summary>
	    /// Returns the same text as Translate.
	    /// </summary>
	    public string Name()
	    {
	        return Translate();
	    }

	    Value IValueSaver.Value
	    {
	        get { throw new System.NotSupportedException(); }
	        set { throw new System.NotSupportedException(); }
	    }
	}
}
