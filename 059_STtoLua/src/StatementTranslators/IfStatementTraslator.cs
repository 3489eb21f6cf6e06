/*
 * Translates IF/ELSIF/ELSE chains into nested Lua if blocks. Each ELSIF becomes "else if ... then"
 * rather than elseif, so one extra "end; " per ELSIF is appended after the innermost if is closed.
 * For example, IF a THEN x ELSIF b THEN y ELSE z becomes "if a then x else if b then y else z end;
 * end; ". The nested translators emit the if and else-if headers.
 */
using TranslatorST.Auxiliary;
using static TranslatorST.Settings;
using TranslatorST.Statement;

namespace STtoLua.StatementTranslators
{
	internal class IfStatementTraslator : IStatementTranslator

	{
		#region Constructor

		private readonly IfStatemnet IfStatement;

		public IfStatementTraslator(IfStatemnet ifStatemnet)
		{
			this.IfStatement = ifStatemnet;
		}

		#endregion

		#region Property

		/// <summary>
		/// Static, so the nested translator classes share it.
		/// </summary>
		private static FileStructure FileStructure => GetTranslationSettings.CurrentCodeGenerator.FileStructure;

		#endregion

		#region IStatementTranslator

		string IStatementTranslator.Translate()
		{
			this.IfStatement.IfThen.StatementTranslator.Translate();

			this.IfStatement.ElseIfList?.ForEach(elseIf => { elseIf.StatementTranslator.Translate(); });

			// Both branches append "end; ", which closes the innermost if.
			if (this.IfStatement.Else != null)
			{
				FileStructure.Append("else ");
				this.IfStatement.Else.StatementTranslator.Translate();
				FileStructure.Append("end; ");
			}
			else
				FileStructure.Append("end; ");
			// One "end; " per ELSIF closes each nested if opened by "else if".
			this.IfStatement.ElseIfList?.ForEach(st => { FileStructure.Append("end; "); });
			return string.Empty;
		}

		#endregion

		#region Nested type: ElseIfStatementTranslator

		internal class ElseIfStatementTranslator : IfThenStatementTranslator

		{
			#region Constructor

			public ElseIfStatementTranslator(IfStatemnet.IfThenStatement ifThenStatement)
				: base(ifThenStatement)
			{
			}

			#endregion

			#region IStatementTranslator

			public override string Translate()
			{
				// Emitting "else " before the base header turns each ELSIF into a nested if inside
				// the previous else.
				FileStructure.Append("else ");
				base.Translate();
				return string.Empty;
			}

			#endregion
		}

		#endregion

		#region Nested type: IfThenStatementTranslator

		internal class IfThenStatementTranslator : IStatementTranslator

		{
			#region Constructor

			private readonly IfStatemnet.IfThenStatement IfThenStatement;

			public IfThenStatementTranslator(IfStatemnet.IfThenStatement ifThenStatement)
			{
				this.IfThenStatement = ifThenStatement;
			}

			#endregion

			#region IStatementTranslator

			public virtual string Translate()
			{
				// The condition text comes back from the expression translator, while the Then
				// statements append themselves afterwards.
				FileStructure.Append("if " + this.IfThenStatement.Expression.ExpressionTranslator.Translate() + " then ");
				this.IfThenStatement.Then.StatementTranslator.Translate();
				return string.Empty;
			}

			#endregion
		}

		#endregion
	}
}
