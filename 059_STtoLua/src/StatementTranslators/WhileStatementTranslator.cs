/*
 * Translates WHILE into a Lua "while true do" loop. At the top of each pass the condition is
 * stored in the nesting-indexed loop variable, and the loop breaks when that value is falsy.
 */
using TranslatorST.Auxiliary;
using static TranslatorST.Settings;
using TranslatorST.Statement;

namespace STtoLua.StatementTranslators
{
	internal class WhileStatementTranslator : IStatementTranslator
	{
		#region Constructor

		private readonly WhileStatement WhileStatement;

		public WhileStatementTranslator(WhileStatement whileStatement)
		{
			this.WhileStatement = whileStatement;
		}

		#endregion

		#region IStatementTranslator

		string IStatementTranslator.Translate()
		{
			StatementManager.CurrentManager.IncLoopVarIndex();
			var loopCounter = StatementManager.CurrentManager.GetLoopVar();
			this.FileStructure.Append("while true do ");
			// The condition is re-evaluated each pass, so with index 1 the output is "while true
			// do __LoopVarName1=cond; if not __LoopVarName1 then break end;body end;".
			this.FileStructure.Append(loopCounter + "=" + this.WhileStatement.Expression.ExpressionTranslator.Translate() + "; ");
			this.FileStructure.Append("if not " + loopCounter + " then break end;");
			this.WhileStatement.Statement.StatementTranslator.Translate();
			this.FileStructure.Append("end;");
			// Releases the nesting index so the next sibling loop reuses the same name.
			StatementManager.CurrentManager.DecLoopVarIndex();
			return string.Empty;
		}

		protected FileStructure FileStructure => GetTranslationSettings.CurrentCodeGenerator.FileStructure;

		#endregion
	}
}
