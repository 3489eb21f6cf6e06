/*
 * A single shared instance translates RETURN. Outside a function it emits a bare "return;". Inside
 * a function it returns the function's translated name value, followed by every Output and
 * InputOutput parameter in declaration order.
 */
using System;
using STtoLua.FunctionBlocks;
using TranslatorST.Expression;
using static TranslatorST.Settings;
using TranslatorST.Statement;
using TranslatorST.Var;

namespace STtoLua.StatementTranslators
{
	internal class ReturnStatementTranslator : IStatementTranslator
	{
		public static ReturnStatementTranslator GetReturnStatementTranslator { get; } = new ReturnStatementTranslator();

		static ReturnStatementTranslator()
		{
		}

		private ReturnStatementTranslator()
		{
		}

		public string Translate()
		{
			var fileStructure = GetTranslationSettings.CurrentCodeGenerator.FileStructure;
			// A null current function means the code being generated is not a function body.
			if (FunctionPrinter.CurrentFunction == null)
			{
				fileStructure.Append("return;");
				return string.Empty;
			}


			// A function F with output Y and in-out Z yields "return F, Y, Z; " using their
			// translated names.
			fileStructure.Append("return " + FunctionPrinter.CurrentFunction.TranslatedName);
			foreach (var parameter in FunctionPrinter.CurrentFunction.Params)
			{
				switch (parameter.Access)
				{
					case AccessEnum.InputOutput:
					case AccessEnum.Output:
						fileStructure.Append(", " + parameter.VarTranslator.Translate());
						break;

					default:
						// Input and other defined access values add nothing; an undefined enum
						// value throws.
						if (!Enum.IsDefined(typeof(AccessEnum), parameter.Access))
							throw new ArgumentOutOfRangeException();
						break;
				}
			}
			fileStructure.Append("; ");
			return string.Empty;
		}
	}
}
