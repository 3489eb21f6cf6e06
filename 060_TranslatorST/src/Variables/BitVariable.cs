/*
 * Represents access to one numbered bit of a variable, and the result is typed as BOOL. The check
 * accepts base variables derived from ANY_BIT or ANY_INT and otherwise throws. Writability follows
 * the base variable, the translator comes from the settings, and Value is not implemented.
 */
using System;
using TranslatorST.DataTypes;
using TranslatorST.Errors;
using TranslatorST.Expression;
using TranslatorST.Scanner.Lexeme;

namespace TranslatorST.Variables
{
  [Serializable]
  public class BitVariable : IVariable, IExpression
  {
    public BitVariable(IVariable variable, long nbit)
    {
      Nbit = nbit;
      Variable = variable;
    }

    public long Nbit { get; set; }

    public IVariable Variable { get; set; }

    public IExpressionTranslator ExpressionTranslator
    {
      get { return VariableTranslator; }
    }

    IType IExpression.CheckOp()
    {
      // The base is accepted if its type derives from either ANY_BIT or ANY_INT; any other base
      // throws.
      if (!Variable.CheckOp().IsDerivedFrom(ElementaryType.ANY_BIT) && !Variable.CheckOp().IsDerivedFrom(ElementaryType.ANY_INT))
        throw new SemanticErrorMessage("ST.Common.BitVariable", null, "ST.SemanticError.TryGetBitOfNonBitVariable");

      return ElementaryType.BOOL;
    }

    public Value Value
    {
      get { throw new NotImplementedException(); }
      set { throw new NotImplementedException(); }
    }

    public IVariableTranslator VariableTranslator
    {
      get { return Settings.GetTranslationSettings.ExpressionTranslators.GetBitVariableTranslator(this); }
    }

    public bool Updatable()
    {
      return Variable.Updatable();
    }

    public override string ToString()
    {
      // For example, a variable w with Nbit 3 renders as w, then the Dot lexeme, then 3.
      return Variable.ToString() + FixedLexeme.Dot + Nbit;
    }
  }
}
