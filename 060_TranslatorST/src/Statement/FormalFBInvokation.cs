/*
 * Represents a function block call whose arguments are given as named parameters. CheckDeclare
 * passes the block's parameter manager, the argument list and the instance name to
 * FormalInvokation.Check and throws any error that comes back. ToString prints the call with its
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TranslatorST.FunctionBlocks;
using TranslatorST.Scanner.Lexeme;
using TranslatorST.Variables;
using TranslatorST.Var;

namespace TranslatorST.Statement
{
  [Serializable]
  public class FormalFBInvokation : Statement
  {
    public FormalFBInvokation(IFunctionBlockVar functionBlockVar, List<IParameter> parameters)
    {
      FunctionBlockVar = functionBlockVar;
      Parameters = parameters;
    }

    public IFunctionBlockVar FunctionBlockVar { get; }

    public List<IParameter> Parameters { get; }

    public InputParameter EN { get; private set; }

    public OutputParameter ENO { get; private set; }

    public override void CheckDeclare()
    {
      // The check result is an error object, or null on success, and only a non-null result is
      // thrown.
      Exception e = FormalInvokation.Check(FunctionBlockVar.FunctionBlock.ParameterManager, Parameters, FunctionBlockVar.Name);
      if (e != null)
        throw e;
    }

    public override IStatementTranslator StatementTranslator
    {
      get { return Settings.GetTranslationSettings.StatementTranslators.GetFormalFBInvocationTranslator(this); }
    }


    public override string ToString()
    {
      // Arguments are joined with commas and no spaces inside the parentheses after the instance
      // name.
      return FunctionBlockVar.Name + "(" + Parameters.Aggregate("", (res, paramAssigment) => res == "" ? paramAssigment.ToString() : (res + "," + paramAssigment)) + ")";
    }
  }
}
