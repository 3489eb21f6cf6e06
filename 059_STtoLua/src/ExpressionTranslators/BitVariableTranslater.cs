/*
 * Translates access to a single bit of a variable into calls to the StandardFunctions helpers. A
 * read prints GetBit over the whole variable and the bit number. A write does not set the bit
 * directly. It asks the owning variable's translator to assign a nested SelfModification
 * expression, which prints SetBit over the variable's current value, so the whole variable is
 * rewritten. A bit access cannot be a target.
 */
using TranslatorST.Expression;
using TranslatorST.Variables;
using static STtoLua.VarTranslators.VarTranslators;

namespace STtoLua.ExpressionTranslators
{
  public class BitVariableTranslater : IVariableTranslator, IExpressionTranslator
  {
    private readonly BitVariable BitVariable;

    public BitVariableTranslater(BitVariable bitVariable)
    {
      BitVariable = bitVariable;
    }

    public string Translate()
    {
      return GetValue();
    }

    public string Assign(IExpression expression)
    {
      return BitVariable.Variable.VariableTranslator.Assign(new SelfModification(BitVariable, expression));
    }

    private class SelfModification : IExpression, IExpressionTranslator
    {
      private readonly BitVariable BitVariable;
      private readonly IExpression Value;
      public SelfModification(BitVariable bitVariable, IExpression value)
      {
        BitVariable = bitVariable;
        Value = value;
      }

      public IExpressionTranslator ExpressionTranslator
      {
        get { return this; }
      }

      /// <summary>
      /// Returns the owning variable's type, not a bit type, because the wrapped SetBit result
      /// replaces the whole variable.
      /// </summary>
      public TranslatorST.IType CheckOp()
      {
        return BitVariable.Variable.CheckOp();
      }

      string IExpressionTranslator.Translate()
      {
        return "StandardFunctions.SetBit(" + BitVariable.Variable.VariableTranslator.Translate() + "," +
               BitVariable.Nbit + "," + Value.ExpressionTranslator.Translate() + ")";
      }
    }

    public string AsTarget()
    {
      throw new System.NotSupportedException();
    }

    private string GetValue()
    {
      return "StandardFunctions.GetBit(" + BitVariable.Variable.VariableTranslator.Translate() + "," +
             BitVariable.Nbit + ")";
    }
  }
}
