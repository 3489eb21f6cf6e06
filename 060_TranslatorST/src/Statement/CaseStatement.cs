/*
 * Represents a CASE statement: a selector expression, a list of branch statements and an optional
 * ELSE branch. CheckDeclare requires the selector to be an integer or enumerated type, then checks
 * each branch and the ELSE branch if present. ToString rebuilds the source text one line per part.
 * The nested CaseElement pairs one branch's label list with its statement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TranslatorST.DataTypes;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.Scanner.Lexeme;

namespace TranslatorST.Statement
{
  [Serializable]
  public class CaseStatement : Statement
  {
    public readonly IExpression Expression;

    public readonly List<Statement> CaseElements;

    public Statement Else;

    public CaseStatement(IExpression expression, List<Statement> caseElements, Statement @else)
    {
      Expression = expression;
      CaseElements = caseElements;
      Else = @else;
    }

    public override IStatementTranslator StatementTranslator
    {
      get { return Settings.GetTranslationSettings.StatementTranslators.GetCaseStatementTranslator(this); }
    }

    public override void CheckDeclare()
    {
      IType exp = Expression.CheckOp();
      // A selector passes if ANY_INT accepts its type or if the type is an EnumeratedType;
      // anything else throws.
      if (!ElementaryType.ANY_INT.IsAssignableFrom(exp) && !exp.Is<EnumeratedType>())
        throw new SemanticErrorMessage("ST.Common.Statement.CASE",
          null, "ST.SemanticError.ExpectedExpressionOfType", Expression.ToString(), ElementaryType.ANY_INT.ToString());
      // Branches are checked in order. The first branch that throws stops the rest, and the ELSE
      // branch is then not checked.
      CaseElements.ForEach(caseElement => caseElement.CheckDeclare());
      
      Else?.CheckDeclare();      
    }

    public override string ErrorMessage()
    {
      return FixedLexeme.Case + " " + Expression + " " + FixedLexeme.Of;
    }

    public override string ToString()
    {
      StringBuilder sb = new StringBuilder();
      sb.AppendLine(FixedLexeme.Case + " " + Expression + " " + FixedLexeme.Of);
      CaseElements.ForEach(caseElement => sb.AppendLine(caseElement.ToString()));
      // ReSharper disable once UseNullPropagation
      if (Else != null)
        sb.AppendLine(FixedLexeme.Else + "\n" + Else);
      sb.Append(FixedLexeme.EndCase.FixedWord);
      return sb.ToString();
    }

    [Serializable]
    public class CaseElement : Statement
    {
      /// <summary>
      /// Labels are untyped objects. Only those that are a Value have CheckOp run on them; the
      /// others are not checked here.
      /// </summary>
      public List<object> CaseList;

      public Statement Statment;

      public CaseElement(List<object> caseList, Statement statment)
      {
        CaseList = caseList;
        Statment = statment;
      }

      public override IStatementTranslator StatementTranslator
      {
        get { return Settings.GetTranslationSettings.StatementTranslators.GetCaseElementTranslator(this); }
      }

      public override void CheckDeclare()
      {
        // The branch statement is checked before its labels, so an error in the statement is
        // reported first.
        Statment.CheckDeclare();
        foreach (var enumValue in CaseList)
          if (enumValue is Value)
            ((IExpression)enumValue).CheckOp();
      }

      public override string ToString()
      {
        StringBuilder sb = new StringBuilder();
        // Labels are joined with commas and followed by a colon; for example, labels 1, 2 and 5
        // give "1,2,5:".
        sb.AppendLine(CaseList.Aggregate("", (res, item) => res == "" ? item.ToString() : res + "," + item.ToString()) + ":");
        sb.Append(Statment);
        return sb.ToString();
      }
    }
  }
}
