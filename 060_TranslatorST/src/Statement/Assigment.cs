/*
 * Models an assignment that writes one expression to one or more variables. CheckDeclare rejects
 * read-only targets, runs the type check for each target and casts constant values to each target
 * type. The static checks return an error object instead of throwing. They test a BOOL-specific
 * allowance before the general assignability test. The translator is looked up in the global
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TranslatorST.DataTypes;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.Scanner.Lexeme;
using TranslatorST.Variables;

namespace TranslatorST.Statement
{
  [Serializable]
  public class Assigment : Statement
  {
    public List<IVariable> Variables { get; set; }

    public IExpression Exp { get; set; }

    /// <summary>
    /// The constructor is private, so instances come only from the two factories; the single form
    /// wraps its variable in a one-element list.
    /// </summary>
    private Assigment(List<IVariable> variables, IExpression exp)
    {
      Variables = variables;
      Exp = exp;
    }

    public static Assigment CreateSingleAssigment(IVariable var, IExpression exp)
    {
      return new Assigment(new List<IVariable> { var }, exp);
    }

    public static Assigment CreateMultiAssigment(List<IVariable> variables, IExpression exp)
    {
      return new Assigment(variables, exp);
    }

    public static Exception AssigmentCheck(IVariable target, IExpression exp)
    {
      IType targetType = target.CheckOp();
      IType expType = exp.CheckOp();
      // A BOOL target is first checked with BoolAssignableFrom on the expression itself, before
      // the type-only test.
      if (targetType.IsDerivedFrom(ElementaryType.BOOL) && ElementaryType.BOOL.BoolAssignableFrom(exp))
        return null;

      return !targetType.IsAssignableFrom(expType)
        ? new SemanticErrorMessage("ST.SemanticError.IncorretTypeOfAssigment",
          null, "{0} {1} {2}", targetType.ToString(), FixedLexeme.AssignmentOperator.FixedWord, expType.ToString()) : null;
    }

    public static Exception AssigmentCheck(IVariable target, IExpression exp, out int weight)
    {
      IType targetType = target.CheckOp();
      IType expType = exp.CheckOp();
      // The weight is computed before any check, so the out value is set even when an error is
      // returned. Through WeightCounter, identical types give 0 and a pair where either type is
      // not elementary gives 1000.
      weight = WeightCounter.GetWeight(targetType, expType);

      if (targetType.IsDerivedFrom(ElementaryType.BOOL) && ElementaryType.BOOL.BoolAssignableFrom(exp))
        return null;

      return !targetType.IsAssignableFrom(expType)
        ? new SemanticErrorMessage("ST.SemanticError.IncorretTypeOfAssigment",
          null, "{0} {1} {2}", targetType.ToString(), FixedLexeme.AssignmentOperator.FixedWord, expType.ToString()) : null;
    }


    public override void CheckDeclare()
    {

      foreach (IVariable variable in Variables)
      {
        // Targets are checked in list order, and the first read-only or mismatched target stops
        // the loop by throwing.
        if (!variable.Updatable())
          throw new SemanticErrorMessage(null, null, "ST.SemanticError.VarIsReadonly", variable.ToString());

        Exception e = AssigmentCheck(variable, Exp);
        if (e != null)
          throw e;
        // Constants are cast to the target's type. With several targets Exp is replaced on each
        // pass, so later targets are checked against the value already cast for earlier ones.
        if (Exp is Value)
          Exp = ((Value)Exp).ConstCast(variable.CheckOp());
      }
    }

    public override IStatementTranslator StatementTranslator
    {
      get { return Settings.GetTranslationSettings.StatementTranslators.GetAssigmentTranslator(this); }
    }

    public override string ToString()
    {
      // Each target is followed by the assignment operator lexeme, and the expression comes last.
      return Variables.Aggregate(string.Empty, (res, next) => res + next + FixedLexeme.AssignmentOperator) + Exp;
    }
  }

  public static class CheckAssigment
  {
    /// <summary>
    /// This extension variant returns a bool and applies the same BOOL allowance, for callers that
    /// need no error object.
    /// </summary>
    public static bool IsAssignableFrom(this IType targetType, IExpression exp)
    {
      IType expType = exp.CheckOp();
      if (targetType.IsDerivedFrom(ElementaryType.BOOL) && ElementaryType.BOOL.BoolAssignableFrom(exp))
        return true;

      return targetType.IsAssignableFrom(expType);
    }
  }
}
