/*
 * Translates REPEAT...UNTIL into a Lua repeat loop. At the end of each pass the exit condition is
 * stored in the nesting-indexed loop variable, and until tests it.
 */
using TranslatorST.Auxiliary;
using static TranslatorST.Settings;
using TranslatorST.Statement;

namespace STtoLua.StatementTranslators
{
	internal class RepeatStatementTranslator : IStatementTranslator
	{
		#region Constructor

		private readonly RepeatStatement RepeatStatement;

		public RepeatStatementTranslator(RepeatStatement repeatStatement)
		{
			this.RepeatStatement = repeatStatement;
		}

		#endregion

		#region IStatementTranslator

		string IStatementTranslator.Translate()
		{
			// Reserves a distinct loop variable name for this nesting depth; it is released again
			// at the end.
			StatementManager.CurrentManager.IncLoopVarIndex();
			var loopCounter = StatementManager.CurrentManager.GetLoopVar();
			this.FileStructure.Append("repeat ");
			this.RepeatStatement.Statement.StatementTranslator.Translate();
			// The condition is assigned after the body, inside the loop, so with index 1 the
			// output is "repeat body __LoopVarName1 = cond; until __LoopVarName1; ".
			this.FileStructure.Append(loopCounter + " = ");
			this.FileStructure.Append(this.RepeatStatement.Expression.ExpressionTranslator.Translate());
			this.FileStructure.Append("; until " + loopCounter + "; ");
			StatementManager.CurrentManager.DecLoopVarIndex();
			return string.Empty;
		}

		protected FileStructure FileStructure => GetTranslationSettings.CurrentCodeGenerator.FileStructure;

		#endregion
	}
}
