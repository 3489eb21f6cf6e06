/*
 * Represents a function block call whose arguments are listed by position. Before checking, any of
 * the block's parameters whose name matches an entry of StandartFunction.ENS, ignoring case, is
 * dropped. The positional arguments therefore line up only with the remaining parameters. The
 * filtered list, the arguments and the instance name go to InformalInvocation.Check, and any error
 * it returns is thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.Scanner.Lexeme;
using TranslatorST.Var;

namespace TranslatorST.Statement
{
  [Serializable]
  public class InformalFBInvocation : Statement
  {
    public IFunctionBlockVar FunctionBlockVar { get; set; }
    public List<IExpression> Parameters { get; set; }

    public InformalFBInvocation(IFunctionBlockVar functionBlockVar, List<IExpression> parameters)
    {
      FunctionBlockVar = functionBlockVar;
      Parameters = parameters;
    }

    public override void CheckDeclare()
    {
      List<IVar> paramList = new List<IVar>();
      // The filter keeps declaration order. For example, if ENS held a parameter named EN and the
      // block declared en, IN and PT, paramList would be IN, PT and the first argument would map
      // to IN.
      foreach (var parameter in FunctionBlockVar.FunctionBlock.Params)
        if (StandartFunction.ENS.All(en => !string.Equals(en.Name, parameter.Name, StringComparison.OrdinalIgnoreCase)))
          paramList.Add(parameter);


      Exception e = InformalInvocation.Check(paramList, Parameters, FunctionBlockVar.Name);
      if (e != null)
        throw e;
    }

    public override IStatementTranslator StatementTranslator
    {
      get { return Settings.GetTranslationSettings.StatementTranslators.GetInformalFBInvocationTranslator(this); }
    }

    public override string ToString()
    {
      // Arguments are joined with commas and no spaces inside the parentheses.
      return FunctionBlockVar.Name + "(" + Parameters.Aggregate("", (res, exp) => res == "" ? exp.ToString() : (res + "," + exp)) + ")";
    }
  }
}
