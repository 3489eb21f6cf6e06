/*
 * Represents the EXIT statement as one shared instance with nothing to check; its text is the EXIT
 * lexeme and its translator comes from the global settings.
 */
using System;
using TranslatorST.Scanner.Lexeme;

namespace TranslatorST.Statement
{
  [Serializable]
  public class ExitStatement : Statement
  {
    private ExitStatement() { }
    public override IStatementTranslator StatementTranslator
    {
      get { return Settings.GetTranslationSettings.StatementTranslators.GetExitStatementTranslator(); }
    }

    public override void CheckDeclare()
    {
      return;
    }

    public override string ToString()
    {
      return FixedLexeme.Exit.FixedWord;
    }

    /// <summary>
    /// The constructor is private, so this field holds the only instance.
    /// </summary>
    public static ExitStatement Exit = new ExitStatement();
  }
}
