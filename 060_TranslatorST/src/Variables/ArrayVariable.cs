/*
 * Represents indexed access to an array variable. On the first call, CheckOp confirms that the
 * base is an array, that the number of indices matches its subranges and that each index is
 * integral, and caches the element type. Later calls return the cached type. The variable always
 * counts as writable, its translator comes from the settings, and Value is not implemented.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TranslatorST.DataTypes;
using TranslatorST.Errors;
using TranslatorST.Expression;

namespace TranslatorST.Variables
{
  [Serializable]
  public class ArrayVariable : IVariable, IExpression
  {
    private DataType _checkOp;

    public IVariable Variable { get; }

    public List<IExpression> IntExpList { get; }

    public ArrayVariable(IVariable var, List<IExpression> intExpList)
    {
      Variable = var;
      IntExpList = intExpList;
    }

    public Value Value
    {
      get { throw new NotImplementedException(); }
      set { throw new NotImplementedException(); }
    }

    public IVariableTranslator VariableTranslator
    {
      get { return Settings.GetTranslationSettings.ExpressionTranslators.GetArrayVariableTranslator(this); }
    }

    public bool Updatable()
    {
      return true;
    }

    IExpressionTranslator IExpression.ExpressionTranslator
    {
      get { return VariableTranslator; }
    }

    public IType CheckOp()
    {
      // The type is cached in _checkOp, so repeated checks do not walk the index expressions
      // again.
      if (_checkOp == null)
      {
        ArrayType arrayType = Variable.CheckOp().As<ArrayType>();
        if (arrayType == null)
          throw new SemanticErrorMessage(null, null, "ST.SemanticError.IllegalCountOfParametesrOfArrayVariable");
        _checkOp = arrayType.TypeOfElements;
        // An array declared with two subranges, such as ARRAY[1..3, 0..9], fails a[i] and passes
        // a[i, j].
        if (IntExpList.Count != arrayType.subranges.Count)
          throw new SemanticErrorMessage(null, null, "ST.SemanticError.IllegalCountOfParametesrOfArrayVariable"); 
        IntExpList.ForEach(intExpression =>
        {
          if (!ElementaryType.ANY_INT.IsAssignableFrom(intExpression.CheckOp()))
            throw new SemanticErrorMessage(null, null, "ST.SemanticError.IllegalTypeOfParametersOfArrayVariable"); 
        }); 
      }
      return _checkOp;
    }

    public override string ToString()
    {
      // Indices are joined with commas, giving for example a[i,j].
      return Variable + "[" + IntExpList.Aggregate("", (res, exp) => res == "" ? exp.ToString() : (res + "," + exp.ToString())) + "]";
    }
  }
}
