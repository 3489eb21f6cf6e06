/*
 * Translates each statement of a list in order. Every child writes into the shared file structure
 * itself, so this translator only sequences them and returns empty text.
 */
using TranslatorST.Auxiliary;
using static TranslatorST.Settings;
using TranslatorST.Statement;

namespace STtoLua.StatementTranslators
{
	internal class StatementListTranslator : IStatementTranslator
	{
		#region Constructor

		private readonly StatementList StatementList;

		public StatementListTranslator(StatementList statementList)
		{
			this.StatementList = statementList;
		}

		#endregion

		#region IStatementTranslator

		string IStatementTranslator.Translate()
		{
			foreach (var statement in this.StatementList.Statements)
			{
				statement.StatementTranslator.Translate();
			}
			return string.Empty;
		}

		protected FileStructure FileStructure => GetTranslationSettings.CurrentCodeGenerator.FileStructure;

		#endregion
	}
}
