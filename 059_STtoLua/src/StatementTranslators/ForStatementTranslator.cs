/*
 * Translates an ST FOR loop into a Lua numeric for. It reserves loop variable names from the
 * shared StatementManager nesting index and stores the limit and step once in named variables. It
 * then emits the control variable assignment and loops over a separate iterator, copying it into
 * the control variable on each pass.
 */
using System.Linq;
using TranslatorST.Auxiliary;
using static TranslatorST.Settings;
using TranslatorST.Statement;

namespace STtoLua.StatementTranslators
{
	internal class ForStatementTranslator : IStatementTranslator
	{
		#region Constructor

		private readonly ForStatement _forStatement;

		public ForStatementTranslator(ForStatement forStatement)
		{
			this._forStatement = forStatement;
		}

		#endregion

		#region IStatementTranslator

		public string Translate()
		{
			// Incrementing before GetLoopVar gives nested loops distinct names; an outer loop at
			// index 1 uses __LoopVarName1Limit, and an inner loop uses __LoopVarName2Limit.
			StatementManager.CurrentManager.IncLoopVarIndex();
			var loopCounter = StatementManager.CurrentManager.GetLoopVar();
			var loopIterator = loopCounter + "Iterator";
			var loopStep = loopCounter + "Step";
			var loopLimit = loopCounter + "Limit";
			var controlVar = this._forStatement.ControlVarAssigment.Variables.First();


			// The limit and step are evaluated once, before the loop starts.
			this.FileStructure.Append(loopLimit + "=" + this._forStatement.To.ExpressionTranslator.Translate() + "; ");
			this.FileStructure.Append(loopStep + "=" + this._forStatement.By.ExpressionTranslator.Translate() + "; ");


			var cvName = controlVar.VariableTranslator.AsTarget();

			// The initial assignment must precede the for header, because the header reads cvName
			// as its start value.
			this._forStatement.ControlVarAssigment.StatementTranslator.Translate();

			this.FileStructure.Append("for " + loopIterator + " = " + cvName + ", " + loopLimit + ", " + loopStep + " do ");
			// Copies the iterator into the ST control variable so the body sees the current value.
			this.FileStructure.Append(cvName + " = " + loopIterator + "; ");

			this._forStatement.Statement.StatementTranslator.Translate();
			this.FileStructure.Append("end; ");
			// Must pair with the earlier increment so sibling loops reuse the same names.
			StatementManager.CurrentManager.DecLoopVarIndex();
			return string.Empty;
		}

		protected FileStructure FileStructure => GetTranslationSettings.CurrentCodeGenerator.FileStructure;

		#endregion
	}
}
