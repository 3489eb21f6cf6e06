/*
 * Wraps a statement with its source file name and region and acts as its own translator. Semantic
 * errors from the wrapped check are caught and recorded in the parser state along with the region
 * and a best-effort source excerpt, so checking continues past a failing statement. Translation
 * forwards to the wrapped statement's translator.
 */
using System;
using TranslatorST.Auxiliary;
using TranslatorST.Errors;
using TranslatorST.Parser;
using TranslatorST.Var;

namespace TranslatorST.Statement
{
  [Serializable]
  public class StatementDecorator : Statement, IStatementTranslator
  {
    [NonSerialized]
    internal BaseParser.ParserStateClass ParserState;

    internal StatementDecorator()
    {
    }

    public string FileName { get; internal set; }
    public override Region Region { get; internal set; }
    public Statement Statement { get; internal set; }

    public override IStatementTranslator StatementTranslator
    {
      get { return this; }
    }

    public override void CheckDeclare()
    {
      try
      {
        Statement.CheckDeclare();
      }
      catch (SemanticErrorMessage e)
      {
        string STCode = "";
        // Building the excerpt may itself throw; any such failure is ignored and STCode stays
        // empty.
        try
        {
          STCode = Statement.ErrorMessage();
        }
        catch
        {
          // ignored
        }
        ParserState.AddError(new SemanticError { ErrorMessage = e.Message, Region = Region, STCode=STCode});
      }
    }

    public override string ErrorMessage()
    {
      return Region + " : " + Statement.ErrorMessage();
    }

    public string Translate()
    {
      // The wrapped translator's return value is discarded, and an empty string is returned.
      Statement.StatementTranslator.Translate();
      return string.Empty;
    }

    public override string ToString()
    {
      return Region + " : " + Statement;
    }
  }
}
