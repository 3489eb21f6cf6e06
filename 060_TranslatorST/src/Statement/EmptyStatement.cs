/*
 * Represents a statement with no content as one shared instance that has nothing to check and an
 * empty text form. A nested translator appends a semicolon to the current generator's file
 * structure. StatementTranslator, however, returns whatever the settings supply.
 */
using System;
using TranslatorST.Auxiliary;
using TranslatorST.Scanner.Lexeme;

namespace TranslatorST.Statement
{
  [Serializable]
  public class EmptyStatement : Statement
  {
    static EmptyStatement()
    {
      // Translator is assigned before Empty in the static constructor.
      Translator = new EmptyTranslator();
      Empty = new EmptyStatement();
    }

    public static IStatementTranslator Translator { get; }

    private EmptyStatement()
    {
    }

    public static EmptyStatement Empty { get; }

    public override IStatementTranslator StatementTranslator
    {
      get { return Settings.GetTranslationSettings.StatementTranslators.GetEmptyStatementTranslator(); }
    }

    public override void CheckDeclare()
    {
    }


    public override string ToString()
    {
      return string.Empty;
    }

    [Serializable]
    class EmptyTranslator : IStatementTranslator
    {
      public string Translate()
      {
        // This writes into the current generator's FileStructure, so it must run while
        // CodeGenerator.Translate is filling that structure.
        Settings.GetTranslationSettings.CurrentCodeGenerator.FileStructure.Append(FixedLexeme.Semi.FixedWord);
        return ";";
      }
    }
  }
}
